/*
 * Handles an Authorized message by replacing PlayerAuthenticate.AuthorizedLivePlayer with a
 * profile built from its data, which lets position sending start; other message types return
 * false.
 */
using Rage;

namespace PoliceLifeS.Scripts.Websocket.MessageHandler
{
    class AuthorizedMessageHandler : IMessageHandler
    {
        public bool HandleMessage(IMessage msg)
        {
            if (!(msg is Messages.AuthorizedMessage)) return false;
            Game.LogTrivial("[INFO] PoliceLifeS Authorized Message received");

            WebRequestContent.PlayerAuthenticate.AuthorizedLivePlayer = new WebRequestContent.AuthorizedLivePlayer(msg.Data);

            return true;
        }
    }
}
