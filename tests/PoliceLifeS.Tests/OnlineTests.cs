/*
 * Tests login and the server reports. Each login overwrites the fixture's ini file and calls the
 * login method directly. Wrong credentials, the offline setting or an unreachable server each end
 * in offline play. Tests that change the account log Jones in again at the end, because the other
 * tests in the shared game expect Jones.
 */
using System.IO;
using System.Net;
using PoliceLifeS.Scripts;
using PoliceLifeS.Scripts.WebRequestContent;
using Xunit;

namespace PoliceLifeS.Tests
{
    [Collection("game")]
    public class OnlineTests
    {
        private readonly GameFixture game;

        public OnlineTests(GameFixture game) { this.game = game; }

        private void LoginWith(string ini)
        {
            // Login reads its settings from this file, so overwriting it changes the account used.
            File.WriteAllText(GameFixture.IniFile, ini);
            PlayerAuthenticate.Login();
        }

        // Logs Jones in again and waits until the account is loaded (its login bonus answer comes after that).
        private void LoginAsJonesAgain()
        {
            int mark = game.Mark;
            LoginWith(GameFixture.Ini);
            game.Expect(mark, 10, "[Notification]", "logged in ~b~Officer~s~ Jones");
            game.Expect(mark, 10, "[Notification]", "~g~+5 ~s~EXP - Reason: Login Bonus");
        }

        [Fact]
        public void LoginLoadsTheAccountsMoneyAndGivesTheBonus()
        {
            // -1 is a value the loaded account will not have, so the wait below passes only once
            // its money has arrived.
            Main.myPlayer.playerMoney = -1;
            int mark = game.Mark;
            // Logs in to a second account whose money should be 5000.
            LoginWith(GameFixture.Ini.Replace("Jones", "Miller").Replace("secret2", "secret1"));
            game.Expect(mark, 10, "[Notification]", "successfully~s~ logged in ~b~Officer~s~ Miller");
            game.Expect(mark, 10, "[Notification]", "~g~+5 ~s~EXP - Reason: Login Bonus");
            GameFixture.Until(() => Main.myPlayer.playerMoney == 5000);
            mark = game.Send("hold Capital");
            game.Expect(mark, 5, "[Text] Money:~g~5000$");
            game.Send("release Capital");
            LoginAsJonesAgain();
        }

        [Fact]
        public void AWrongPasswordTheOfflineSettingOrNoServerPlaysOffline()
        {
            int mark = game.Mark;
            LoginWith(GameFixture.Ini.Replace("secret2", "wrong"));
            game.Expect(mark, 10, "[Notification]", "login information is ~r~incorrect, you play now offline");
            // A rejected login leaves the player logged out.
            Assert.False(PlayerAuthenticate.isLogged);
            LoginWith(GameFixture.Ini.Replace("online=true", "online=false"));
            game.Expect(mark, 10, "[Notification]", "You have disabled the online mode");

            // Routes web requests through a proxy on local port 1, so the login fails with a
            // connection error; the old proxy is put back right after, so later requests reach the
            // server.
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
            LoginWith(GameFixture.Ini);
            game.Expect(mark, 10, "[Notification] ~r~Connection Error");
            WebRequest.DefaultWebProxy = proxy;
            Assert.False(PlayerAuthenticate.isLogged);
            LoginAsJonesAgain();
        }

        [Fact]
        public void TheMessageOfTheDayComesAfter40Seconds()
        {
            // Matches from the first output line, since the message is timed from game start; the
            // wait runs well past the 40 seconds.
            game.Expect(0, 60, "[Notification]", "Message of the day: drive safe, officers!");
        }

        [Fact]
        public void TheSaveTimerSendsPlayTimeAndMoneyAndTheTickerArrivesDecoded()
        {
            GameFixture.Until(() => PlayerAuthenticate.isLogged);
            int mark = GameFixture.ServerMark;
            Main.myPlayer.playerMoney = 4321;
            // Calls the timer's handler directly with null sender and arguments instead of waiting
            // for the timer to fire.
            SaveTimer.OnTimerEvent(null, null, Main.myPlayer);
            LiveTicker.SendTicker("I am <b>on patrol</b>");
            GameFixture.ExpectServer(mark, "Jones played");
            GameFixture.ExpectServer(mark, "Jones money: 4321");
            // The server must get the ticker text with its HTML tags unchanged.
            GameFixture.ExpectServer(mark, "ticker Jones: I am <b>on patrol</b>");
        }
    }
}
