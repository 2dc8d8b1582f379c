/*
 * Incoming message resolved from Method Disconnect; its Data names the player to mark
 * disconnected.
 */
using System.Collections.Generic;

namespace PoliceLifeS.Scripts.Websocket.Messages
{
    class DisconnectMessage : IMessage
    {
        public string Method
        {
            get { return "Disconnect"; }
        }
        public Dictionary<string, object> Data
        {
            get;
            set;
        }
    }
}
