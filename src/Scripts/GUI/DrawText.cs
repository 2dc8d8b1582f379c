/*
 * Writes two status lines to the screen through native calls addressed by hash: the player's money
 * and the minutes left in the shift. Each method repeats the same setup sequence (font, size,
 * colour, shadow and edge) before passing its string and then its coordinates, so each line states
 * its text settings again. The shift line reads the static countdown from ShiftWork and turns it
 * into whole minutes.
 */
using System;
using PoliceLifeS.Scripts.DatabaseContent;
using PoliceLifeS.Scripts.Missions;
using Rage;
using Rage.Native;

namespace PoliceLifeS.Scripts.GUI
{
    static class DrawText
    {

        public static void DrawMoneyStatus()
        {

            // Set the font
            NativeFunction.CallByHash<uint>(0x66E0276CC5F6B9DA, new NativeArgument[] { 1 });

            // Set the Font Size
            NativeFunction.CallByHash<uint>(0x07C837F9A01C34C9, new NativeArgument[] { 1f, 1f });

            //white - editor
            NativeFunction.CallByHash<uint>(0xBE6B23FFA53FB442, new NativeArgument[] { 255, 255, 255, 255 });
            NativeFunction.CallByHash<uint>(0xC02F4DBFB51D988B, new NativeArgument[] { 1 });

            // Shadow and edge
            NativeFunction.CallByHash<uint>(0x465C84BC39F1C351, new NativeArgument[] { 0, 0, 0, 0, 0 });

            NativeFunction.CallByHash<uint>(0x441603240D202FA6, new NativeArgument[] { 0, 0, 0, 0, 0 });
            NativeFunction.CallByHash<uint>(0x25FBB336DF1804CB, new NativeArgument[] { "STRING" });
            // Builds the string from Main.myPlayer.playerMoney; with 1500 it passes
            // "Money:~g~1500$", with the ~g~ token placed before the amount.
            NativeFunction.CallByHash<uint>(0x6C188BE134E074AA, new NativeArgument[] { "Money:~g~" + Main.myPlayer.playerMoney.ToString() + "$" });

            // Cordination
            NativeFunction.CallByHash<uint>(0xCD015E5BB0D96A57, new NativeArgument[] { 0.8f, 0.03f });
        }


        public static void DrawShiftWorkStatus()
        {

            // Set the font
            NativeFunction.CallByHash<uint>(0x66E0276CC5F6B9DA, new NativeArgument[] { 1 });

            // Set the Font Size
            NativeFunction.CallByHash<uint>(0x07C837F9A01C34C9, new NativeArgument[] { 1f, 1f });

            //white - editor
            NativeFunction.CallByHash<uint>(0xBE6B23FFA53FB442, new NativeArgument[] { 255, 255, 255, 255 });
            NativeFunction.CallByHash<uint>(0xC02F4DBFB51D988B, new NativeArgument[] { 1 });

            // Shadow and edge
            NativeFunction.CallByHash<uint>(0x465C84BC39F1C351, new NativeArgument[] { 0, 0, 0, 0, 0 });

            NativeFunction.CallByHash<uint>(0x441603240D202FA6, new NativeArgument[] { 0, 0, 0, 0, 0 });
            NativeFunction.CallByHash<uint>(0x25FBB336DF1804CB, new NativeArgument[] { "STRING" });
            // Minutes are truncated: 960 seconds left shows 16, but 959 already shows 15.
            NativeFunction.CallByHash<uint>(0x6C188BE134E074AA, new NativeArgument[] { "You still have to work ~g~" + ConvertSecondsToMinutes(ShiftWork.timerCountDown)+ "~s~ minutes "});

            // Cordination
            NativeFunction.CallByHash<uint>(0xCD015E5BB0D96A57, new NativeArgument[] { 0.48f, 0.03f });
        }



        /// <summary>
        /// Builds a TimeSpan of the given seconds and casts TotalMinutes to int, which truncates
        /// toward zero: 125 gives 2, 59 gives 0, and a negative value such as -30 also gives 0.
        /// </summary>
        public static int ConvertSecondsToMinutes(int seconds)
        {

            TimeSpan t = new TimeSpan(0, 0, seconds);

            return (int)t.TotalMinutes;
        }



    }
}
