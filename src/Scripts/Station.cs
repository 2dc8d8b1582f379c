/*
 * Base class for map stations. The constructor places a hidden blip at the station's position, and
 * TryUse runs the subclass's OnUse only for a living ped, returning whether it ran.
 */
using PoliceLifeS.Scripts.PlayerCollection;
using Rage;

namespace PoliceLifeS.Scripts
{
    abstract class Station
    {
        public Vector3 position;
        public Blip iconBlip;

        protected Station(Vector3 position, BlipSprite iconSprite)
        {
            this.position = position;

            iconBlip = new Blip(position);
            // Hidden when created; Main's loops set the alpha by distance.
            iconBlip.Alpha = 0;
            iconBlip.Scale = 0.8f;
            iconBlip.Sprite = iconSprite;

        }

        public bool TryUse(Ped playerped, DBVehicle dbVehicle, MyPlayer myPlayer)
        {

            if (playerped.IsAlive)
            {
                OnUse(playerped, dbVehicle, myPlayer);
                return true;
            }
            else {
                return false;
            }
        }

        protected virtual void OnUse(Ped playerped, DBVehicle dbVehicle, MyPlayer myPlayer)
        {
        }
    }
}
