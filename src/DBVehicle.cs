/*
 * Keeps a fuel level for each licence plate in the SQLite table DBVehicle. DBVehicle holds one row
 * in memory, and DBVehicleManager reads, inserts and updates that row. Each call opens its own
 * connection to DatabaseManager.dataSource and runs one parameterized statement. The tankful is
 * stored as text written with ToString("G") and read back with float.Parse, and columns are used
 * by position: plate first, tankful second. Insert and update yield the current game fiber after
 * the connection closes.
 */
using Rage;
using System.Data.SQLite;
using System.Text;

namespace PoliceLifeS
{
    /// <summary>
    /// In-memory copy of one row of the DBVehicle table, keyed by the plate string.
    /// </summary>
    class DBVehicle
    {
        public string vehiclePlate;
        public float tankful;

        public DBVehicle(string vehiclePlate, float tankful)
        {

            this.tankful = tankful;
            this.vehiclePlate = vehiclePlate;
        }
    }
    static class DBVehicleManager
    {
       /// <summary>
       /// Looks up the row for the plate of the ped's current vehicle, so the ped must be in a
       /// vehicle when this is called. Returns null when no row matches; if several rows match, the
       /// last one read is kept.
       /// </summary>
       public static DBVehicle SelectVehicle(Ped playerPed)
        {
            DBVehicle dbVehicle = null;

            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = "Data Source=" + Scripts.DatabaseContent.DatabaseManager.dataSource;
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = "SELECT * FROM DBVehicle WHERE vehiclePlate = @vehiclePlate";
                    cmd.Parameters.Add(new SQLiteParameter("vehiclePlate", playerPed.CurrentVehicle.LicensePlate));
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string vehicleplate = reader.GetString(0);
                            // Column 1 holds the tankful as text, so it is parsed back into a
                            // float; both columns are read by index, not by name.
                            float tankful = float.Parse(reader.GetString(1));

                            dbVehicle = new PoliceLifeS.DBVehicle(vehicleplate ,tankful);
                        }
                        reader.Close();
                        reader.Dispose();
                    }
                    cmd.Dispose();
                }
                conn.Close();
                conn.Dispose();
            }

            return dbVehicle;
        }
        public static void InsertVehicle(DBVehicle dbVehicle)
        {
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = "Data Source=" + Scripts.DatabaseContent.DatabaseManager.dataSource;
                conn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    // There is no column list, so the values go in table column order; this relies
                    // on the plate being the first column and the tankful the second.
                    cmd.CommandText = "INSERT INTO DBVehicle VALUES(@vehiclePlate, @tankful)";
                    cmd.Parameters.Add(new SQLiteParameter("vehiclePlate", dbVehicle.vehiclePlate));
                    // Written as text in the general format, which SelectVehicle parses back with
                    // float.Parse.
                    cmd.Parameters.Add(new SQLiteParameter("tankful", dbVehicle.tankful.ToString("G")));
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                conn.Close();
                conn.Dispose();
                GameFiber.Yield();
            }
        }

        /// <summary>
        /// Writes the tankful argument, not dbVehicle.tankful, and matches the row by
        /// dbVehicle.vehiclePlate; if no row has that plate, nothing changes.
        /// </summary>
        public static void UpdateVehicle(DBVehicle dbVehicle, float tankful)
        {
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = "Data Source=" + Scripts.DatabaseContent.DatabaseManager.dataSource;
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = "UPDATE DBVehicle SET tankful = @tankful WHERE vehiclePlate = @vehiclePlate";
                    cmd.Parameters.Add(new SQLiteParameter("vehiclePlate", dbVehicle.vehiclePlate));
                    cmd.Parameters.Add(new SQLiteParameter("tankful", tankful.ToString("G")));
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                conn.Close();
                conn.Dispose();
                GameFiber.Yield();
            }
        }
    }
}
