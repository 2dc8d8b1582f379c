/*
 * Position update, sent by SendMessagesToServer and, when received, resolved by MessageConverter
 * from its Method name.
 */
using System.Collections.Generic;

namespace PoliceLifeS.Scripts.Websocket.Messages
{
    class UpdatePlayerPositionMessage : IMessage
    {
        public string Method
        {
            get { return "UpdatePlayerPosition"; }
        }
        public Dictionary<string, object> Data
        {
            get;
            set;
        }
    }
}
