/*
 * Offers refuelling at a station. When the player is on foot within any refuel point and the
 * stored tankful is below 99, pressing E sets the tank to maxTankful and saves it through
 * DBVehicleManager. The call then blocks 4 seconds while messages show.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PoliceLifeS.Scripts.PlayerCollection;
using PoliceLifeS.Scripts.WebRequestContent;
using Rage;

namespace PoliceLifeS.Scripts.Stations
{
    class GasStation : Station
    {
        public readonly List<RefuelPoint> refuelPoints;
        public float maxTankful = 100f;

        public GasStation(Vector3 position) : base(position, BlipSprite.GasStation)
        {
            this.refuelPoints = new List<RefuelPoint>();
        }

        protected override void OnUse(Ped playerped, DBVehicle dbVehicle, MyPlayer myPlayer)
        {

            // The 99 test is strict: a tankful of 98.5 shows the prompts, while 99 or more skips
            // straight to base.OnUse.
            if (playerped.IsInAnyVehicle(false) && dbVehicle.tankful < 99)
            {
                Game.DisplaySubtitle("~h~Seller:~s~ Hey Sir, Please drive to a gas pump and then leave the car", 1000);
                return;
            }

            if (refuelPoints.Any(r => r.IsInRange(playerped.Position)) && dbVehicle.tankful < 99)
            {
                Game.DisplayHelp("Go to a tank column and press [E]");

                if (Game.IsKeyDown(Keys.E))
                {
                    // The in-memory value is set before the store update, and both use maxTankful,
                    // which is 100 unless changed.
                    dbVehicle.tankful = maxTankful;
                    DBVehicleManager.UpdateVehicle(dbVehicle, maxTankful);
                    Game.DisplayHelp("Wait, your vehicle is being refueled ... ");
                    Game.DisplaySubtitle("~h~Seller: ~b~Please wait", 4000);
                    GameFiber.Sleep(4000);
                    Game.DisplayHelp("Your vehicle has now a full tank!");
                    Game.DisplaySubtitle("~h~Seller: ~g~Thank you for your visit", 12000);
                }
            }

            base.OnUse(playerped, dbVehicle, myPlayer);
        }
    }
}
