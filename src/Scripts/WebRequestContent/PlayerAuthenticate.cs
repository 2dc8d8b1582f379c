/*
 * Logs the player in to the game server with the account stored in the plugin's ini file, and
 * keeps the state other classes read: isLogged, onlineUsername and serverURL. Login runs on its
 * own fiber, starts the message-of-the-day fiber, and either posts the credentials or, with online
 * mode off, stays offline. Only an exact "true" reply sets isLogged, after which player info is
 * loaded and a login bonus is sent. DisplayNetworkError is the shared message the network code
 * shows when a request throws.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Rage;
using PoliceLifeS.Scripts.DatabaseContent;
using PoliceLifeS.Scripts.PlayerCollection;

namespace PoliceLifeS.Scripts.WebRequestContent
{
    static class PlayerAuthenticate
    {
        /// <summary>
        /// Null until Login runs; set from the ini before the request and cleared to an empty
        /// string when login is refused or online mode is off, but left set when the request itself
        /// fails.
        /// </summary>
        public static string onlineUsername;

        // Online Status
        public static string playOnline;
        public static string playOnlineLiveServer;
        public static AuthorizedLivePlayer AuthorizedLivePlayer;

        //URL to edit the Game Status
        public static string serverURL = "https://gameserver.example/endpoint";

        // Checks whether the player is Online or Offline
        public static bool isLogged = false;
        


        /*
         * 
         *  Sends a request to authenticate the player.
         *  If the player has his correctly transmitted data, he gets a sing in hes account
         *  if he does not get his "Data" then he can not log in and gets sings as a guest "Guest."
         *  
         */
        public static InitializationFile initialiseFile()
        {
            InitializationFile ini = new InitializationFile("Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini");
            ini.Create();
            return ini;
        }
        public static string getLoginUsername()
        {
            // Returns "None" when the key is absent.
            return initialiseFile().ReadString("Account", "officerName", "None");
        }
        public static string getLoginPassword()
        {
            return initialiseFile().ReadString("Account", "personalPassword", "None");
        }
        public static string getIniOption(string Cat, string name, string value)
        {
            return initialiseFile().ReadString(Cat, name, value);
        }
        /// <summary>
        /// UTF-8 bytes to Base64, e.g. "Hi" becomes "SGk=".
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }
        public static void Login()
        {

            GameFiber.StartNew(delegate ()
            {


                // Defaults to "true" when the setting is missing; the comparison below is exact,
                // so "True" or "yes" selects offline mode.
                playOnline = getIniOption("Settings", "online", "true");

                // Motd starts its own fiber and sleeps there, so it does not hold up the login,
                // and it runs whether or not online mode is on.
                Motd();


                if (playOnline == "true")
                {

                    onlineUsername = getLoginUsername();
                    string officerPassword = getLoginPassword();


                    // Base64-encoded ticker message
                    string tickerMessage = Base64Encode("I am now as a civilian on the streets");


                    WebClient wc = new WebClient();
                    NameValueCollection sendingString = new NameValueCollection();

                    sendingString.Add("gameLoginUsername", onlineUsername);
                    sendingString.Add("gameLoginPassword", officerPassword);
                    sendingString.Add("tickerName", onlineUsername);
                    // The ticker text travels Base64-encoded in the same request as the
                    // credentials.
                    sendingString.Add("tickerMsg", tickerMessage);

                    byte[] response;
                    try
                    {
                        response = wc.UploadValues(serverURL, sendingString);
                    }
                    catch
                    {
                        // On a failed upload the method returns early with isLogged unchanged.
                        wc.Dispose();
                        DisplayNetworkError();
                        return;
                    }

                    GameFiber.Yield();



                    // Response get
                    if (Encoding.UTF8.GetString(response) == "true")
                    {

                        // Set before SelectPlayerInfo and UpdateExp, because UpdateExp does
                        // nothing while isLogged is false; any reply other than the exact string
                        // "true" goes to the else branch.
                        isLogged = true;
                        ExperienceManager.SelectPlayerInfo();

                        Game.DisplayNotification("[~b~Police~s~Life~r~S~s~]: You have been ~g~successfully~s~ logged in ~b~Officer~s~ " + onlineUsername);
                        ExperienceManager.UpdateExp(5, "Login Bonus");

                    }
                    else
                    {
                        isLogged = false;
                        onlineUsername = "";
                        Game.DisplayNotification("[~b~Police~s~Life~r~S~s~]: Your login information is ~r~incorrect, you play now offline" + 
                            "\n\nYour login data you can enter in the account file\nLocation:~b~GTAV/Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini");

                    }
                    // Dispose web client
                    wc.Dispose();
                }
                else
                {
                    isLogged = false;
                    onlineUsername = "";
                    Game.DisplayNotification("[~b~Police~s~Life~r~S~s~]: You have disabled the online mode, your data will not be updated with the Server.");
                    Game.DisplayHelp("In our online mode, you have more options (Exp system and more)");
                }
                GameFiber.Yield();

            });



            
        }

        /// <summary>
        /// Waits 40000 ms (40 seconds) on a new fiber, then posts motd=motd and shows the reply
        /// followed by a fixed hint. A failed request shows the network error; a failure while
        /// showing the notifications is only printed to the console.
        /// </summary>
        public static void Motd()
        {
            GameFiber.StartNew(delegate ()
            {
                try
                {
                    GameFiber.Sleep(40000);

                    using WebClient wc = new WebClient();
                    NameValueCollection sendingString = new NameValueCollection();


                    // Http Content
                    sendingString.Add("motd", "motd");

                    // Start post response
                    byte[] response = wc.UploadValues(serverURL, sendingString);
                    string response_string = Encoding.UTF8.GetString(response);

                    try
                    {
                        // Giving servers respond
                        Game.DisplayNotification(response_string);
                        Game.DisplayNotification("[~b~Police~s~Life~r~S~s~]: Press ~b~[Capslock]~s~ for the hunger status.");
                        GameFiber.Yield();

                    }
                    catch
                    {
                        Game.Console.Print("Database - motd fail");
                    }



                    GameFiber.Yield();

                }

                catch
                {
                    DisplayNetworkError();
                }
            });
        }


        // Shown when the server cannot be reached

        public static void DisplayNetworkError()
        {
            // Only displays a notification; it neither changes isLogged nor retries.
            Game.DisplayNotification("~r~Connection Error - The connection to the server is bad or canceled, Maybe play in offline mode?");

        }




    }


}
