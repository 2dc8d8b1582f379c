/*
 * Tests the on-duty flow against the one game instance shared by the "game" collection: the duty
 * ticker and desk blip, starting and ending a shift, arrest counting and pay, going off duty, and
 * callout pay. Each test drives the game with text commands through the fixture and matches output
 * lines after a mark it took. The constructor first brings the shared game back to a known state,
 * because every test begins wherever the previous test left off.
 */
using System.Linq;
using System.Threading;
using PoliceLifeS.Scripts.Missions;
using PoliceLifeS.Scripts.WebRequestContent;
using Rage;
using Xunit;

namespace PoliceLifeS.Tests
{
    [Collection("game")]
    public class OnDutyTests
    {
        /// <summary>
        /// Teleport command to the shift desk; arriving there brings up the shift prompt.
        /// </summary>
        private const string Desk = "at 441.5485 -975.8276 30.68966";
        private readonly GameFixture game;

        public OnDutyTests(GameFixture game)
        {
            this.game = game;
            // Waits for login, then makes sure the player is on duty before any test runs.
            GameFixture.Until(() => PlayerAuthenticate.isLogged);
            if (Main.offDuty) game.Send("duty on");
            GameFixture.Until(() => !Main.offDuty);
            // Lets go of a key an earlier test may still hold, revives the player and moves them
            // away from the desk.
            game.Send("release Capital", "leave", "revive", "at 0 0 70");
            if (ShiftWork.inShiftWork)
            {
                // A shift left running by an earlier test is cleared directly, with its timer
                // stopped, so no countdown ends inside the next test.
                ShiftWork.inShiftWork = false;
                ShiftWork.timer.Stop();
            }
        }

        [Fact]
        public void OnDutyTheTickerIsToldAndTheShiftDeskGetsABlip()
        {
            // Searches the server log from its start, because going on duty may have been reported
            // before this test began.
            GameFixture.ExpectServer(0, "ticker Jones: I am now <font color='green'>onDuty</font>");
            // Only X and Y are compared, so the blip's height does not matter.
            Assert.Contains(World.Blips.ToArray(), b => b.Position.X == ShiftWork.shiftDeskPosition.X && b.Position.Y == ShiftWork.shiftDeskPosition.Y);
        }

        [Fact]
        public void TheShiftStartsAtTheDeskShowsItsTimeAndIsCanceledThereOrByDeath()
        {
            int mark = game.Send(Desk);
            game.Expect(mark, 5, "[Help] Want to start your shift work?");
            game.Send("press Y");
            game.Expect(mark, 5, "[Notification] Your shift work has started");
            // Holding Capital during a shift shows the time left, 15 minutes at the start.
            game.Send("hold Capital");
            game.Expect(mark, 5, "[Text] You still have to work ~g~15~s~ minutes");
            // The key is released first; a second Y at the desk while a shift runs cancels it.
            game.Send("release Capital", "press Y");
            game.Expect(mark, 5, "[Notification] Your shift was ~r~canceled by yourself");
            Assert.False(ShiftWork.inShiftWork);

            // A new mark makes the death notice match only output after the restart; Y starts a
            // shift again and "die" ends it.
            mark = game.Send("press Y", "die");
            game.Expect(mark, 5, "[Notification] The shift work was ~r~terminated~s~ because ~r~you died.");
            Assert.False(ShiftWork.inShiftWork);
        }

        [Fact]
        public void AnArrestCountsOnceForTheShiftTheServerAndTheExp()
        {
            int mark = game.Send(Desk, "press Y");
            GameFixture.Until(() => ShiftWork.inShiftWork);
            // Taken after the shift has started, so only this arrest's server report matches.
            int serverMark = GameFixture.ServerMark;
            game.Send("at 300 -900 30", "arrest");
            game.Expect(mark, 10, "[Notification]", "~g~+10 ~s~EXP - Reason: Good work");
            GameFixture.ExpectServer(serverMark, "Jones arrests:");
            // Gives a second count time to appear before the test checks that the arrest counted
            // exactly once.
            Thread.Sleep(500);
            Assert.Equal(1, ShiftWork.arrestedPeds);
        }

        [Fact]
        public void WhenTheShiftTimerRunsOutThePayFollowsTheArrests()
        {
            game.Send(Desk, "press Y");
            GameFixture.Until(() => ShiftWork.inShiftWork);
            int money = Main.myPlayer.playerMoney;
            int mark = game.Send("at 0 0 70");
            // Sets the arrests and the countdown directly so the timer ends within the wait; 4
            // arrests are expected to pay +1500$, and the money check confirms that sum.
            ShiftWork.arrestedPeds = 4;
            ShiftWork.timerCountDown = 2;
            game.Expect(mark, 10, "[Notification] ~s~Your shift work is completed.  Arrested people: ~g~4 +1500$");
            game.Expect(mark, 10, "[Notification]", "~g~+50 ~s~EXP - Reason: Finished shiftwork");
            Assert.Equal(money + 1500, Main.myPlayer.playerMoney);
        }

        [Fact]
        public void OffDutyTheShiftDeskLoopEndsAndTheOffDutyLoopRunsAgain()
        {
            int mark = game.Send("duty off");
            game.Expect(mark, 5, "[Notification]", "Please wait ...");
            Assert.True(Main.offDuty);
            game.Send(Desk);
            // The player stands at the desk through the whole wait, so a running desk loop would
            // have shown its prompt.
            Thread.Sleep(16000); // the off-duty loop begins 15 s after "Please wait ..."
            game.Send("hold Capital");
            // The money text proves the off-duty loop runs again.
            game.Expect(mark, 5, "[Text] Money:");
            Assert.Equal(11, Scripts.CreateStations.stations.Count);
            // Output is locked while it is read; no shift prompt after the mark means the desk
            // loop ended.
            lock (Host.Output) Assert.DoesNotContain(Host.Output.Skip(mark), l => l.Contains("Want to start your shift work?"));
            game.Send("release Capital");
        }

        [Fact]
        public void ACalloutIsTickedWithItsAreaAndPaidWhenFinished()
        {
            // Marks are read without sending anything, so the callout's own output is what
            // matches.
            int mark = game.Mark, serverMark = GameFixture.ServerMark;
            int money = Main.myPlayer.playerMoney;
            game.Send("callout accept Robbery ~r~in progress");
            GameFixture.ExpectServer(serverMark, "ticker Jones: <br />Call: <font color=\"LightCoral\">Robbery in progress</font><br />En Route to <font color=\"Orange\">Los Santos</font>");
            game.Send("callout finish");
            // "00m:0" matches any finish time under ten seconds; the +50$ here is checked against
            // the money below.
            game.Expect(mark, 5, "[Notification] Good Job, (Call: ~r~Robbery in progress~s~) completed in 00m:0", "(~g~+50~s~$ & ~g~+5 ~s~EXP)");
            GameFixture.ExpectServer(serverMark, "Jones callouts: Robbery in progress");
            Assert.Equal(money + 50, Main.myPlayer.playerMoney);
        }
    }
}
