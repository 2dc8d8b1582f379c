/*
 * Tracks the callout the player has accepted and rewards them when it ends. OnCalloutAccepted
 * pulls the Callout out of the handle, stores it and starts a stopwatch. OnCalloutFinished reads
 * the elapsed time to work out money and experience, notifies the player and the live ticker, then
 * clears both shared fields. The finish handler returns early unless the accept handler has stored
 * a callout first.
 */
using System;
using System.Reflection;

namespace PoliceLifeS.Scripts {
    class CalloutManagement
    {
        /// <summary>
        /// Lock object guarding the reward-and-reset block in OnCalloutFinished.
        /// </summary>
        public static Object CalloutEndObject = new Object();
        public static LSPD_First_Response.Mod.Callouts.Callout currentCallout = null;
        public static System.Diagnostics.Stopwatch calloutTime = null;

        public static void OnCalloutFinished(LSPD_First_Response.Mod.API.LHandle callout)
        {
            if (currentCallout == null)
                return;
            lock(CalloutEndObject) {
                Rage.Game.LogTrivial(calloutTime.ElapsedMilliseconds + " Millisekunden");

                // Integer division counts only whole minutes, so 150000 ms gives 2 minutes and
                // money 50 + 100 = 150.
                int money = 50 + (50 * (int)(calloutTime.ElapsedMilliseconds / 60000));

                // Each minute is worth 10 EXP during shift work and 5 otherwise.
                int expPerMinute = PoliceLifeS.Scripts.Missions.ShiftWork.inShiftWork ? 10 : 5;

                // With 2 whole minutes during shift work this gives 5 + 20 = 25 EXP.
                int exp = 5 + (expPerMinute * (int)(calloutTime.ElapsedMilliseconds / 60000));

                Main.myPlayer.playerMoney += money;
                string finishTime = getTime(calloutTime.ElapsedMilliseconds);
                ExperienceManager.UpdateExp(exp, "Good Job, (Call: ~r~" + getCalloutMessage(currentCallout.CalloutMessage) + "~s~) successfully completed", false);
                ExperienceManager.CalloutLog(getCalloutMessage(currentCallout.CalloutMessage), calloutTime.ElapsedMilliseconds, false);
                WebRequestContent.LiveTicker.SendTicker("<br />Call: <font color=\"LightCoral\">" + getCalloutMessage(currentCallout.CalloutMessage) + "</font><br />Code 4, no more Units required");
                NotificationManager.addNotification("Good Job, (Call: ~r~" + getCalloutMessage(currentCallout.CalloutMessage) + "~s~) completed in " + finishTime + " (~g~+" + money.ToString() + "~s~$ & ~g~+" + exp + " ~s~EXP)");

                calloutTime.Stop();
                // Clearing both fields makes any later finish call return at the null check.
                currentCallout = null;
                calloutTime = null;
            }

        }

        public static void OnCalloutAccepted(LSPD_First_Response.Mod.API.LHandle callout)
        {
            if (callout == null)
                return;
            // Reads the non-public instance property "Object" of LHandle through reflection to
            // reach the object behind the handle.
            Object callbackObject = typeof(LSPD_First_Response.Mod.API.LHandle).GetProperty("Object", BindingFlags.NonPublic | BindingFlags.Instance).GetGetMethod(true).Invoke(callout, null);

            if (callbackObject is LSPD_First_Response.Mod.Callouts.Callout){
                currentCallout = callbackObject as LSPD_First_Response.Mod.Callouts.Callout;
                calloutTime = new System.Diagnostics.Stopwatch();
                calloutTime.Start();
                WebRequestContent.LiveTicker.SendTicker("<br />Call: <font color=\"LightCoral\">" + getCalloutMessage(currentCallout.CalloutMessage) + "</font><br />En Route to <font color=\"Orange\">" + LSPD_First_Response.Mod.API.Functions.GetZoneAtPosition(currentCallout.CalloutPosition).RealAreaName + "</font>");
            }
        }

        static string getTime(long ms)
        {
            TimeSpan time = TimeSpan.FromMilliseconds(ms);
            // TotalMinutes is cast to int so minutes past 59 are not wrapped; 125000 ms gives
            // "02m:05s".
            return String.Format("{0:D2}m:{1:D2}s", (int)time.TotalMinutes, time.Seconds);
        }

        static string getCalloutMessage(string message)
        {
            // The pattern matches any one character between tildes, so "~r~Robbery" becomes
            // "Robbery".
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("~.~", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            return regex.Replace(message, "");
        }
    }
}
