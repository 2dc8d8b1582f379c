/*
 * Fetches an update descriptor as XML over HTTP when a usable network interface is found, then
 * compares its version with the running assembly's version. isNewVersionAvaiable triggers the
 * fetch on every call. The fetched values stay in static members, so callers read newVersion and
 * MessageShow after calling it.
 */
using LSPD_First_Response.Mod.API;
using PoliceLifeS.Scripts.XMLReader;
using Rage;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Xml;

namespace PoliceLifeS.Scripts
{
    static class CheckUpdate
    {
        /// <summary>
        /// Set from the main/message node; it stays false until a fetch succeeds.
        /// </summary>
        public static bool MessageShow;

        public static Version currentVersion { get; set; }
        public static Version newVersion { get; set; }

        private static string url = "";

        /// <summary>
        /// Any failure while loading the document or reading its nodes is logged. Fields assigned
        /// before the failing node keep their new values, and those after it keep their earlier
        /// ones.
        /// </summary>
        private static void checkVersion()
        {
            if (IsNetworkAvailable() == true)
            {
                try
                {
                    string updateFileUrl = "http://updates.example/update.xml";

                    XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
                    xmlDoc.Load(updateFileUrl);

                    newVersion = new Version(xmlDoc.SelectSingleNode("main/version").InnerText); // Get new Version from update.xml
                    url = xmlDoc.SelectSingleNode("main/url").InnerText; // get Download URL for new Version
                    MessageShow = Convert.ToBoolean(xmlDoc.SelectSingleNode("main/message").InnerText);
                }
                catch (Exception e)
                {
                    Game.LogTrivial(e.ToString());
                }
            }
        }
        public static bool isNewVersionAvaiable()
        {
            checkVersion();
            currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

            // Version.CompareTo treats null as smaller, so if no version was ever fetched, this
            // returns false. A current version lower than newVersion in any leading part gives a
            // negative result and true.
            if (currentVersion.CompareTo(newVersion) < 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks wether network connection is available
        /// </summary>
        /// <param name="minimumSpeed">
        /// The minimum speed required. Passing 0 will not filter connection using speed.
        /// </param>
        /// <returns>
        /// true if a network connection is available; otherwise, false.
        /// </returns>
        public static bool IsNetworkAvailable(long minimumSpeed = 10000000)
        {
            // The first interface that is up, isn't loopback or tunnel, runs at least minimumSpeed
            // bits per second, has no "virtual" in its name or description, and isn't the loopback
            // adapter by description makes this return true. With the default of 10000000, a
            // 1000000 bit/s link is skipped.
            if(NetworkInterface.GetIsNetworkAvailable() == false) { return false; }

            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.OperationalStatus == OperationalStatus.Up)
                {
                    if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback && ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                    {
                        if (ni.Speed >= minimumSpeed)
                        {
                            if (!(ni.Description.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) >= 0) &&
                                !(ni.Name.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) >= 0))
                            {
                                if (ni.Description.Equals("Microsoft Loopback Adapter", StringComparison.OrdinalIgnoreCase))
                                {
                                    continue;
                                }
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
