/*
 * Checks the plug-in's off-duty features inside the shared game: created stations, trucks and
 * vendors, ini reading with fallback, hunger and its icons, fuel use and the gauge, the gas pump,
 * and the food truck in both its moods. Each test steers the player through Send lines and waits
 * on printed [Draw], [Text], [Help], [Subtitle] or [Notification] lines, or polls plug-in state
 * with Until. Plates and positions differ between tests, so a vehicle record saved by one test is
 * not picked up by another.
 */
using System.IO;
using System.Linq;
using System.Threading;
using PoliceLifeS.Scripts;
using PoliceLifeS.Scripts.PlayerCollection;
using Rage;
using Xunit;

namespace PoliceLifeS.Tests
{
    [Collection("game")]
    public class OffDutyTests
    {
        private readonly GameFixture game;

        public OffDutyTests(GameFixture game)
        {
            this.game = game;
            // xUnit builds a new instance for every test, so each test starts on foot, alive, in
            // camera 0, at 0 0 70 and with the overlay key released, whatever the previous test
            // left.
            game.Send("release Capital", "leave", "revive", "camera 0", "at 0 0 70");
        }

        private static Ped Vendor(float x, float y)
        {
            // Picks the vendor nearest to (x, y) while ignoring height, since each ped's own Z is
            // used; First throws when there are no vendors.
            return World.Entities.OfType<Ped>().Where(p => p.Model == "U_M_Y_BurgerDrug_01")
                .OrderBy(p => Vector3.Distance(p.Position, new Vector3(x, y, p.Position.Z))).First();
        }

        [Fact]
        public void StationsTrucksAndVendorsAreCreatedWithTheirBlips()
        {
            Assert.Equal(4, World.Entities.OfType<Vehicle>().Count(v => v.Model == "TACO"));
            Assert.Equal(4, World.Entities.OfType<Ped>().Count(p => p.Model == "U_M_Y_BurgerDrug_01"));
            // Each station's blip must be registered in the world, not merely created.
            Assert.True(CreateStations.stations.All(s => World.Blips.Contains(s.iconBlip)));
            Assert.Equal(7, World.Blips.Count(b => b.Sprite == BlipSprite.GasStation));
        }

        [Fact]
        public void SettingsComeFromTheIniFilesAndABadOneFallsBackToDefaultsWithANotice()
        {
            // Keys.Capital, as sent by "hold Capital" elsewhere, parses to the same enum value as
            // CapsLock.
            string keys = File.ReadAllText("Plugins/LSPDFR/PoliceLifeS/Keys.ini");
            Assert.Contains("ViewOverlay=CapsLock", keys);
            Assert.Equal(System.Windows.Forms.Keys.CapsLock, ReadIniFile.ViewOverlayKey);
            Assert.Equal("100", ReadIniFile.posX);

            // An unknown key name makes ReadIni fall back to defaults, so ShiftWorkStart must come
            // back as Y.
            File.WriteAllText("Plugins/LSPDFR/PoliceLifeS/Keys.ini", keys.Replace("ShiftWorkStart=Y", "ShiftWorkStart=NoSuchKey"));
            int mark = game.Mark;
            ReadIniFile.ReadIni();
            // The good file is restored before any assert, so a failure here still leaves later
            // tests a readable Keys.ini.
            File.WriteAllText("Plugins/LSPDFR/PoliceLifeS/Keys.ini", keys);
            game.Expect(mark, 5, "[Notification] There was an error reading the PoliceLifeS.ini file");
            Assert.Equal(System.Windows.Forms.Keys.Y, ReadIniFile.ShiftWorkStartKey);
            // Reloads the good file, so the settings changed above do not carry into other tests.
            ReadIniFile.ReadIni();
        }

        [Fact]
        public void HungerFallsChangesTheIconKillsAtZeroAndIsSaved()
        {
            Main.myPlayer.playerLife = 60f;
            // Holding the overlay key makes the hunger icon drawn every frame, which is what shows
            // the bands below.
            int mark = game.Send("hold Capital");
            game.Expect(mark, 5, "[Draw] Plugins/LSPDFR/PoliceLifeS/GUITexture/PlayerFeatures/notHungry.png");
            Thread.Sleep(500);
            // Over the half second, plus the wait for the icon, life must have dropped by 0.001 to
            // 0.1, not stayed at 60 and not fallen fast.
            Assert.InRange(Main.myPlayer.playerLife, 59.9f, 59.999f);
            Main.myPlayer.playerLife = 30f;
            game.Expect(mark, 5, "littlyHungry.png");
            // A fresh mark is needed, because "notHungry.png" was already printed at 60 and would
            // match at once.
            mark = game.Mark;
            Main.myPlayer.playerLife = 50.5f; // between two bands
            game.Expect(mark, 5, "notHungry.png");
            Main.myPlayer.playerLife = 10f;
            game.Expect(mark, 5, "imStarving.png");

            // Any value just above 0 has to run out within a frame or two. Dying then resets life
            // to 40 and stores that value, which SelectPlayerLife reads back.
            Main.myPlayer.playerLife = 0.0001f;
            game.Expect(mark, 5, "[Help] ~r~You died~s~ because you have not eaten");
            Assert.True(Game.LocalPlayer.Character.IsDead);
            Assert.Equal(40f, Main.myPlayer.playerLife);
            Assert.Equal(40f, HungerManager.SelectPlayerLife().playerLife);

            Main.myPlayer.playerLife = 77f;
            // Calls the save handler directly with null sender and arguments instead of waiting
            // for the timer.
            SaveTimer.OnTimerEvent(null, null, Main.myPlayer);
            Assert.Equal(77f, HungerManager.SelectPlayerLife().playerLife);
        }

