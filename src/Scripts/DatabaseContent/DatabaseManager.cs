/*
 * Creates the SQLite database file, then over one open connection creates a vehicle table and a
 * player table and inserts a single player row.
 */
using System.Data.SQLite;

namespace PoliceLifeS.Scripts.DatabaseContent
{
    static class DatabaseManager
    {
        /// <summary>
        /// Relative path, so it resolves against the process's working directory.
        /// </summary>
        public static string dataSource = @"plugins/LSPDFR/PoliceLifeS/Database/PoliceLifeS.db";

        public static void CreateDatabaseFile()
        {
            SQLiteConnection.CreateFile(dataSource);

            using SQLiteConnection dbConnection = new SQLiteConnection();
            dbConnection.ConnectionString = @"Data Source=" + dataSource;
            dbConnection.Open();

            SQLiteCommand command = new SQLiteCommand(dbConnection);
            // The plate is the key, and tankful is stored as text rather than a number.
            command.CommandText = @"CREATE TABLE IF NOT EXISTS DBVehicle ( vehiclePlate VARCHAR(255) NOT NULL PRIMARY KEY, tankful VARCHAR(255) NOT NULL);";
            command.ExecuteNonQuery();

            command.CommandText = @"CREATE TABLE IF NOT EXISTS player ( playerLife VARCHAR(100) NOT NULL PRIMARY KEY);";
            command.ExecuteNonQuery();

            command.CommandText = @"INSERT INTO player VALUES(@playerLife)";
            // Seeds the single player row with the text value "40".
            command.Parameters.Add(new SQLiteParameter("playerLife", "40"));
            command.ExecuteNonQuery();

            command.Dispose();
        }
    }
}
