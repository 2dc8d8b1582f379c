/*
 * Sends one named value to the game server on a background fiber.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Rage;
using PoliceLifeS.Scripts.PlayerCollection;

namespace PoliceLifeS.Scripts.WebRequestContent
{
    static class SendData
    {
        /// <summary>
        /// Posts ousername plus the one pair, e.g. ServerRequest("a", "b") sends
        /// ousername=&lt;name&gt; and a=b. The caller does not wait, the reply is ignored, and any
        /// exception shows the network error.
        /// </summary>
        public static void ServerRequest(String sendName, string dataString)
        {
            GameFiber.StartNew(delegate ()
            {
                try
                {
                                    


                    using WebClient wc = new WebClient();
                    NameValueCollection sendingString = new NameValueCollection();


                              sendingString.Add("ousername", PlayerAuthenticate.onlineUsername);
                    sendingString.Add(sendName, dataString);




                    // Start post response
                    wc.UploadValues(PlayerAuthenticate.serverURL, sendingString);




                }

                catch
                {
                    PlayerAuthenticate.DisplayNetworkError();
                }
            });
        }
    }
}
