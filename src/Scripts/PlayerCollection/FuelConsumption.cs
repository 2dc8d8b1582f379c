/*
 * Burns fuel from the player's vehicle record each time it runs for a player in a vehicle, at a
 * rate chosen by speed and scaled by frame time, and sets the hunger drain rate HungerFactory
 * uses.
 */
using Rage;

namespace PoliceLifeS.Scripts.PlayerCollection
{
    class FuelConsumption : PlayerDriving
    {


        protected override void Main(Ped playerPed, DBVehicle dbVehicle)
        {
            Vehicle vehicle = playerPed.CurrentVehicle;
            // Reset on every call so a high-speed drain does not persist after slowing down; only
            // the two fastest bands raise it.
            HungerFactory.lostLifePerSecond = 0.005F;
            
            // An empty tank sets the vehicle's fuel tank health and returns before the speed bands
            // and base.Main.
            if (dbVehicle.tankful <= 0.0F)
            {
                vehicle.FuelTankHealth = 5;
                return;
            }
            
            if (vehicle.Speed >= 1.0f && vehicle.Speed <= 20.0f && dbVehicle.tankful > 0.0f)
            {
                
                float fuelConsumption = 0.008F;
                
                // Fuel drops by rate × frame time, e.g. 0.008 × 0.016 s ≈ 0.000128 per frame;
                // below speed 1 nothing is used. The check comes before the subtraction, so the
                // level can end just below zero, which the empty-tank branch catches on the next
                // call.
                dbVehicle.tankful = dbVehicle.tankful - (fuelConsumption * Game.FrameTime);
                
            }
            else if (vehicle.Speed > 20.0f && vehicle.Speed <= 30.0f && dbVehicle.tankful > 0.0f)
            {
               
                float fuelConsumption = 0.05F;
                
                dbVehicle.tankful = dbVehicle.tankful - (fuelConsumption * Game.FrameTime);
                
                
            }
            else if (vehicle.Speed > 30.0f && vehicle.Speed <= 45.0f && dbVehicle.tankful > 0.0f)
            {
                
                float fuelConsumption = 0.07F;
                HungerFactory.lostLifePerSecond = 0.006F;
                
                dbVehicle.tankful = dbVehicle.tankful - (fuelConsumption * Game.FrameTime);
                
            }
            else if (vehicle.Speed >= 45.0f && dbVehicle.tankful > 0.0f)
            {
                
                float fuelConsumption = 0.1F;
                HungerFactory.lostLifePerSecond = 0.009F;
                dbVehicle.tankful = dbVehicle.tankful - (fuelConsumption * Game.FrameTime);


            }

            base.Main(playerPed, dbVehicle);
        }

    }
}
