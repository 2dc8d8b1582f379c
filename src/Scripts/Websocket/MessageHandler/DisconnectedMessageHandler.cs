/*
 * Handles a Disconnect message by marking the named remote player as disconnected in OtherPlayers;
 * other types return false.
 */
using Rage;

namespace PoliceLifeS.Scripts.Websocket.MessageHandler
{
    class DisconnectedMessageHandler : IMessageHandler
    {
        public bool HandleMessage(IMessage msg)
        {
            if (!(msg is Messages.DisconnectMessage)) return false;
            Game.LogTrivial("[INFO] PoliceLifeS Disconnected Message received");
            OtherPlayers.RemovePlayer(msg.Data);

            return true;
        }
    }
}
