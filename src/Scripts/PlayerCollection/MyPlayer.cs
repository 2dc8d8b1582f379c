/*
 * Holds the player's life, rank, experience and money; only life comes from the constructor, and
 * money keeps its default of 0.
 */
namespace PoliceLifeS.Scripts.PlayerCollection
{
    class MyPlayer
    {
        public float playerLife;
        public int playerRang;
        public int playerExp;
        public int playerMoney;

        public MyPlayer(float playerLife)
        {
            this.playerLife = playerLife;
            playerExp = 0;
            playerRang = 0;
        }
    }
}
