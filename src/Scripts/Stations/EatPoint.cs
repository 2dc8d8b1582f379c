/*
 * Marks a food vendor spot. The constructor spawns a vendor ped at the given position and heading,
 * and IsInRange reports whether a position lies within the radius, boundary included.
 */
using Rage;

namespace PoliceLifeS.Scripts.Stations
{
    class EatPoint
    {

        public Vector3 position;
        public float heading;
        public float radius;
        public Ped vendor;

        public EatPoint(Vector3 position, float radius, float heading)
        {
            this.position = position;
            this.radius = radius;
            this.heading = heading;
            vendor = new Ped("U_M_Y_BurgerDrug_01", this.position, heading);
            vendor.BlockPermanentEvents = true; 
        }

        public bool IsInRange(Vector3 fromPosition)
        {
            return Vector3.Distance(position, fromPosition) <= radius;
        }
    }
}
