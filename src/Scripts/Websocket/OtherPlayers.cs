/*
 * Keeps a static table of remote players keyed by user name, fed by the receive loop. A position
 * message adds a player or updates their coordinates and colour. A disconnect message only sets a
 * flag, so the entry stays in the table. Both methods log failures and return true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Rage;

namespace PoliceLifeS.Scripts.Websocket
{
    class OtherPlayers
    {
        public static readonly Dictionary<string, PlayerPosition> OtherPlayersDictionary = new Dictionary<string, PlayerPosition>();

        public static bool AddOrUpdatePlayer(Dictionary<string, object> data)
        {
            try
            {
                if (data.ContainsKey("userName"))
                {
                    // The name must be a string; any other type throws and is logged.
                    string userName = (string)data["userName"];

                    if (OtherPlayersDictionary.ContainsKey(userName))
                    {
                        PlayerPosition playerToUpdate = OtherPlayersDictionary[userName];
                        // Fields are set one at a time, so a failure here, such as a missing color
                        // key, leaves the earlier fields updated.
                        playerToUpdate.PosX = Convert.ToSingle(data["posX"]);
                        playerToUpdate.PosY = Convert.ToSingle(data["posY"]);
                        playerToUpdate.PosZ = Convert.ToSingle(data["posZ"]);
                        playerToUpdate.Color = System.Drawing.ColorTranslator.FromHtml(data["color"].ToString());
                        OtherPlayersDictionary[playerToUpdate.UserName] = playerToUpdate;
                    }
                    else
                    {
                        var newPlayer = new PlayerPosition(data);
                        OtherPlayersDictionary.Add(newPlayer.UserName, newPlayer);
                    }
                }
                else Game.LogTrivial("[ERROR] Username not found");
            }
            catch (Exception ex)
            {
                Game.LogTrivial("[ERROR] " + ex.Message);
            }
            return true;
        }

        public static bool RemovePlayer(Dictionary<string, object> data)
        {
            try
            {
                if (data.ContainsKey("userName"))
                {
                    string userName = (string)data["userName"];

                    if (OtherPlayersDictionary.ContainsKey(userName))
                    {
                        // Unknown names are ignored; the entry and its Blip stay in place.
                        OtherPlayersDictionary[userName].Disconnected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Game.LogTrivial("[ERROR] " + ex.Message);
            }
            return true;
        }
    }

    class PlayerPosition
    {
        /// <summary>
        /// Needs userName, posX, posY, posZ and color; a missing key throws KeyNotFoundException,
        /// which AddOrUpdatePlayer logs. Convert.ToSingle takes boxed int, double or decimal, so
        /// JSON 12 becomes 12f.
        /// </summary>
        public PlayerPosition(Dictionary<string, object> data)
        {
            this.UserName = (string)data["userName"];
            this.PosX = Convert.ToSingle(data["posX"]);
            this.PosY = Convert.ToSingle(data["posY"]);
            this.PosZ = Convert.ToSingle(data["posZ"]);
            this.Color = System.Drawing.ColorTranslator.FromHtml(data["color"].ToString());
        }

        public string UserName
        {
            get;
            set;
        }
        public float PosX
        {
            get;
            set;
        }
        public float PosY
        {
            get;
            set;
        }
        public float PosZ
        {
            get;
            set;
        }
        public Color Color
        {
            get;
            set;
        }
        /// <summary>
        /// Not assigned by either method in this file.
        /// </summary>
        public Blip Blip
        {
            get;
            set;
        }
        public bool Disconnected
        {
            get;
            set;
        }
    }
}
