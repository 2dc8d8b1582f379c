/*
 * A pump position with a radius. IsInRange is true when a position lies within the radius,
 * distance equal to the radius included.
 */
using Rage;

namespace PoliceLifeS.Scripts.Stations
{
    class RefuelPoint
    {
        public Vector3 position;
        public float radius;

        public RefuelPoint(Vector3 position, float radius)
        {
            this.position = position;
            this.radius = radius;
        }

        public bool IsInRange(Vector3 fromPosition)
        {
            return Vector3.Distance(position, fromPosition) <= radius;
        }
    }
}
