/*
 * Base for per-vehicle behaviour: PlayerIsDriving runs the overridable Main only while the ped is
 * in a vehicle and reports whether it did; the base Main does nothing.
 */
using Rage;

namespace PoliceLifeS.Scripts.PlayerCollection
{
    abstract class PlayerDriving
    {

        public bool PlayerIsDriving(Ped playerPed, DBVehicle dbVehicle)
        {
            if (playerPed.IsInAnyVehicle(false))
            {

                Main(playerPed,dbVehicle);

                return true;
            }
            else
            {
                return false;
            }

        }

        protected virtual void Main(Rage.Ped playerPed, DBVehicle dbVehicle)
        {
        }


    }
}
