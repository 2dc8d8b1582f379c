// Stand-in for the game's servers, on 127.0.0.1: the web endpoint https://gameserver.example/endpoint (TLS only, with
// --cert PEM --key PEM, made by cert.sh) and the update file http://updates.example/update.xml, both reached as an
// HTTP proxy (http_proxy=http://127.0.0.1:PORT; a CONNECT tunnel goes on to TLS), and the live server
// wss://ws.portal.example/ (websocket on the same port, and with TLS on --wss PORT).
// Accounts come from accounts.txt beside it; their state is kept in memory; it prints what it receives.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;

string Arg(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();
string Beside(string file) => Path.Combine(AppContext.BaseDirectory, file);
void Log(string line) { lock (args) Console.WriteLine(line); }

var accounts = File.ReadAllLines(Beside("accounts.txt")).Where(l => l.Length > 0 && l[0] != '#')
    .Select(l => l.Split(' ')).Select(w => new Account { Name = w[0], Password = w[1], Token = w[2], Exp = int.Parse(w[3]), Money = int.Parse(w[4]) })
    .ToDictionary(a => a.Name);
var live = new ConcurrentDictionary<WebSocket, Account>();
var sending = new SemaphoreSlim(1);
var certificate = Arg("--cert") == null ? null : X509Certificate2.CreateFromPemFile(Arg("--cert"), Arg("--key"));

var builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(k =>
{
    k.Listen(IPAddress.Loopback, 0); // both reached through the proxy port below
    if (certificate != null)
        k.Listen(IPAddress.Loopback, int.Parse(Arg("--wss") ?? "0"), o => o.UseHttps(certificate));
});
var app = builder.Build();
app.UseWebSockets();
app.Run(async context =>
{
    if (context.WebSockets.IsWebSocketRequest)
        await Live(await context.WebSockets.AcceptWebSocketAsync());
    else if (context.Request.Path.Value.EndsWith("/update.xml"))
        await context.Response.WriteAsync(File.ReadAllText(Beside("update.xml")));
    else if (context.Request.HasFormContentType && context.Request.IsHttps)
        await context.Response.WriteAsync(Answer((await context.Request.ReadFormAsync()).ToDictionary(f => f.Key, f => f.Value.ToString())));
    else
        context.Response.StatusCode = 404;
});
await app.StartAsync();
int plain = new Uri(app.Urls.First(u => u.StartsWith("http:"))).Port;
int tls = certificate == null ? 0 : new Uri(app.Urls.First(u => u.StartsWith("https:"))).Port;
var proxy = new TcpListener(IPAddress.Loopback, int.Parse(Arg("--http") ?? "8080"));
proxy.Start();
_ = Task.Run(async () => { while (true) _ = Forward(await proxy.AcceptTcpClientAsync()); });
Log("GameServer ready");
await app.WaitForShutdownAsync();

// Each connection to the proxy port goes on to the app: a request as it is, a CONNECT tunnel to the TLS port.
async Task Forward(TcpClient client)
{
    using var _ = client;
    using var server = new TcpClient();
    Stream from = client.GetStream();
    var head = new List<byte>();
    while (!head.TakeLast(4).SequenceEqual("\r\n\r\n"u8.ToArray()))
    {
        int b = from.ReadByte();
        if (b < 0) return;
        head.Add((byte)b);
    }
    bool tunnel = Encoding.ASCII.GetString(head.ToArray()).StartsWith("CONNECT ");
    await server.ConnectAsync(IPAddress.Loopback, tunnel ? tls : plain);
    Stream to = server.GetStream();
    await (tunnel ? from.WriteAsync("HTTP/1.1 200 Connection established\r\n\r\n"u8.ToArray()) : to.WriteAsync(head.ToArray()));
    await Task.WhenAny(from.CopyToAsync(to), to.CopyToAsync(from));
}

string Answer(Dictionary<string, string> form)
{
    Log("received " + string.Join(" ", form.Select(f => f.Key + "=" + f.Value)));
    if (form.TryGetValue("gameLoginUsername", out string name))
    {
        bool ok = accounts.TryGetValue(name, out Account who) && who.Password == form["gameLoginPassword"];
        if (ok) Ticker(who, form["tickerMsg"]);
        return ok ? "true" : "false";
    }
    if (form.ContainsKey("motd")) return File.ReadAllText(Beside("motd.txt")).Trim();
    if (form.TryGetValue("updateTime", out name) && accounts.TryGetValue(name, out Account player))
    {
        player.PlayMinutes += 2;
        Log($"{player.Name} played {player.PlayMinutes} minutes");
        return "true";
    }
    if (!accounts.TryGetValue(form.GetValueOrDefault("ousername", ""), out player)) return "{}";
    if (form.TryGetValue("liveTicker_msg", out string ticker)) Ticker(player, ticker);
    else if (form.TryGetValue("arrestedPeds", out string arrests)) Log($"{player.Name} arrests: {player.Arrests += int.Parse(arrests)}");
    else if (form.TryGetValue("updateMoney", out string money)) Log($"{player.Name} money: {player.Money = int.Parse(money)}");
    else switch (form.GetValueOrDefault("Methode"))
    {
        case "GetPlayerData":
            return JsonSerializer.Serialize(new { getPlayerData = true, userExp = player.Exp, userLevel = player.Level, userMoney = player.Money });
        case "UpdateEXP":
            player.Exp += int.Parse(form["Exp"]);
            Log($"{player.Name} exp: {player.Exp} ({form["Reason"]})");
            return JsonSerializer.Serialize(new { updateEXP = true, Exp = int.Parse(form["Exp"]), Reason = form["Reason"] });
        case "CalloutLog":
            player.Callouts.Add(form["CallName"] + " " + form["CallDuration"] + " ms");
            Log($"{player.Name} callouts: {string.Join(", ", player.Callouts)}");
            return JsonSerializer.Serialize(new { calloutLog = true });
        default:
            return "{}";
    }
    return "true";
}

void Ticker(Account who, string base64)
{
    string line = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
    who.Ticker.Add(line);
    Log($"ticker {who.Name}: {line}");
}

async Task Live(WebSocket socket)
{
    byte[] buffer = new byte[16384];
    try
    {
        while (socket.State == WebSocketState.Open)
        {
            var received = await socket.ReceiveAsync(buffer, CancellationToken.None);
            if (received.MessageType == WebSocketMessageType.Close)
            {
                await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                break;
            }
            string json = Encoding.UTF8.GetString(buffer, 0, received.Count);
            Log("live received " + json);
            var message = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(json);
            var data = message["Data"].Deserialize<Dictionary<string, object>>();
            string method = message["Method"].GetString();
            if (method == "Login")
            {
                Account who = accounts.Values.FirstOrDefault(a => a.Token == data["Token"]?.ToString());
                if (who == null) continue;
                live[socket] = who;
                await Send(socket, "Authorized", new() { ["userName"] = who.Name, ["userNameUrl"] = Uri.EscapeDataString(who.Name.ToLowerInvariant()), ["color"] = who.Color, ["level"] = who.Level.ToString() });
            }
            else if (method == "UpdatePlayerPosition" && live.TryGetValue(socket, out Account from))
            {
                data["userName"] = from.Name;
                data["color"] = from.Color;
                await Others(socket, "UpdatePlayerPosition", data);
            }
        }
    }
    catch (WebSocketException) { }
    if (live.TryRemove(socket, out Account gone))
    {
        Log($"live {gone.Name} gone");
        await Others(socket, "Disconnect", new() { ["userName"] = gone.Name });
    }
}

async Task Others(WebSocket from, string method, Dictionary<string, object> data)
{
    foreach (WebSocket other in live.Keys.Where(s => s != from)) await Send(other, method, data);
}

async Task Send(WebSocket socket, string method, Dictionary<string, object> data)
{
    byte[] json = JsonSerializer.SerializeToUtf8Bytes(new { Method = method, Data = data });
    await sending.WaitAsync();
    try { await socket.SendAsync(json, WebSocketMessageType.Text, true, CancellationToken.None); }
    catch (WebSocketException) { }
    finally { sending.Release(); }
}

class Account
{
    public string Name, Password, Token;
    public int Exp, Money, Arrests, PlayMinutes;
    public readonly List<string> Callouts = new(), Ticker = new();
    public int Level => 1 + Exp / 100;
    public string Color => "#" + (Name.Aggregate(0x345678, (h, c) => h * 31 + c) & 0xFFFFFF).ToString("X6");
}
