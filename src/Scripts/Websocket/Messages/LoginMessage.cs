/*
 * Outgoing login message, serialized as Method Login with the auth token in Data.
 */
using System.Collections.Generic;

namespace PoliceLifeS.Scripts.Websocket.Messages
{
    class LoginMessage : IMessage
    {
        public string Method
        {
            get { return "Login"; }
        }
        public Dictionary<string, object> Data
        {
            get;
            set;
        }
    }
}
