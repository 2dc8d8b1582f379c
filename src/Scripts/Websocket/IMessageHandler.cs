/*
 * Declares one call that takes a message and answers with a bool.
 */
namespace PoliceLifeS.Scripts.Websocket
{
    interface IMessageHandler
    {
        bool HandleMessage(IMessage msg);
    }
}
