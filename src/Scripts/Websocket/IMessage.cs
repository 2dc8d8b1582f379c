/*
 * Describes a message as a fixed method name plus a replaceable dictionary of named values.
 */
using System.Collections.Generic;

namespace PoliceLifeS.Scripts.Websocket
{
    interface IMessage
    {
        string Method
        {
            get;
        }
        Dictionary<string, object> Data
        {
            get;
            set;
        }
    }
}