        [Fact]
        public void ANewPlateGetsATankThatTheSpeedUsesAndLeavingSaves()
        {
            game.Send("drive FUEL01");
            DBVehicle car = GameFixture.Until(() => Main.dbVehicle?.vehiclePlate == "FUEL01" ? Main.dbVehicle : null);
            // A plate with no saved record gets a tank level between 45 and 95.
            Assert.InRange(car.tankful, 45f, 95f);
            float full = car.tankful;
            game.Send("speed 50");
            Thread.Sleep(5000); // the gauge hides 3 s after speeding up, and the loop waits for it
            // Five seconds at speed 50 must use between 0.05 and 0.5 of the tank.
            Assert.InRange(car.tankful, full - 0.5f, full - 0.05f);
            Assert.Equal(0.009f, HungerFactory.lostLifePerSecond); // driving fast makes hungry faster
            game.Send("speed 10");
            // Speed 10 gives the slower hunger rate of 0.005 against 0.009 at speed 50. Until
            // waits for the loop to notice the change.
            GameFixture.Until(() => HungerFactory.lostLifePerSecond == 0.005f);
            // 20.5 sits between the two rate bands and still has to burn fuel.
            game.Send("speed 20.5"); // between two bands
            float slow = car.tankful;
            Thread.Sleep(1000);
            Assert.True(car.tankful < slow);
            game.Send("speed 50");
            GameFixture.Until(() => HungerFactory.lostLifePerSecond == 0.009f);
            game.Send("leave");
            Thread.Sleep(4000);
            // Four seconds after leaving the car, the hunger rate is back at its on-foot value.
            Assert.Equal(0.005f, HungerFactory.lostLifePerSecond);
            game.Send("drive FUEL01");
            // A new DBVehicle object with the same plate shows that the record was loaded again,
            // not kept in memory. Its level must match the old one to 3 decimals, proving that
            // leaving saved it.
            DBVehicle again = GameFixture.Until(() => Main.dbVehicle != car && Main.dbVehicle?.vehiclePlate == "FUEL01" ? Main.dbVehicle : null);
            Assert.Equal(car.tankful, again.tankful, 3);
        }

        [Fact]
        public void TheGaugeShowsTheTankBandWhenSlowOrInCockpitAndEmptyBreaksTheTank()
        {
            int mark = game.Send("drive GAUGE1");
            DBVehicle car = GameFixture.Until(() => Main.dbVehicle?.vehiclePlate == "GAUGE1" ? Main.dbVehicle : null);
            // Only the position 1692 932 is checked here, because the band icon depends on the
            // random starting level.
            game.Expect(mark, 5, "[Draw] Plugins/LSPDFR/PoliceLifeS/GUITexture/Gaugefuel/", " 1692 932");
            car.tankful = 25f;
            // A level of 25 shows the "20" band icon.
            game.Expect(mark, 5, "Gaugefuel/20_icon.png 1692 932");

            mark = game.Send("speed 30");
            // Six seconds allows for the gauge hiding only some time after speeding up.
            game.Expect(mark, 6, "[Draw] nothing");
            // Camera mode 4 brings the gauge back even at speed.
            mark = game.Send("camera 4");
            game.Expect(mark, 5, "Gaugefuel/20_icon.png");

            car.tankful = 4.5f; // between the empty and the 10 band
            game.Expect(mark, 5, "Gaugefuel/empty_icon.png");
            car.tankful = 0f;
            // An empty tank sets the car's fuel tank health to 5.
            GameFixture.Until(() => Game.LocalPlayer.Character.CurrentVehicle.FuelTankHealth == 5f);
        }

