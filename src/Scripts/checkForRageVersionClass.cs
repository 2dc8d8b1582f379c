/*
 * Reads the product version of RAGEPluginHook.exe in the working directory and reports whether it
 * reaches a minimum. When the version can't be read, it logs diagnostics and notifies the player.
 */
using Rage;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace PoliceLifeS.Scripts
{
    class checkForRageVersionClass
    {
        private static bool correctVersion;

        // This function checks the Rage Version and returns a boolean whether the version is correct or not.
        public static bool checkForRageVersion(float minimumVersion)
        {
            FileVersionInfo rageFileVersion = FileVersionInfo.GetVersionInfo("RAGEPluginHook.exe");
            try
            {
            // Only the first four characters are parsed, using the invariant culture so the dot is
            // the decimal separator. Main passes 0.42, so any parsed value below that fails.
            float rageVersion = float.Parse(rageFileVersion.ProductVersion.Substring(0, 4), CultureInfo.InvariantCulture);
                if (rageVersion < minimumVersion)
                {
                    correctVersion = false;
                }
                    else
                        {
                            correctVersion = true;
                        }
            }
            catch (Exception e)
            {
                // Any read or parse failure ends up here, for example a version shorter than four
                // characters, and counts as a wrong version.
                Game.LogTrivial(e.ToString());
                Game.LogTrivial("Unable to detect your Rage installation.");
                if (System.IO.File.Exists("RAGEPluginHook.exe"))
                {
                    Game.LogTrivial("RAGEPluginHook.exe exists");
                }
                else
                {
                    Game.LogTrivial("RAGEPluginHook doesn't exist.");
                }

                Game.LogTrivial("Rage Version: " + rageFileVersion.ProductVersion);
                Game.DisplayNotification("PoliceLifeS unable to detect RPH installation. Please send me your logfile.");
                correctVersion = false;
            }

            return correctVersion;
        }
    }
}
