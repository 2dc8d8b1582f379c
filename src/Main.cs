/*
 * Plugin entry point for RAGE Plugin Hook. After a version check it reads settings, creates the
 * database file if it is missing, logs in, checks for an update and then runs one of two per-frame
 * loops in a game fiber: OffDuty while the LSPDFR duty state is off, and PoliceLifeSWorld while it
 * is on. The duty-change handler flips the shared offDuty flag, which ends the running loop and
 * starts the other. Both loops share the static vehicle state (playerEnterVehicle, dbVehicle) and
 * drive hunger, the fuel gauge, gas stations and the overlay. The on-duty loop adds shift work and
 * arrest rewards. Finally removes all four handlers that the constructor and Initialize attach.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data.SQLite;
using System.Windows.Forms;
using Rage;
using Rage.Native;
using LSPD_First_Response.Mod.API;
using PoliceLifeS.Scripts;
using PoliceLifeS.Scripts.GUI;
using PoliceLifeS.Scripts.PlayerCollection;
using PoliceLifeS.Scripts.WebRequestContent;
using PoliceLifeS.Scripts.Missions;

namespace PoliceLifeS
{
    internal class Main : Plugin
    {
        public static bool loadWithLSPDFR = true;
        /// <summary>
        /// Starts true, so the first loop that Initialize starts is the off-duty one. The duty
        /// handler sets it, and both loops read it as their exit condition.
        /// </summary>
        public static bool offDuty = true;
        public static string version = "alpha 1.0.0";
        public static string statisticsSnapshot = Directory.GetCurrentDirectory() + "\\Plugins\\LSPDFR\\PoliceLifeS\\GUITexture\\statistics_snapshot.png";
        public static Ped playerPed = Game.LocalPlayer.Character;
        public static DBVehicle dbVehicle = null;
        public static FuelConsumption fuelConsumption = new FuelConsumption();

        /// <summary>
        /// Static initializers run in textual order, so myPlayer is loaded here before saveTimer
        /// below captures it. All of this happens when the type is first used, before Initialize
        /// runs.
        /// </summary>
        public static MyPlayer myPlayer = HungerManager.SelectPlayerLife();
        public static List<Ped> arrestedPeds = new List<Ped>();
        /// <summary>
        /// Starts saving as soon as the type initializes, every 120000 ms (two minutes), always
        /// with the myPlayer object loaded above.
        /// </summary>
        public static SaveTimer saveTimer = new SaveTimer(120000, myPlayer);
        public static Ped[] nearbyPeds = null;

        /// <summary>
        /// True while the loops treat the player as seated. It makes the database load run once per
        /// vehicle entry and the write-back run once per exit.
        /// </summary>
        public static bool playerEnterVehicle = false;

        /// <summary>
        /// Guards the death branch of the on-duty loop, so one death ends the shift only once until
        /// the player is alive again.
        /// </summary>
        public static bool playerDeath = false;

        public static Scripts.Websocket.Websocket websocket = new Scripts.Websocket.Websocket("wss://ws.portal.example/", 1);

        public Main()
        {
            // Attached in the constructor rather than in Initialize, so the draw handler is in
            // place even when the version check fails.
            Game.FrameRender += new System.EventHandler<Rage.GraphicsEventArgs>(DrawTexture.Game_FrameRender);
        }

        public override void Finally()
        {
            Game.FrameRender -= DrawTexture.Game_FrameRender;
            Functions.OnOnDutyStateChanged -= Functions_OnOnDutyStateChanged;
            Events.OnCalloutAccepted -= CalloutManagement.OnCalloutAccepted;
            Events.OnCalloutFinished -= CalloutManagement.OnCalloutFinished;
        }

        /// <summary>
        /// Reset in Initialize; Update sets it once the new-version notice has been shown.
        /// </summary>
        private static bool newUpdateHasBeenShow;

        public override void Initialize()
        {
            // Settings, database setup, login, the loops and the event subscriptions all require a
            // hook version of at least 0.42; otherwise only a notice is shown.
            if(checkForRageVersionClass.checkForRageVersion(0.42f) == true)
            {
                ReadIniFile.ReadIni();

                // Create the database file when it is not there.
                if (!File.Exists(Scripts.DatabaseContent.DatabaseManager.dataSource))
                {
                    Scripts.DatabaseContent.DatabaseManager.CreateDatabaseFile();
                }
                PlayerAuthenticate.Login();
                newUpdateHasBeenShow = false;
                Update();
                // Started directly because offDuty begins true; from here on, the duty handler
                // below starts each loop.
                OffDuty();
                Functions.OnOnDutyStateChanged += Functions_OnOnDutyStateChanged;
                Events.OnCalloutAccepted += CalloutManagement.OnCalloutAccepted;
                Events.OnCalloutFinished += CalloutManagement.OnCalloutFinished;
            }
            else
            {
                Game.DisplayNotification("~r~PoliceLifeS not loaded Rage Version not valid!");
            }
        }

        /// <summary>
        /// Runs on each duty change. Setting the flag ends the running loop at its next check, and
        /// the matching loop is started in a new fiber.
        /// </summary>
        private static void Functions_OnOnDutyStateChanged(bool onDuty)
        {
            if(onDuty)
            {
                offDuty = false;
                PoliceLifeSWorld();
            }
            else
            {
                offDuty = true;
                OffDuty();
            }
        }

        public static void OffDuty()
        {
            GameFiber.StartNew(delegate
            {
                Game.DisplayNotification("[~b~Police~s~Life~r~S~s~]: ~b~Please wait ...");
                // The 15 s wait happens inside the new fiber, so Initialize returns without
                // waiting.
                GameFiber.Sleep(15000);
                // Stations are created only while the list is empty, so entering off duty again
                // does not add them twice.
                if (CreateStations.stations.Count == 0) CreateStations.CreateGasStations();
                while (offDuty)
                {
                    if (Game.LocalPlayer.Character.IsAlive)
                    {
                        HungerFactory.ConsumptionsHitPoints(myPlayer);
                        DrawTexture.changePlayerLifeTexture(myPlayer);
                    }

                    if (Game.LocalPlayer.Character.IsInAnyVehicle(false))
                    {
                        // On the first frame in a vehicle, the fuel row is loaded by plate. An
                        // unknown plate gets a row from DBVehicleFactory, which is then read back,
                        // so dbVehicle holds what was stored.
                        if (playerEnterVehicle == false)
                        {
                            playerEnterVehicle = true;
                            dbVehicle = DBVehicleManager.SelectVehicle(Game.LocalPlayer.Character);
                            if (dbVehicle == null)
                            {
                                DBVehicleManager.InsertVehicle(Scripts.DatabaseContent.DBVehicleFactory.GetRandomVehicle(Game.LocalPlayer.Character.CurrentVehicle.LicensePlate));
                                dbVehicle = DBVehicleManager.SelectVehicle(Game.LocalPlayer.Character);
                            }
                            GameFiber.Yield();
                        }
                        // Called every frame while seated, with the row loaded on entry.
                        fuelConsumption.PlayerIsDriving(Game.LocalPlayer.Character, dbVehicle);


                        // Gauge rules, checked in order: show it when speed is at or below 5; keep
                        // it shown in camera view mode 4 when viewInCockpit is set; otherwise hide
                        // it 3 s after speed passes 5. Example: at speed 12 in view mode 4 with
                        // viewInCockpit on, the second branch matches and the gauge stays. In any
                        // other view, the third branch sleeps 3000 ms and then hides it.
                        if (Game.LocalPlayer.Character.CurrentVehicle.Speed <= 5f && DrawTexture.drawGaugefuelTexture == false)
                        {
                            DrawTexture.drawGaugefuelTexture = true;
                        }

                        else if (NativeFunction.CallByName<int>("GET_FOLLOW_PED_CAM_VIEW_MODE") == 4 && ReadIniFile.viewInCockpit == true)
                            {
                                DrawTexture.drawGaugefuelTexture = true;
                            }

                         else if (Game.LocalPlayer.Character.CurrentVehicle.Speed > 5f && DrawTexture.drawGaugefuelTexture == true)
                        {
                            // This sleep pauses the whole loop fiber, so hunger, stations and the
                            // overlay are not updated during those 3 s.
                            GameFiber.Sleep(3000);
                            DrawTexture.drawGaugefuelTexture = false;
                        }
                        DrawTexture.changeFuelTexture(dbVehicle);
                    }
                    // Runs once per exit: hides the gauge, restores the hunger rate to 0.005 and
                    // writes the vehicle's current tankful back to its row.
                    if (!Game.LocalPlayer.Character.IsInAnyVehicle(false) && playerEnterVehicle == true)
                    {
                        playerEnterVehicle = false;
                        DrawTexture.drawGaugefuelTexture = false;
                        HungerFactory.lostLifePerSecond = 0.005F;
                        DBVehicleManager.UpdateVehicle(dbVehicle, dbVehicle.tankful);
                        GameFiber.Yield();
                    }

                    // TryUse is called every frame for stations within 30 units, and station blips
                    // are visible within 3000 units. Example: a station 500 units away shows its
                    // blip but is not used.
                    for (int i = 0; i < CreateStations.stations.Count; i++)
                    {

                        if (Vector3.Distance(Game.LocalPlayer.Character.Position, CreateStations.stations[i].position) <= 30f)
                        {
                            CreateStations.stations[i].TryUse(Game.LocalPlayer.Character, dbVehicle, myPlayer);
                        }
                        if (Vector3.Distance(Game.LocalPlayer.Character.Position, CreateStations.stations[i].position) <= 3000f)
                        {
                            CreateStations.stations[i].iconBlip.Alpha = 1f;
                        }
                        else
                        {
                            CreateStations.stations[i].iconBlip.Alpha = 0f;
                        }
                    }

                    //Show statistics snapshot

                    if (Game.IsKeyDownRightNow(ReadIniFile.ViewOverlayKey))
                    {
                        // IsKeyDownRightNow is true only while the key is held, so the overlay
                        // shows while the key is held and the else branch hides it on release.
                        DrawTexture.drawHungerTexture = true;

                        DrawText.DrawMoneyStatus();
                    }

                    else
                        {
                            DrawTexture.drawHungerTexture = false;
                        }

                    NotificationManager.TakeNotification();
                    // Yielding on each pass hands control back to the game, so the loop runs about
                    // once per frame.
                    GameFiber.Yield();
                }
                    GameFiber.Yield();
            });
            GameFiber.Yield();
        }

        /// <summary>
        /// Does the same per-frame work as OffDuty, plus shift work, arrest rewards and ending the
        /// shift on death; it loops until offDuty turns true.
        /// </summary>
        public static void PoliceLifeSWorld()
        {
            GameFiber.StartNew(delegate
            {
                // A separate fiber sends the on-duty ticker and places the shift desk blip, so the
                // loop starts without waiting on the ticker call.
                GameFiber.StartNew(delegate
                {
                    LiveTicker.SendTicker("I am now <font color='green'>onDuty</font>");

                    // A new blip is created each time this loop starts.
                    Blip shiftBlip = new Blip(ShiftWork.shiftDeskPosition);
                    shiftBlip.Alpha = 1f;
                    shiftBlip.Scale = 0.8f;
                    shiftBlip.Sprite = (BlipSprite)56;
                });

                while (offDuty == false)
                {

                    if (Game.LocalPlayer.Character.IsAlive)
                    {
                        HungerFactory.ConsumptionsHitPoints(myPlayer);
                        DrawTexture.changePlayerLifeTexture(myPlayer);
                    }

                    if (Game.LocalPlayer.Character.IsInAnyVehicle(false))
                    {


                        if (playerEnterVehicle == false)
                        {
                            playerEnterVehicle = true;
                            dbVehicle = DBVehicleManager.SelectVehicle(Game.LocalPlayer.Character);
                            if (dbVehicle == null)
                            {
                                DBVehicleManager.InsertVehicle(Scripts.DatabaseContent.DBVehicleFactory.GetRandomVehicle(Game.LocalPlayer.Character.CurrentVehicle.LicensePlate));
                                dbVehicle = DBVehicleManager.SelectVehicle(Game.LocalPlayer.Character);
                            }
                            GameFiber.Yield();
                        }
                        fuelConsumption.PlayerIsDriving(Game.LocalPlayer.Character, dbVehicle);

                        if (Game.LocalPlayer.Character.CurrentVehicle.Speed <= 5f && DrawTexture.drawGaugefuelTexture == false)
                        {
                            DrawTexture.drawGaugefuelTexture = true;

                        }
                            else if(NativeFunction.CallByName<int>("GET_FOLLOW_PED_CAM_VIEW_MODE") == 4 && ReadIniFile.viewInCockpit == true)
                            {
                                DrawTexture.drawGaugefuelTexture = true;

                        }
                            else if (Game.LocalPlayer.Character.CurrentVehicle.Speed > 5f && DrawTexture.drawGaugefuelTexture == true)
                            {
                                    GameFiber.Sleep(3000);
                                    DrawTexture.drawGaugefuelTexture = false;
                            }

                        DrawTexture.changeFuelTexture(dbVehicle);
                    }
                    if (!Game.LocalPlayer.Character.IsInAnyVehicle(false) && playerEnterVehicle == true)
                    {


                        playerEnterVehicle = false;
                        DrawTexture.drawGaugefuelTexture = false;
                        HungerFactory.lostLifePerSecond = 0.005F;
                        DBVehicleManager.UpdateVehicle(dbVehicle, dbVehicle.tankful);
                        GameFiber.Yield();
                    }

                    // Within 1 unit of the shift desk, the player is asked to start a shift when
                    // none is running; ShiftWorkStartKey resets the arrest count and then starts
                    // the shift. When a shift is running, the player is asked to cancel it
                    // instead.
                    if (Vector3.Distance(ShiftWork.shiftDeskPosition, Game.LocalPlayer.Character.Position) <= 1f && ShiftWork.inShiftWork == false)
                    {
                        Game.DisplayHelp("Want to start your shift work? ~g~(Y)es~s~ - ~r~(N)o");

                        if (Game.IsKeyDown(ReadIniFile.ShiftWorkStartKey))
                        {
                            ShiftWork.arrestedPeds = 0;
                            ShiftWork.inShiftWork = true;
                            ShiftWork.Start();
                            LiveTicker.SendTicker("I started my shift work");
                            GameFiber.Yield();
                        }

                    }

                    else if (Vector3.Distance(ShiftWork.shiftDeskPosition, Game.LocalPlayer.Character.Position) <= 1f && ShiftWork.inShiftWork == true)
                    {
                        Game.DisplayHelp("Want to cancel your shift work? ~g~(Y)es~s~ - ~r~(N)o");
                        

                        // The cancel key is fixed to Y, while starting uses the configured key.
                        if (Game.IsKeyDown(Keys.Y))
                        {
                            ShiftWork.inShiftWork = false;
                            ShiftWork.timer.Stop();
                            Game.DisplayNotification("Your shift was ~r~canceled by yourself");
                        }
                    }
                    // Only the single nearest ped is examined each frame.
                    nearbyPeds = Game.LocalPlayer.Character.GetNearbyPeds(1);

                    // Arrests count only for a logged-in player. The nearest ped must exist, be
                    // alive, be within 10 units and be arrested according to LSPDFR. arrestedPeds
                    // remembers it, so each ped is rewarded once per plugin run.
                    if(PlayerAuthenticate.isLogged == true)
                    {
                        if (nearbyPeds.Count() > 0)
                        {
                            if (nearbyPeds[0].Exists())
                            {
                                if (nearbyPeds[0].IsAlive)
                                {
                                    if (Vector3.Distance(nearbyPeds[0].Position, Game.LocalPlayer.Character.Position) <= 10f)
                                    {
                                        if (Functions.IsPedArrested(nearbyPeds[0]))
                                        {
                                            if (!arrestedPeds.Contains(nearbyPeds[0]))
                                            {
                                                // The ped is added before the reward fiber starts,
                                                // so later frames with the same ped skip it.
                                                arrestedPeds.Add(nearbyPeds[0]);

                                                // Counts all arrestes ped from shift work
                                                if (ShiftWork.inShiftWork == true)
                                                {
                                                    ShiftWork.arrestedPeds = ShiftWork.arrestedPeds + 1;
                                                }

                                                // Adds 10 EXP for every arrested ped
                                                GameFiber.StartNew(delegate
                                                {
                                                    // Runs in its own fiber so the network calls don't
                                                    // hold up the loop. The server request sits outside
                                                    // the try, so only a failure of the EXP update or
                                                    // the ticker shows the overload notice.
                                                    SendData.ServerRequest("arrestedPeds", "1");

                                                    try
                                                    {
                                                        Scripts.ExperienceManager.UpdateExp(10, "Good work");
                                                        LiveTicker.SendTicker("All units - I have <font color='green'>successfully</font> arrested the criminals");
                                                        GameFiber.Yield();
                                                    }
                                                    catch
                                                    {
                                                        Game.DisplayNotification("~r~I am sorry the server is overloaded, the EXP could not be calculated");
                                                    }
                                                
                                                });
                                            nearbyPeds = null;
                                            }
                                        nearbyPeds = null;
                                        }
                                        nearbyPeds = null;
                                    }
                                nearbyPeds = null;
                                }
                            nearbyPeds = null;
                            }
                        }


                        else
                        {
                            nearbyPeds = null;
                        }
                    }


                    // Shift Work is terminated when the Player dies.
                    if (ShiftWork.inShiftWork == true && Game.LocalPlayer.Character.IsDead == true && playerDeath == false)
                    {
                        // playerDeath makes this branch fire once per death; the check below
                        // clears it once the player is alive, ready for the next death.
                        playerDeath = true;
                        ShiftWork.inShiftWork = false;
                        ShiftWork.timer.Stop();
                        Game.DisplayNotification("The shift work was ~r~terminated~s~ because ~r~you died.");

                     }

                    if (Game.LocalPlayer.Character.IsAlive == true && playerDeath == true)
                    {
                        playerDeath = false;
                    }

                    for (int i = 0; i < CreateStations.stations.Count; i++)
                    {

                        if (Vector3.Distance(Game.LocalPlayer.Character.Position, CreateStations.stations[i].position) <= 30f)
                        {
                            CreateStations.stations[i].TryUse(Game.LocalPlayer.Character, dbVehicle, myPlayer);
                        }
                        if (Vector3.Distance(Game.LocalPlayer.Character.Position, CreateStations.stations[i].position) <= 3000f)
                        {
                            CreateStations.stations[i].iconBlip.Alpha = 1f;
                        }
                        else
                        {
                            CreateStations.stations[i].iconBlip.Alpha = 0f;
                        }
                    }

                    //Show statistics snapshot
                    if (Game.IsKeyDownRightNow(ReadIniFile.ViewOverlayKey))
                    {
                        DrawTexture.drawHungerTexture = true;

                        DrawText.DrawMoneyStatus();

                        // The shift status is drawn only while a shift is running.
                        if(ShiftWork.inShiftWork== true)
                        {
                            DrawText.DrawShiftWorkStatus();
                        }
                        
                    }

                    else
                    {
                        DrawTexture.drawHungerTexture = false;
                    }

                    NotificationManager.TakeNotification();
                    GameFiber.Yield();
                }
                GameFiber.Yield();
            });

        }

            /// <summary>
            /// Shows the new-version notice at most once, and only when the fetched message flag is
            /// set; isNewVersionAvaiable fetches the update file again on every call.
            /// </summary>
            private static void Update()
        {
            if (CheckUpdate.isNewVersionAvaiable() == true && newUpdateHasBeenShow == false && CheckUpdate.MessageShow == true)
            {
                string newVersion = CheckUpdate.newVersion.ToString();
                Game.DisplayNotification("[~b~Police~s~Life~r~S~s~]: New Version (~r~" + newVersion + "~w~) is available");
                newUpdateHasBeenShow = true;
            }
        }
    }
}