        [Fact]
        public void AtAGasStationThePumpFillsTheTankWhenThePlayerLeftTheCar()
        {
            int mark = game.Send("drive GAS001");
            DBVehicle car = GameFixture.Until(() => Main.dbVehicle?.vehiclePlate == "GAS001" ? Main.dbVehicle : null);
            game.Send("at -711.95 -921.04 18.60");
            // Near the station's seller, the player is told to drive to a pump and get out.
            game.Expect(mark, 5, "[Subtitle] ~h~Seller:~s~ Hey Sir, Please drive to a gas pump and then leave the car");
            game.Send("at -717.86 -932.12 18.58", "leave");
            // The pump offers to fill only once the player is at the pump and out of the car.
            game.Expect(mark, 5, "[Help] Go to a tank column and press [E]");
            game.Send("press E");
            game.Expect(mark, 8, "[Help] Your vehicle has now a full tank!");
            Assert.Equal(100f, car.tankful);
            // Driving the same plate again loads the saved record, whose level must be the full
            // 100.
            game.Send("at 0 0 70", "drive GAS001");
            Assert.Equal(100f, GameFixture.Until(() => Main.dbVehicle != car && Main.dbVehicle?.vehiclePlate == "GAS001" ? Main.dbVehicle : null).tankful);
        }

        [Fact]
        public void AHungryPlayerOnFootEatsAtTheFoodTruckAndInACarIsAskedToGetOut()
        {
            Main.myPlayer.playerLife = 50f;
            // The player arrives at the truck already in a car, so the first answer is a request
            // to get out.
            int mark = game.Send("at -1726.80 -735.83 10.30", "drive FOOD01");
            game.Expect(mark, 5, "please get out of the vehicle");
            game.Send("leave");
            game.Expect(mark, 5, "[Notification] ~b~Choose a key ~s~for your food");
            // The key is pressed twice, one frame apart, so one press falls on a frame when the
            // menu reads keys.
            game.Send("press D2", "press D2"); // the menu reads its keys every other frame
            game.Expect(mark, 5, "I cook a hotdog for you");
            // Eating raises life above 99; the next wait checks that the stored value follows
            // without any timer call.
            GameFixture.Until(() => Main.myPlayer.playerLife > 99f);
            GameFixture.Until(() => HungerManager.SelectPlayerLife().playerLife > 99f); // saved right after eating
            Assert.InRange(HungerManager.SelectPlayerLife().playerLife, 99f, 100f);

            // Moving about 19 units away and coming back with life at 50 must bring the food menu
            // up again.
            mark = game.Send("at -1726.80 -755.0 10.30"); // walks away, still near the truck
            Main.myPlayer.playerLife = 50f;
            game.Send("at -1726.80 -735.83 10.30");
            game.Expect(mark, 5, "[Notification] ~b~Choose a key ~s~for your food");
        }

        [Fact]
        public void AFullPlayerHearsTheTruckHasNoFoodAndTheRudeAnswerMakesTheVendorDriveOff()
        {
            Main.myPlayer.playerLife = 90f;
            // Placed nearer the player than the vendor, to check that the rude answer does not put
            // this ped in a car.
            Ped bystander = new Ped("A_M_Y_Test", new Vector3(224.5f, 381.4f, 106.5f), 0f); // nearer the player than the vendor
            // Placed nearer the vendor than the truck, to check that the vendor still drives off
            // in a TACO.
            Vehicle parked = new Vehicle("PARKED", new Vector3(221.1f, 380.0f, 106.5f), 0f); // nearer the vendor than the truck
            int mark = game.Send("at 224.0 381.4 106.5");
            game.Expect(mark, 5, "Unfortunately I have no more food");
            game.Send("press D2");
            game.Expect(mark, 10, "I quit my job!!!");
            Assert.Equal("TACO", Vendor(221.1f, 381.4f).CurrentVehicle.Model);
            Assert.Null(bystander.CurrentVehicle);
            bystander.Delete();
            parked.Delete();
            // Waits past the 10 s the loop sleeps after the vendor has left, so the truck answers
            // again below.
            Thread.Sleep(10500); // the loop waits 10 s after the vendor has left

            mark = game.Send("at 221.1 400.0 106.5"); // walks away, still near the truck, and back
            game.Send("at 221.1169 381.3546 106.5392");
            // After leaving and coming back, the truck gives its no-food answer again, showing
            // that the vendor is served once more.
            game.Expect(mark, 5, "Unfortunately I have no more food");
        }

        [Fact]
        public void TheOverlayKeyShowsTheHungerIconAndTheMoney()
        {
            Main.myPlayer.playerMoney = 321;
            int mark = game.Send("hold Capital");
            game.Expect(mark, 5, "[Draw] Plugins/LSPDFR/PoliceLifeS/GUITexture/PlayerFeatures/");
            // The overlay shows the money exactly as "Money:~g~<amount>$", with 321 set above.
            game.Expect(mark, 5, "[Text] Money:~g~321$");
            mark = game.Send("release Capital");
            // Releasing the key clears every drawing, which the host prints as "[Draw] nothing".
            game.Expect(mark, 5, "[Draw] nothing");
        }
    }
}
