/*
 * Builds a DBVehicle for the given plate with a random tank level.
 */
using System;
using Rage;

namespace PoliceLifeS.Scripts.DatabaseContent
{
    static class  DBVehicleFactory
    {
        public static DBVehicle GetRandomVehicle(string currentVehiclePlate)
        {
            Random random = new Random();
            float tank = (float)random.NextDouble() * 50f;
            // Shifts the [0, 50) draw to [45, 95); a draw of 0.2 gives 10, then 55.
            tank = tank + 45f;
            return new DBVehicle(currentVehiclePlate, tank);
        }
    }
}
