using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Rage;
using Xunit;

namespace PoliceLifeS.Tests
{
    // One plug-in a process, as in the game: a fresh game folder, then the host loads PoliceLifeS and ticks frames.
    public class GameFixture
    {
        public GameFixture()
        {
            string game = Path.Combine(Path.GetTempPath(), "PoliceLifeS-" + Guid.NewGuid().ToString("N"));
            string from = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(game, "Plugins/LSPDFR/PoliceLifeS/Database"));
            File.Copy(Path.Combine(from, "RAGEPluginHook.exe"), Path.Combine(game, "RAGEPluginHook.exe"));
            foreach (string png in Directory.GetFiles(Path.Combine(from, "Plugins"), "*.png", SearchOption.AllDirectories))
            {
                string to = Path.Combine(game, png.Substring(from.Length).TrimStart('/'));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(png, to);
            }
            Process.Start("ln", "-s Plugins " + Path.Combine(game, "plugins")).WaitForExit();
            File.WriteAllText(Path.Combine(game, "Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini"), "[SpeedoGaugeFuel]\npositionX=100\n");
            Directory.SetCurrentDirectory(game);
            Host.Start(typeof(Main).Assembly);
            Until(() => Scripts.CreateStations.stations.Count == 11, 25);
        }

        public static T Until<T>(Func<T> value, int seconds = 10)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); ; Thread.Sleep(20))
            {
                T result = value();
                if (!Equals(result, default(T))) return result;
                if (DateTime.UtcNow > end) throw new Xunit.Sdk.XunitException("Nothing came in " + seconds + " s");
            }
        }

        public int Mark { get { lock (Host.Output) return Host.Output.Count; } }

        // Waits until a line printed since mark contains every fragment; returns it.
        public string Expect(int mark, int seconds, params string[] fragments)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(50))
            {
                lock (Host.Output)
                {
                    string line = Host.Output.Skip(mark).FirstOrDefault(l => fragments.All(l.Contains));
                    if (line != null) return line;
                }
            }
            lock (Host.Output) File.WriteAllLines("/tmp/host-output.txt", Host.Output);
            throw new Xunit.Sdk.XunitException("No line with " + string.Join(" + ", fragments) + " printed in " + seconds + " s:\n" + string.Join("\n", Host.Output.Skip(mark)));
        }

        // Sends the input lines and waits until the host has taken them.
        public int Send(params string[] lines)
        {
            int mark = Mark;
            foreach (string line in lines) Host.Send(line);
            Thread.Sleep(50 * lines.Length + 100);
            return mark;
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
