/*
 * Runs a food stand that restores the player's life. The constructor can spawn a locked vehicle as
 * the stand, and OnUse runs a key-driven dialogue with the vendor of the first eat point the
 * player is near. The dialogue spreads over successive OnUse calls, and the answer, goodAnswer,
 * badAnswer, menuSelection and eaten fields carry its progress between calls. A player with life
 * 80 or more is refused food and may answer politely or rudely; a rude answer sends the vendor
 * into the vehicle and dismisses him. Below 80, either menu choice sets life to 100 and saves it
 * through HungerManager.
 */
using System.Linq;
using System.Windows.Forms;
using PoliceLifeS.Scripts.PlayerCollection;
using PoliceLifeS.Scripts.WebRequestContent;
using Rage;
using Rage.Native;

namespace PoliceLifeS.Scripts.Stations
{
    internal class EatStation : Station
    {
        public readonly System.Collections.Generic.List<EatPoint> eatPoints;
        private Vehicle vehicle;
        /// <summary>
        /// answer becomes true once key 1 or 2 is pressed during the refusal dialogue, and
        /// goodAnswer or badAnswer records which key was pressed. Each of those two is cleared when
        /// its reply plays. menuSelection keeps the food menu from showing again after a choice.
        /// </summary>
        private bool goodAnswer, badAnswer, answer, menuSelection;
        /// <summary>
        /// Set after food is served. While true, both the refusal dialogue and the menu are
        /// skipped. It is cleared, together with menuSelection and answer, whenever OnUse finds no
        /// eat point in range.
        /// </summary>
        public bool eaten;

        public EatStation(Vector3 position, bool isVehicle, float heading) : base(position, BlipSprite.Bar)
        {
            if (isVehicle)
            {
                // Makes two lookups within 5 units of the spawn point: the first may return any
                // entity, and the second skips the player's ped and vehicle. Each result is
                // deleted only if Exists() holds, which also skips a null result or one the first
                // Delete already removed.
                var closestEntity = World.GetClosestEntity(position, 5f, GetEntitiesFlags.ConsiderAllEntities);
                var closestNonPlayerEntity = World.GetClosestEntity(position, 5f, GetEntitiesFlags.ExcludePlayerPed | GetEntitiesFlags.ExcludePlayerVehicle);
                if (closestEntity.Exists()) closestEntity.Delete();
                if (closestNonPlayerEntity.Exists()) closestNonPlayerEntity.Delete();
                vehicle = new Vehicle("TACO", position, heading);
                GameFiber.Wait(1);
                vehicle.IsInteriorLightOn = true;
                vehicle.FuelTankHealth = 0;
                vehicle.LockStatus = VehicleLockStatus.Locked;
            }
            eatPoints = new System.Collections.Generic.List<EatPoint>();
        }

