/*
 * Keeps a live-server connection going from a game fiber. Each pass builds a fresh socket,
 * connects, starts the receive loop on a pool thread and sends the login. It then stays in the
 * position sender until the socket stops being Open. Main.websocket is the shared state read by
 * the console commands. A lost connection is retried every ten seconds until ten consecutive
 * losses cancel the loop.
 */
using Rage;

using PoliceLifeS.Scripts.Websocket;
using System;
using System.Threading.Tasks;
using System.Net.WebSockets;

namespace PoliceLifeS.Scripts.GameFieber
{
    class GameFieber_Server
    {
        private const int MaxReconnectAttempts = 10;
        private static readonly TimeSpan _reconnectDelay = TimeSpan.FromSeconds(10);

        internal static void ListenAsync()
        {
            // This first instance only gives the loop condition a cancellation source to test;
            // each pass replaces Main.websocket, so the condition and the disconnect command see
            // the instance of the current pass.
            Main.websocket = new Websocket.Websocket("wss://ws.portal.example/", 1);
            int reconnectAttempts = 0;
            while (!Main.websocket.GetCancellationTokenSource().IsCancellationRequested)
            {
                try
                {
                    Game.LogTrivial("[INFO] Connetion to PoliceLifeS");
                    // A new instance is needed each pass because a ClientWebSocket cannot connect
                    // again once it has been used.
                    Main.websocket = new Websocket.Websocket("wss://ws.portal.example/", 1);
                    // The counter resets only on a successful connect, so it counts consecutive
                    // lost connections; .Result blocks this fiber until the attempt ends.
                    if (Main.websocket.ConnectAsync().Result)
                    {
                        reconnectAttempts = 0;
                    }

                    Game.LogTrivial("[INFO] PoliceLifeS ReceiveTextMessages");
                    // The receive loop is not awaited and ends by itself once the socket leaves
                    // the Open state.
                    Task.Run(() => { return Main.websocket.ReceiveTextMessageAsync(); });

                    Game.LogTrivial("[INFO] PoliceLifeS Send Login Message to Server");
                    LoginByUserAuthToken(Main.websocket).Wait();

                    // Blocks for the life of the connection and returns as soon as the socket is
                    // no longer Open.
                    SendMessagesToServer(Main.websocket);

                    // Only Aborted or Closed count as a loss and wait; any other non-Open state
                    // goes straight back to a new connect.
                    if (Main.websocket.GetWebSocketState() == WebSocketState.Aborted || Main.websocket.GetWebSocketState() == WebSocketState.Closed)
                    {
                        reconnectAttempts++;

                        Game.LogTrivial($"[INFO] PoliceLifeS Lost Connection to Server. Reconnect in {_reconnectDelay.TotalSeconds} Seconds ({reconnectAttempts} / {MaxReconnectAttempts} trys)...");

                        // With a limit of 10, the tenth consecutive loss cancels and leaves, so at
                        // most nine 10-second waits happen.
                        if (reconnectAttempts >= MaxReconnectAttempts)
                        {
                            Game.LogTrivial($"[INFO] PoliceLifeS Maximum Reconnect Attempts exceeded");
                            Main.websocket.GetCancellationTokenSource().Cancel();
                            break;
                        }

                        // Verzögerung zwischen den Wiederverbindungsversuchen
                        GameFiber.Sleep((int)_reconnectDelay.TotalMilliseconds);
                    }
                }
                catch (Exception e)
                {
                    Game.LogTrivial("[INFO] PoliceLifeS ListenAsync" + e.Message);
                }
            }
        }

        internal static void SendMessagesToServer(Websocket.Websocket websocket)
        {
            // Sends one update per tick while Open; updates are skipped until an Authorized
            // message has set AuthorizedLivePlayer.
            while (websocket.GetWebSocketState() == WebSocketState.Open)
            {
                Rage.Ped ownPed = Rage.Game.LocalPlayer.Character;
                if (ownPed != null && WebRequestContent.PlayerAuthenticate.AuthorizedLivePlayer != null)
                {
                    var updatePlayerPosition = new Websocket.Messages.UpdatePlayerPositionMessage();
                    updatePlayerPosition.Data = new System.Collections.Generic.Dictionary<string, object>
                        {
                            { "posX", ownPed.Position.X },
                            { "posY", ownPed.Position.Y },
                            { "posZ", ownPed.Position.Z },
                            { "pitch", ownPed.Rotation.Pitch },
                            { "roll", ownPed.Rotation.Roll },
                            { "yaw", ownPed.Rotation.Yaw },
                            { "isInAnyVehicle", ownPed.IsInAnyVehicle(false) }
                        };

                    websocket.SendTextMessageAsync(updatePlayerPosition).Wait();
                }

                // ServerTicks is clamped to 1..1000, so the divisor is never zero; 1 tick gives a
                // 1000 ms pause.
                GameFiber.Sleep(1000 / websocket.ServerTicks);
            }
        }

        public static async Task LoginByUserAuthToken(Websocket.Websocket websocket)
        {
            // Account
            IniReader onlineLiveServer = new IniReader("Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini", "Account", "onlineLiveServer", "true");
            WebRequestContent.PlayerAuthenticate.playOnlineLiveServer = onlineLiveServer.getIniOption();

            IniReader userAuthToken = new IniReader("Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini", "Account", "userAuthToken", "");
            string token = userAuthToken.getIniOption();

            // The comparison is exact, so a value such as True or 1 takes the offline branch.
            if (WebRequestContent.PlayerAuthenticate.playOnlineLiveServer == "true")
            {
                var loginByUserAuthToken = new Websocket.Messages.LoginMessage();
                loginByUserAuthToken.Data = new System.Collections.Generic.Dictionary<string, object> { { "Token", token } };

                // The send returns false without throwing when the socket is not Open, and then
                // nothing is logged here.
                if (await websocket.SendTextMessageAsync(loginByUserAuthToken))
                {
                    Game.LogTrivial("[INFO] PoliceLifeS Login Message sent");
                }
            } else
            {
                // Offline mode leaves playOnlineLiveServer null rather than the text read from the
                // file.
                WebRequestContent.PlayerAuthenticate.playOnlineLiveServer = null;
                NotificationManager.addNotification("[~b~Police~s~Life~r~S~s~]: ~r~You disabled the Online-Mode, your data will not be updated with our Server. ~w~Visit https://portal.example for more Infos");
                Game.DisplayHelp("In our online mode, you have more options (EXP System, Callout Statistics and more)");
            }
        }
    }
}
