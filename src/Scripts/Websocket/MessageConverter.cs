/*
 * Lets JavaScriptSerializer read and write IMessage objects as JSON with a Method name and a Data
 * object.
 */
using Rage;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web.Script.Serialization;

namespace PoliceLifeS.Scripts.Websocket
{
    class MessageConverter : JavaScriptConverter
    {
        public override IEnumerable<Type> SupportedTypes => new Type[] { typeof(IMessage) };

        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            // Both keys are required, or the result is null, which the receive loop logs. The
            // class is looked up by name in the Messages namespace, so Method Authorized resolves
            // to Messages.AuthorizedMessage; an unknown method also yields null.
            if (dictionary.ContainsKey("Method") && dictionary.ContainsKey("Data"))
            {
                Type msgType = Type.GetType(typeof(Messages.AuthorizedMessage).Namespace + "." + (string)dictionary["Method"] + "Message");
                IMessage message = (msgType == null) ? null : Activator.CreateInstance(msgType) as IMessage;
                if (message != null)
                {
                    // Data becomes null if the JSON value is not an object.
                    message.Data = dictionary["Data"] as Dictionary<string, object>;
                }
                return message;
            }
            return null;
        }

        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            Game.LogTrivial("Test");
            var messageMembers = new Dictionary<string, object>();
            // Every public property is written, so both Method and Data appear in the output.
            foreach (PropertyInfo item in obj.GetType().GetProperties())
            {
                messageMembers.Add(item.Name, item.GetValue(obj, null));
            }
            return messageMembers;
        }
    }
}