        protected override void OnUse(Ped playerped, DBVehicle dbVehicle, MyPlayer myPlayer)
        {

            // Picks the first point in list order whose radius holds the player and whose vendor
            // still exists. Once a vendor is gone, its point no longer matches and OnUse falls
            // through to the reset branch.
            EatPoint eatPoint = eatPoints.FirstOrDefault(r => r.IsInRange(playerped.Position) && r.vendor.Exists());
            if (eatPoint != null)
            {
                NativeFunction.CallByName<uint>("SET_VEHICLE_DOOR_OPEN", vehicle, 5, false, false); // open burgershop doors

                Ped driver = eatPoint.vendor;
                // With playerLife 79 the food menu below is used; with 80 the vendor refuses and
                // the key answers are read instead. Every path in this branch returns, so
                // base.OnUse is not reached from it.
                if (myPlayer.playerLife >= 80 && eaten == false)
                {
                    if (answer == false)
                    {
                        Game.DisplayHelp("Give an answer by pressing Key 1 or 2");
                        Game.DisplaySubtitle("~y~Burgermen~s~: Unfortunately I have no more food, Check back soon ~b~officer", 1000);
                        Game.DisplayNotification("~b~Your~s~ answers:\n\n1 - No problem, i come again later\n2 - Make your job properly!");
                    }
                    // The reply plays on the OnUse call after the one where 1 or 2 set answer. The
                    // Sleep calls then block the call for 14 seconds on the polite path.
                    if (answer == true)
                    {
                        if (goodAnswer == true)
                        {
                            goodAnswer = false;
                            Game.DisplaySubtitle("~b~You~s~: No problem, they do a good job! i'll be back later", 4000);
                            GameFiber.Sleep(4000);
                            Game.DisplaySubtitle("~y~Burgermen~s~: Thank you for your understanding! You're a good officer", 10000);
                            if (PlayerAuthenticate.isLogged == true)
                            {
                                ExperienceManager.UpdateExp(5, "Good Behavior");
                            }
                            GameFiber.Sleep(10000);
                        }
                        else if (badAnswer == true)
                        {
                            badAnswer = false;
                            Game.DisplaySubtitle("~b~You~s~: Make their job properly Sir! I need my food ... !!", 4000);
                            GameFiber.Sleep(4000);
                            Game.DisplaySubtitle("~y~Burgermen~s~: I can not hear it! .. i .. i ... I quit my job!!!", 15000);

                            vehicle.LockStatus = VehicleLockStatus.Unlocked; // unlocked burgershop vehicle
                            vehicle.FuelTankHealth = 500; // make full tank
                            // Blocks until the vendor's enter-vehicle task ends or its 5000 ms
                            // timeout passes, so the vehicle is locked again only after that.
                            driver.Tasks.EnterVehicle(vehicle, 5000, -1).WaitForCompletion();
                            vehicle.LockStatus = VehicleLockStatus.Locked; //locks vehicle after entering
                            NativeFunction.CallByName<uint>("START_VEHICLE_HORN", vehicle, 5000, 0, true); // horn
                            driver.Dismiss();


                            GameFiber.Sleep(10000);
                            GameFiber.Yield();
                        }

                    }
                    if (Game.IsKeyDown(Keys.D1))
                    {
                        answer = true;
                        goodAnswer = true;
                        return;
                    }
                    if (Game.IsKeyDown(Keys.D2))
                    {
                        answer = true;
                        badAnswer = true;
                        return;
                    }


                    return;
                }
                // Reached only when life is below 80 or the player has already eaten. The vendor
                // refuses to talk while the player sits in any vehicle.
                if (playerped.IsInAnyVehicle(false))
                {
                    Game.DisplaySubtitle("~y~Burgermen~s~: Officer " + PlayerAuthenticate.onlineUsername + ", please get out of the vehicle I can not understand you", 1000);
                    return;
                }
                if (menuSelection == false && eaten == false)
                {
                    // Turns the vendor to face the player by normalising the vendor-to-player
                    // vector and converting it to a heading.
                    var direction = playerped.Position - driver.Position;
                    direction.Normalize();
                    driver.Heading = MathHelper.ConvertDirectionToHeading(direction);

                    Game.DisplayHelp("Give an answer by pressing Key 1 or 2");
                    Game.DisplaySubtitle("~y~Burgermen~s~: Nice to see you, what do you want to buy ?", 1000);
                    Game.DisplayNotification("~b~Choose a key ~s~for your food:\n\n1 - Burger with cheese\n2 - HotDog with a drink");
                    GameFiber.Yield();
                }


                // Either key serves food the same way. Each path blocks 5 seconds, sets eaten,
                // sets life to 100 and passes myPlayer to HungerManager.UpdatePlayerLife.
                if (Game.IsKeyDown(Keys.D1))
                {
                    menuSelection = true;
                    Game.DisplaySubtitle("~y~Burgermen~s~: Okay, you want a burger. ~g~Good choice i prepare it ", 5000);
                    GameFiber.Sleep(5000);
                    eaten = true;
                    Game.DisplaySubtitle("~y~Burgermen~s~: Thank you for your visit ~b~Officer " + PlayerAuthenticate.onlineUsername + "~s~, Here your food, ~p~Bon Appetit ", 9000);
                    myPlayer.playerLife = 100; // Make full health
                    HungerManager.UpdatePlayerLife(myPlayer);
                    GameFiber.Yield();
                }
                else if (Game.IsKeyDown(Keys.D2))
                {
                    menuSelection = true;
                    Game.DisplaySubtitle("~y~Burgermen~s~: I cook a hotdog for you. I prepare it one moment please", 5000);
                    GameFiber.Sleep(5000);
                    eaten = true;
                    Game.DisplaySubtitle("~y~Burgermen~s~: Thank you for your visit ~b~Officer " + PlayerAuthenticate.onlineUsername + "~s~, Here your food, ~p~Bon Appetit ", 9000);
                    myPlayer.playerLife = 100; // Make full health
                    HungerManager.UpdatePlayerLife(myPlayer);
                    GameFiber.Yield();
                }
            }
            else
            {
                // Leaving the range of every eat point resets the dialogue, so the next visit
                // starts again from the refusal prompt or the menu.
                eaten = false;
                menuSelection = false;
                answer = false;
            }

            base.OnUse(playerped, dbVehicle, myPlayer);
        }
    }
}
