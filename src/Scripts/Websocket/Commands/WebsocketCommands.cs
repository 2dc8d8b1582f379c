/*
 * Adds two console commands. One starts the connect-and-reconnect loop on a new game fiber when
 * the current socket is not Open; the other ends an Open connection.
 */
using Rage;
using Rage.Attributes;

using PoliceLifeS.Scripts.GameFieber;

using System.Net.WebSockets;

namespace PoliceLifeS.Scripts.Websocket.Commands
{
    class WebsocketCommands
    {
        [ConsoleCommand(Name = "ConnectToPoliceLifeS")]
        public static void Command_ListenToServer()
        {
            if (Main.websocket.GetWebSocketState() != WebSocketState.Open)
            {
                GameFiber.StartNew(GameFieber_Server.ListenAsync);
            }
        }

        [ConsoleCommand(Name = "DisconnectFromPoliceLifeS")]
        public static void Command_DisconnectFromPoliceLifeS()
        {
            if (Main.websocket.GetWebSocketState() == WebSocketState.Open)
            {
                Main.websocket.GetCancellationTokenSource().Cancel(); // ListenAsync stops reconnecting
                // Blocks until the close ends; the socket is disposed afterwards whether or not
                // closing failed.
                Main.websocket.DisconnectAsync().Wait();
            }
        }
    }
}
