/*
 * Builds a fresh game folder in the temp directory, starts the GameServer process on a free port,
 * then loads the PoliceLifeS assembly into the in-process host. Tests then drive the game with
 * console lines and read what it prints. The constructor runs StartServer first, so the server is
 * up and http_proxy is set before the plug-in starts. Server and Host.Output only grow. ServerMark
 * and Mark take their current length, so ExpectServer and Expect search only the lines printed
 * after that point. Until is the shared polling wait for any value a test needs to see change.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Rage;
using Xunit;

namespace PoliceLifeS.Tests
{
    // One plug-in a process, as in the game: a fresh game folder, then the host loads PoliceLifeS and ticks frames.
    public class GameFixture : IDisposable
    {
        /// <summary>
        /// Relative path, so it resolves inside the game folder only after the constructor has
        /// changed the current directory.
        /// </summary>
        public const string IniFile = "Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini";
        /// <summary>
        /// Every line the GameServer process writes to standard output, appended by the output
        /// handler and read under the same lock.
        /// </summary>
        public static readonly List<string> Server = new List<string>();
        /// <summary>
        /// Base contents of the plug-in's ini; tests append extra keys to it and write it back to
        /// IniFile.
        /// </summary>
        public const string Ini = "[SpeedoGaugeFuel]\npositionX=100\n[Settings]\nonline=true\n[Account]\nofficerName=Jones\npersonalPassword=secret2\n";

        public GameFixture()
        {
            StartServer();
            // A new GUID per fixture gives each run its own folder, so files saved by an earlier
            // run are never read.
            string game = Path.Combine(Path.GetTempPath(), "PoliceLifeS-" + Guid.NewGuid().ToString("N"));
            string from = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(game, "Plugins/LSPDFR/PoliceLifeS/Database"));
            File.Copy(Path.Combine(from, "RAGEPluginHook.exe"), Path.Combine(game, "RAGEPluginHook.exe"));
            foreach (string png in Directory.GetFiles(Path.Combine(from, "Plugins"), "*.png", SearchOption.AllDirectories))
            {
                // Strips the base directory to keep each PNG's relative place. For example, base
                // "/t/bin/" and "/t/bin/Plugins/a/x.png" give "Plugins/a/x.png"; TrimStart drops a
                // slash left over when the base has no trailing one.
                string to = Path.Combine(game, png.Substring(from.Length).TrimStart('/'));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(png, to);
            }
            // Adds a lowercase "plugins" link to the same folder, so paths spelled either way
            // resolve on a case-sensitive file system.
            Process.Start("ln", "-s Plugins " + Path.Combine(game, "plugins")).WaitForExit();
            File.WriteAllText(Path.Combine(game, IniFile), Ini);
            // The current directory is process-wide. From here on, IniFile and the host's
            // "Plugins/LSPDFR" lookups point into this game folder.
            Directory.SetCurrentDirectory(game);
            Host.Start(typeof(Main).Assembly);
            // Eleven stations is taken as the sign that the plug-in has finished starting; it gets
            // 25 s instead of the default 10.
            Until(() => Scripts.CreateStations.stations.Count == 11, 25);
        }

        // The game server stand-in on a free port, reached as the HTTP proxy, with its certificate trusted, as play.sh runs it.
        private static void StartServer()
        {
            // Port 0 makes the system pick a free port; the listener is stopped at once so the
            // server can bind that number as --http.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "stubs/GameServer"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            // Takes the first GameServer.dll found anywhere under its bin folder, whatever build
            // configuration made it.
            string dll = Directory.GetFiles(Path.Combine(root, "stubs/GameServer/bin"), "GameServer.dll", SearchOption.AllDirectories).First();
            string certs = Path.Combine(Path.GetTempPath(), "PoliceLifeS-certs");
            Process.Start("bash", Path.Combine(root, "stubs/GameServer/cert.sh") + " " + certs).WaitForExit();
            // Set in this process before the server starts, so the server process and any process
            // started later inherit it.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", certs);
            // UseShellExecute must be false for RedirectStandardOutput to work.
            server = Process.Start(new ProcessStartInfo("dotnet", dll + " --http " + Port + " --cert " + certs + "/server.pem --key " + certs + "/server.key") { UseShellExecute = false, RedirectStandardOutput = true });
            // A null Data marks the end of the stream and is not stored.
            server.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Server) Server.Add(e.Data); };
            server.BeginOutputReadLine();
            // The server prints "GameServer ready" only after its proxy listener has started, so
            // no request goes out before then.
            Until(() => { lock (Server) return Server.Contains("GameServer ready"); });
            // Set only once the proxy answers, and before the constructor starts the host.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
        }

        /// <summary>
        /// The proxy port; LiveServerTests also opens its websockets on this port directly.
        /// </summary>
        public static int Port;
        private static Process server;

        public void Dispose() { server.Kill(); }

        /// <summary>
        /// Pass a ServerMark taken before the action. On timeout the error is rethrown listing
        /// every server line since the mark.
        /// </summary>
        public static void ExpectServer(int mark, params string[] fragments)
        {
            try { Until(() => { lock (Server) return Server.Skip(mark).Any(l => fragments.All(l.Contains)); }); }
            catch (Xunit.Sdk.XunitException) { lock (Server) throw new Xunit.Sdk.XunitException("The server got no " + string.Join(" + ", fragments) + ":\n" + string.Join("\n", Server.Skip(mark))); }
        }

        public static int ServerMark { get { lock (Server) return Server.Count; } }

        /// <summary>
        /// Polls every 20 ms and returns the first value that is not default(T). A false bool, a
        /// null reference or a zero number all count as "not yet", so a value that should become 0
        /// can never be awaited this way. The value is read at least once even when seconds is 0,
        /// and any exception it throws ends the wait at once.
        /// </summary>
        public static T Until<T>(Func<T> value, int seconds = 10)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); ; Thread.Sleep(20))
            {
                T result = value();
                if (!Equals(result, default(T))) return result;
                if (DateTime.UtcNow > end) throw new Xunit.Sdk.XunitException("Nothing came in " + seconds + " s");
            }
        }

        /// <summary>
        /// Pass this to Expect to skip every line printed before the action under test.
        /// </summary>
        public int Mark { get { lock (Host.Output) return Host.Output.Count; } }

        // Waits until a line printed since mark contains every fragment; returns it.
        public string Expect(int mark, int seconds, params string[] fragments)
        {
            // Unlike Until, this checks the deadline before reading, and it re-reads the output
            // every 50 ms under the Output lock.
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(50))
            {
                lock (Host.Output)
                {
                    string line = Host.Output.Skip(mark).FirstOrDefault(l => fragments.All(l.Contains));
                    if (line != null) return line;
                }
            }
            throw new Xunit.Sdk.XunitException("No line with " + string.Join(" + ", fragments) + " printed in " + seconds + " s:\n" + string.Join("\n", Host.Output.Skip(mark)));
        }

        // Sends the input lines and waits until the host has taken them.
        public int Send(params string[] lines)
        {
            // The mark is taken before queuing, so Expect with the returned value also sees output
            // caused by the first line.
            int mark = Mark;
            foreach (string line in lines) Host.Send(line);
            // There is no reply to wait for. The host dequeues at most one line per frame (about
            // 16 ms), so 50 ms a line plus 100 ms is left for them to be taken.
            Thread.Sleep(50 * lines.Length + 100);
            return mark;
        }
    }

    /// <summary>
    /// Every class marked [Collection("game")] shares this one fixture and the one loaded plug-in;
    /// xUnit runs the tests of a collection one after another.
    /// </summary>
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
