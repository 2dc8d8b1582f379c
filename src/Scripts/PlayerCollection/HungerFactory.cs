/*
 * Drains player life over time at a shared rate that FuelConsumption adjusts.
 */
using Rage;

namespace PoliceLifeS.Scripts.PlayerCollection
{
    static class HungerFactory
    {
        public static float lostLifePerSecond = 0.005F;
        /// <summary>
        /// Subtracts lostLifePerSecond × frame time only while the character is alive and life is
        /// above 0, then returns the same object; life can end just below 0.
        /// </summary>
        public static MyPlayer ConsumptionsHitPoints(MyPlayer myPlayer)
        {
            if (Game.LocalPlayer.Character.IsAlive)
            {
                if (myPlayer.playerLife > 0.0f)
                {
                    myPlayer.playerLife = myPlayer.playerLife - (lostLifePerSecond * Game.FrameTime);
                }
                
            }

            return myPlayer;
        }
    }
}
