/*
 * Wraps one ClientWebSocket connection. It serializes outgoing messages to JSON through
 * JavaScriptSerializer and MessageConverter, and deserializes incoming text messages and hands
 * each to three handlers. ServerTicks sets the pause in the receive loop and in the position
 * sender. A ClientWebSocket connects only once, so each reconnect needs a new instance. The
 * cancellation source is tested by ListenAsync and passed only to ConnectAsync.
 */
using Rage;

using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace PoliceLifeS.Scripts.Websocket
{
    class Websocket
    {
        private ClientWebSocket ws;
        private List<IMessageHandler> handlers;
        private JavaScriptSerializer serializer;
        private readonly string url;

        protected int _serverTicks;
        public int ServerTicks
        {
            get { return _serverTicks; }
            private set
            {
                // Clamped to 1..1000 so 1000/ServerTicks never divides by zero; 0 becomes 1 (1000
                // ms) and 5000 becomes 1000 (1 ms).
                _serverTicks = Math.Min(1000, Math.Max(value, 1));
            }
        }

        private CancellationTokenSource cts = new CancellationTokenSource();

        public Websocket(string serverUrl, int serverTicks)
        {
            this.ws = new ClientWebSocket();
            this.url = serverUrl;
            this.ServerTicks = serverTicks;

            this.handlers = new List<IMessageHandler>{ 
                new MessageHandler.UpdatePlayerPositionMessageHandler(),
                new MessageHandler.AuthorizedMessageHandler(),
                new MessageHandler.DisconnectedMessageHandler()
            };
            this.serializer = new JavaScriptSerializer();
            // Registering the converter routes Deserialize<IMessage> and the serializing of
            // message objects through MessageConverter.
            this.serializer.RegisterConverters(new MessageConverter[] { new MessageConverter() });
        }
        internal void Dispose() { }

        public async Task<bool> ConnectAsync()
        {
            try
            {
                // Failures are logged and turned into false, so callers never see the exception.
                await ws.ConnectAsync(new Uri(url), cts.Token);
                return true;
            }
            catch (Exception e)
            {
                Game.LogTrivial("[INFO] PoliceLifeS ConnectAsync " + e.Message);
                return false;
            }
        }

        public async Task DisconnectAsync(string msg = "Disconnect by User")
        {
            try
            {
                // The using disposes the socket even when closing throws, so this instance cannot
                // be used again.
                using (this.ws)
                {
                    await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, msg, CancellationToken.None);
                    Game.LogTrivial("[INFO] Disconnect from PoliceLifeS");
                }
            }
            catch (Exception e) {
                Game.LogTrivial("[ERROR] Disconnect from PoliceLifeS failed " + e.Message);
            }
        }

        public async Task<bool> SendTextMessageAsync(IMessage message)
        {
            try
            {
                // Returns false without sending unless the socket is Open.
                if (ws.State == WebSocketState.Open)
                {
                    var json = this.serializer.Serialize(message);
                    var bytes = Encoding.UTF8.GetBytes(json);
                    ArraySegment<byte> arraySegment = new ArraySegment<byte>(bytes, 0, bytes.Length);

                    // The whole JSON goes out as one text frame marked as the end of the message.
                    await ws.SendAsync(arraySegment, WebSocketMessageType.Text, true, CancellationToken.None);
                    return true;
                }
                else Game.LogTrivial("[ERROR] PoliceLifeS SendTextMessageAsync, WebSocketState: " + ws.State.ToString());
            }
            catch (Exception e)
            {
                Game.LogTrivial("[ERROR] PoliceLifeS SendTextMessageAsync failed " + e.Message);
            }
            return false;
        }

        public async Task ReceiveTextMessageAsync()
        {
            while (ws.State == WebSocketState.Open)
            {
                // One pass of the outer loop reads one message, chunk by chunk, into this stream.
                using (MemoryStream ms = new MemoryStream())
                {
                    WebSocketReceiveResult result;
                    do
                    {
                        // Each read takes up to 1024 bytes; a 3000-byte message needs three reads,
                        // and only the last has EndOfMessage set.
                        var messageBuffer = WebSocket.CreateClientBuffer(1024, 16);
                        result = await ws.ReceiveAsync(messageBuffer, CancellationToken.None);
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            // A close frame closes and disposes the socket; the message type is
                            // then Close, so nothing is parsed, and the outer loop ends once the
                            // state is no longer Open.
                            await DisconnectAsync("Disconnect by Server");
                            break;
                        }
                        if (result.Count == 0)
                        {
                            break;
                        }
                        await ms.WriteAsync(messageBuffer.Array, messageBuffer.Offset, result.Count);
                    }
                    while (!result.EndOfMessage);

                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        var json = Encoding.UTF8.GetString(ms.ToArray());
                        try
                        {
                            IMessage message = this.serializer.Deserialize<IMessage>(json);
                            if (message != null)
                            {
                                // Every handler gets every message, and each one checks the type
                                // and ignores the rest.
                                foreach (IMessageHandler handler in handlers)
                                {
                                    handler.HandleMessage(message);
                                }
                            }
                            else Game.LogTrivial("[ERROR] PoliceLifeS ReceiveTextMessageAsync Unable to Deserialize");
                        }
                        catch (Exception e)
                        {
                            // The raw JSON is logged first to show what failed to parse.
                            Game.LogTrivial(json);
                            Game.LogTrivial("[ERROR] PoliceLifeS ReceiveTextMessageAsync " + e.Message);
                        }
                    }
                    ms.SetLength(0);
                }
                // Paces reads by the tick rate; this runs on the pool thread started by
                // ListenAsync.
                await Task.Delay(1000 / Main.websocket.ServerTicks);
            }
        }
        public WebSocketState GetWebSocketState()
        {
            return ws.State;
        }
        public CancellationTokenSource GetCancellationTokenSource()
        {
            return cts;
        }
    }
}
