/*
 * Drives the plug-in's websocket client against the GameServer process, with a bare
 * ClientWebSocket acting as a second player. The test logs in by the token from the ini, exchanges
 * positions both ways and sees the second player disconnect. It then disconnects through the
 * console command and checks that a disabled online mode stops the login. The ini is changed on
 * disk for the test and written back at the end.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PoliceLifeS.Scripts.GameFieber;
using PoliceLifeS.Scripts.Websocket;
using PoliceLifeS.Scripts.WebRequestContent;
using Rage;
using Xunit;

namespace PoliceLifeS.Tests
{
    [Collection("game")]
    public class LiveServerTests
    {
        private readonly GameFixture game;

        public LiveServerTests(GameFixture game) { this.game = game; }

        /// <summary>
        /// Reads messages until one whose text holds "Method":"&lt;method&gt;" and drops the rest.
        /// This relies on the server's compact JSON, which has no space after the colon.
        /// </summary>
        private static async Task<string> Receive(ClientWebSocket socket, string method)
        {
            byte[] buffer = new byte[8192];
            while (true)
            {
                // Each read gets its own 10 s cancellation, so a wait across several unrelated
                // messages has no total limit.
                WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), new CancellationTokenSource(10000).Token);
                string json = Encoding.UTF8.GetString(buffer, 0, result.Count);
                if (json.Contains("\"Method\":\"" + method + "\"")) return json;
            }
        }

        [Fact]
        public void PlayersAreAuthorizedByTokenSeeEachOtherAndDisconnectForGood()
        {
            string ini = File.ReadAllText(GameFixture.IniFile);
            // The login reads userAuthToken from the ini, so it is appended before
            // LoginByUserAuthToken runs.
            File.WriteAllText(GameFixture.IniFile, GameFixture.Ini + "userAuthToken=token-jones\n");
            int mark = game.Mark;
            Main.websocket = new Websocket("ws://127.0.0.1:" + GameFixture.Port + "/", 10);
            Assert.True(Main.websocket.ConnectAsync().Result);
            // The receive loop runs on its own task; without it the Authorized reply would never
            // be handled.
            Task.Run(() => Main.websocket.ReceiveTextMessageAsync());
            GameFieber_Server.LoginByUserAuthToken(Main.websocket).Wait();
            game.Expect(mark, 10, "[Log] [INFO] PoliceLifeS Authorized Message received");
            Assert.Equal("Jones", GameFixture.Until(() => PlayerAuthenticate.AuthorizedLivePlayer).userName);
            // Started only after authorization. The positions it sends are what the second client
            // receives at the end of this part.
            GameFiber.StartNew(() => GameFieber_Server.SendMessagesToServer(Main.websocket));

            ClientWebSocket miller = new ClientWebSocket();
            miller.ConnectAsync(new Uri("ws://127.0.0.1:" + GameFixture.Port + "/"), CancellationToken.None).Wait();
            Send(miller, "{\"Method\":\"Login\",\"Data\":{\"Token\":\"token-miller\"}}");
            // Waiting for Authorized matters, because the server relays positions only from
            // sockets it has already authorized.
            Receive(miller, "Authorized").Wait();
            Send(miller, "{\"Method\":\"UpdatePlayerPosition\",\"Data\":{\"posX\":1.5,\"posY\":2,\"posZ\":3}}");
            game.Expect(mark, 10, "[Log] [INFO] PoliceLifeS UpdatePlayerPosition Message received");
            // The sent posX of 1.5 must reach PosX of the dictionary entry stored under the second
            // player's name. Until waits for the entry to appear.
            Assert.Equal(1.5f, GameFixture.Until(() => OtherPlayers.OtherPlayersDictionary.ContainsKey("Miller") ? OtherPlayers.OtherPlayersDictionary["Miller"] : null).PosX);
            // The server stamps the sender's account name on relayed positions, so this name shows
            // that the plug-in itself sent a position.
            Assert.Contains("\"userName\":\"Jones\"", Receive(miller, "UpdatePlayerPosition").Result);

            // Closing makes the server send Disconnect with this player's name to the remaining
            // sockets.
            miller.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait();
            game.Expect(mark, 10, "[Log] [INFO] PoliceLifeS Disconnected Message received");
            // The entry stays in the dictionary, flagged as disconnected, instead of being
            // removed.
            Assert.True(OtherPlayers.OtherPlayersDictionary["Miller"].Disconnected);

            // An unknown word in the host's input is matched to a [ConsoleCommand] method by name.
            game.Send("DisconnectFromPoliceLifeS");
            game.Expect(mark, 10, "[Log] [INFO] Disconnect from PoliceLifeS");
            Assert.True(Main.websocket.GetCancellationTokenSource().IsCancellationRequested);

            // The ini is rewritten before the second login call, which then shows a notification
            // instead of logging in.
            File.WriteAllText(GameFixture.IniFile, GameFixture.Ini + "onlineLiveServer=false\n");
            GameFieber_Server.LoginByUserAuthToken(Main.websocket).Wait();
            game.Expect(mark, 5, "[Notification]", "You disabled the Online-Mode");
            File.WriteAllText(GameFixture.IniFile, ini);
        }

        /// <summary>
        /// Sends one complete text frame and blocks until it is sent.
        /// </summary>
        private static void Send(ClientWebSocket socket, string json)
        {
            socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(json)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
        }
    }
}
