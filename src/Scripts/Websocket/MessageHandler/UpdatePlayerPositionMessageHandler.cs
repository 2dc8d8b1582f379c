/*
 * Handles an UpdatePlayerPosition message by adding the named player to OtherPlayers or updating
 * them; other message types return false.
 */
using Rage;


namespace PoliceLifeS.Scripts.Websocket.MessageHandler
{
    class UpdatePlayerPositionMessageHandler : IMessageHandler
    {
        public bool HandleMessage(IMessage msg)
        {
            if (!(msg is Messages.UpdatePlayerPositionMessage)) return false;
            Game.LogTrivial("[INFO] PoliceLifeS UpdatePlayerPosition Message received");
            OtherPlayers.AddOrUpdatePlayer(msg.Data);

            return true;
        }
    }
}
