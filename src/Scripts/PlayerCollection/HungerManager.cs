/*
 * Reads and writes the player's life value in the local SQLite file named by DatabaseManager,
 * opening and closing a connection on each call.
 */
using System.Data.SQLite;
using PoliceLifeS.Scripts.DatabaseContent;
using Rage;

namespace PoliceLifeS.Scripts.PlayerCollection
{
    static class HungerManager
    {
        /// <summary>
        /// Returns null when the player table has no rows; with several rows, the last row read
        /// wins. Column 0 is read as a string and parsed as a float.
        /// </summary>
        public static MyPlayer SelectPlayerLife()
        {
            MyPlayer myPlayer = null;

            // Main reads the player before Initialize() runs: the first start creates the database here.
            if (!System.IO.File.Exists(DatabaseManager.dataSource))
            {
                DatabaseManager.CreateDatabaseFile();
            }

                SQLiteConnection con = new SQLiteConnection();
                con.ConnectionString = "Data Source=" + DatabaseManager.dataSource;
                con.Open();

                SQLiteCommand cmd = new SQLiteCommand(con);
                cmd.CommandText = "SELECT * FROM player";

                SQLiteDataReader chReader = cmd.ExecuteReader();
                while (chReader.Read())
                {
                    myPlayer = new MyPlayer(float.Parse(chReader.GetString(0)));
                }

                chReader.Close();
                chReader.Dispose();
                cmd.Dispose();
                con.Close();
                con.Dispose();
            
            return myPlayer;
        }

        /// <summary>
        /// The UPDATE has no WHERE clause, so every row in player gets the value, stored as the
        /// float's "G" string (40 becomes "40"). Returns the object it was given.
        /// </summary>
        public static MyPlayer UpdatePlayerLife(MyPlayer myPlayer)
        {

            SQLiteConnection con = new SQLiteConnection();
            con.ConnectionString = "Data Source=" + DatabaseManager.dataSource;
            con.Open();

            SQLiteCommand cmd = new SQLiteCommand(con);

            cmd.CommandText = "UPDATE " + "player SET playerLife = @playerLife";
            cmd.Parameters.Add(new SQLiteParameter("playerLife", myPlayer.playerLife.ToString("G")));

            cmd.ExecuteNonQuery();

            cmd.Dispose();
            con.Close();
            con.Dispose();


            return myPlayer;
        }
    }
}
