/*
 * Saves the player's life record on a System.Timers.Timer started in the constructor. When the
 * player is online and logged in, each tick also reports play time and money to the server.
 */
using PoliceLifeS.Scripts.PlayerCollection;
using PoliceLifeS.Scripts.WebRequestContent;
using Rage;
using System;
using System.Timers;

namespace PoliceLifeS.Scripts
{
    class SaveTimer
    {
        public int interval;

        public SaveTimer(int interval, MyPlayer myPlayer)
        {
            this.interval = interval;
            Timer aTimer = new System.Timers.Timer();
            // The lambda captures this myPlayer, so every tick saves the same object. Elapsed
            // fires on a thread-pool thread, not in a game fiber.
            aTimer.Elapsed += (sender, e) => OnTimerEvent(sender, e, myPlayer);

            // Set the Interval in milliseconds.
            aTimer.Interval = interval;
            aTimer.Enabled = true;
        }
        public static void OnTimerEvent(Object obj, ElapsedEventArgs e, MyPlayer myPlayer)
        {
            HungerManager.UpdatePlayerLife(myPlayer);

            // It is necessary that the player is online to use this function !
            if (PlayerAuthenticate.isLogged == true && PlayerAuthenticate.playOnline == "true")
            {
                WebRequestManager.SendResponse("updateTime=" + Uri.EscapeDataString(PlayerAuthenticate.onlineUsername));

                SendData.ServerRequest("updateMoney", myPlayer.playerMoney.ToString());
            }
        }
    }
}
