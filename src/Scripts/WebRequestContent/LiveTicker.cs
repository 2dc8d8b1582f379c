/*
 * Posts a message to the server on a new game fiber, so the caller never waits for the upload.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Rage;

namespace PoliceLifeS.Scripts.WebRequestContent
{
    static class LiveTicker
    {
        public static void SendTicker(string message) //used only for live ticker
        {
            GameFiber.StartNew(delegate
            {
                // Sends only when logged in and playOnline is exactly the string "true". Otherwise
                // the fiber just yields and ends.
                if (PlayerAuthenticate.isLogged && PlayerAuthenticate.playOnline == "true")
                {
                    try
                    {
                        using WebClient wc = new WebClient();
                        NameValueCollection data = new NameValueCollection(); //NameValue pairs sent as a POST request
                        data.Add("ousername", PlayerAuthenticate.onlineUsername);
                        data.Add("liveTicker_msg", PlayerAuthenticate.Base64Encode(message));
                        wc.UploadValues(PlayerAuthenticate.serverURL, data); //Sends all data to the server
                    }
                    catch
                    {
                        PlayerAuthenticate.DisplayNetworkError();
                    }
                }


                GameFiber.Yield();
            });
        }
    }
}
