/*
 * Talks to the game server about the player's experience: two readers post the username and parse
 * the reply as an integer, and a writer posts gained experience and reports it in game. All three
 * use PlayerAuthenticate's serverURL and onlineUsername.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text;
using PoliceLifeS.Scripts.WebRequestContent;
using Rage;

namespace PoliceLifeS.Scripts.PlayerCollection
{
    static class ExperienceManager
    {

        /// <summary>
        /// Posts selectExp=&lt;username&gt; and expects the body to be a bare integer; a
        /// non-numeric body or a network failure throws to the caller, as nothing here catches.
        /// </summary>
        public static int SelectExp()
        {
            
            using WebClient wc = new WebClient();
            NameValueCollection sendingString = new NameValueCollection();


            // Content, which sends the request
            sendingString.Add("selectExp", PlayerAuthenticate.onlineUsername);

            // Start post response
            byte[] response = wc.UploadValues(PlayerAuthenticate.serverURL, sendingString);

            int setexp = int.Parse(Encoding.UTF8.GetString(response));

            return setexp;
        }
        /// <summary>
        /// Same request pattern as SelectExp, with the key selectRang.
        /// </summary>
        public static int SelectRang()
        {

            using WebClient wc = new WebClient();
            NameValueCollection sendingString = new NameValueCollection();


            
                // Content, which sends the request
                sendingString.Add("selectRang", PlayerAuthenticate.onlineUsername);
            

                // Start post response
                byte[] response = wc.UploadValues(PlayerAuthenticate.serverURL, sendingString);

                int setrang = int.Parse(Encoding.UTF8.GetString(response));

            return setrang;
        }
        /// <summary>
        /// Does nothing unless logged in. The notification follows the upload, so a failure shows
        /// the network error instead; e.g. (35, "Finished shiftwork") ends in "Finished shiftwork:
        /// + 35 Exp".
        /// </summary>
        public static void UpdateExp(int exp, string reason)
        {

            if (PlayerAuthenticate.isLogged == true)
            {


                try
                {


                    using WebClient wc = new WebClient();
                    NameValueCollection sendingString = new NameValueCollection();


                    //Http Content
                    sendingString.Add("exp", exp.ToString());
                    sendingString.Add("updateExp", PlayerAuthenticate.onlineUsername);

                    // Start post response
                    wc.UploadValues(PlayerAuthenticate.serverURL, sendingString);




                    

                    Game.DisplayNotification("[~b~Police~s~Life~r~S~s~]-~g~" + reason + ": ~s~+ "+ exp +" Exp");
                    Game.DisplayHelp("Exp Update ... ");



                }
                catch
                {
                    PlayerAuthenticate.DisplayNetworkError();
                }



            }
        }



    }
}
