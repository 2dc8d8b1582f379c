/*
 * Incoming message; MessageConverter finds this class from Method Authorized plus the Message
 * suffix.
 */
using System.Collections.Generic;

namespace PoliceLifeS.Scripts.Websocket.Messages
{
    class AuthorizedMessage : IMessage
    {
        public string Method
        {
            get { return "Authorized"; }
        }
        public Dictionary<string, object> Data
        {
            get;
            set;
        }
    }
}
