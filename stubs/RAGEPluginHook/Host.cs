// The stand-in host: loads the LSPDFR plug-ins from Plugins/LSPDFR, ticks frames (about 60 a second), takes one
// line of standard input a frame as the console and the player's hands, and prints what the game would show.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage.Attributes;

namespace Rage
{
    public static class Host
    {
        public static readonly List<string> Output = new List<string>();
        private static readonly ConcurrentQueue<string> input = new ConcurrentQueue<string>();
        private static readonly HashSet<Keys> held = new HashSet<Keys>(), pressed = new HashSet<Keys>();
        private static readonly Dictionary<string, KeyValuePair<string, DateTime>> shown = new Dictionary<string, KeyValuePair<string, DateTime>>();
        private static List<string> texts = new List<string>(), lastTexts = new List<string>(), lastDrawn = new List<string>();
        private static readonly List<Assembly> plugins = new List<Assembly>();
        private static DateTime waitUntil;
        private static LHandle callout;
        private static volatile bool quit;
        internal static int CameraViewMode;

        private static void Main()
        {
            foreach (string dll in Directory.GetFiles("Plugins/LSPDFR", "*.dll"))
            {
                try { Load(Assembly.LoadFrom(dll)); }
                catch (ReflectionTypeLoadException) { }
            }
            new Thread(() =>
            {
                string line;
                while ((line = System.Console.ReadLine()) != null) input.Enqueue(line);
                input.Enqueue("quit");
            }) { IsBackground = true }.Start();
            Run();
            Environment.Exit(0);
        }

        // Creates the assembly's Plugin and calls Initialize() in a fiber, as LSPDFR does.
        public static void Load(Assembly assembly)
        {
            Type type = assembly.GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(Plugin)) && !t.IsAbstract);
            if (type == null) return;
            plugins.Add(assembly);
            GameFiber.StartNew(() =>
            {
                Plugin plugin = (Plugin)Activator.CreateInstance(type, true);
                plugin.Initialize();
                while (!quit) GameFiber.Yield();
                plugin.Finally();
            });
        }

        // Loads the plug-in and ticks frames in the background (for a test).
        public static void Start(Assembly assembly)
        {
            Load(assembly);
            new Thread(Run) { IsBackground = true }.Start();
        }

        public static void Send(string line) { input.Enqueue(line); }

        public static void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!quit)
            {
                TimeSpan start = clock.Elapsed;
                NextCommand();
                GameFiber.RunFrame();
                Graphics graphics = new Graphics();
                Game.RaiseFrameRender(graphics);
                if (!graphics.Drawn.SequenceEqual(lastDrawn))
                {
                    foreach (string drawn in graphics.Drawn.DefaultIfEmpty("nothing")) Print("[Draw] " + drawn);
                    lastDrawn = graphics.Drawn;
                }
                lock (pressed) pressed.Clear();
                lock (texts)
                {
                    foreach (string text in texts.Except(lastTexts)) Print("[Text] " + text);
                    lastTexts = texts;
                    texts = new List<string>();
                }
                Thread.Sleep(Math.Max(0, 16 - (int)(clock.Elapsed - start).TotalMilliseconds));
                Game.FrameTime = (float)(clock.Elapsed - start).TotalSeconds;
            }
            GameFiber.RunFrame();
        }

        private static void NextCommand()
        {
            string line;
            if (DateTime.UtcNow < waitUntil || !input.TryDequeue(out line)) return;
            string[] word = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0) return;
            Ped player = Game.LocalPlayer.Character;
            switch (word[0].ToLowerInvariant())
            {
                case "at":
                    player.Position = new Vector3(Number(word[1]), Number(word[2]), Number(word[3]));
                    if (player.CurrentVehicle != null) player.CurrentVehicle.Position = player.Position;
                    break;
                case "drive":
                    player.CurrentVehicle = new Vehicle("POLICE", player.Position, player.Heading) { LicensePlate = word[1] };
                    break;
                case "speed":
                    if (player.CurrentVehicle != null) player.CurrentVehicle.Speed = Number(word[1]);
                    break;
                case "leave":
                    player.CurrentVehicle = null;
                    break;
                case "press":
                case "hold":
                case "release":
                    Keys key = (Keys)Enum.Parse(typeof(Keys), word[1], true);
                    lock (pressed)
                    {
                        if (word[0] != "release") pressed.Add(key);
                        if (word[0] == "hold") held.Add(key);
                        if (word[0] == "release") held.Remove(key);
                    }
                    break;
                case "camera":
                    CameraViewMode = int.Parse(word[1]);
                    break;
                case "duty":
                    GameFiber.StartNew(() => Functions.RaiseOnDutyStateChanged(word[1] == "on"));
                    break;
                case "arrest":
                    Ped suspect = new Ped("a_m_y_downtown_01", new Vector3(player.Position.X + 1f, player.Position.Y, player.Position.Z), 0f);
                    lock (Functions.ArrestedPeds) Functions.ArrestedPeds.Add(suspect);
                    break;
                case "callout":
                    if (word[1] == "accept")
                        callout = new LHandle(new Callout { CalloutMessage = string.Join(" ", word.Skip(2)), CalloutPosition = player.Position });
                    LHandle handle = callout;
                    GameFiber.StartNew(() => Events.RaiseCallout(word[1] == "accept", handle));
                    break;
                case "die":
                    player.Kill();
                    break;
                case "revive":
                    player.IsDead = false;
                    break;
                case "wait":
                    waitUntil = DateTime.UtcNow.AddSeconds(Number(word[1]));
                    break;
                case "quit":
                    quit = true;
                    break;
                default:
                    MethodInfo command = plugins.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        .FirstOrDefault(m => m.GetCustomAttribute<ConsoleCommandAttribute>() is ConsoleCommandAttribute c
                            && string.Equals(c.Name ?? m.Name, word[0], StringComparison.OrdinalIgnoreCase));
                    if (command == null) Print("[Log] No command named " + word[0]);
                    else GameFiber.StartNew(() => command.Invoke(null, null));
                    break;
            }
        }

        private static float Number(string text) { return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); }

        internal static bool IsKeyDown(Keys key, bool rightNow)
        {
            lock (pressed) return pressed.Contains(key) || (rightNow && held.Contains(key));
        }

        internal static void DrawText(string text)
        {
            lock (texts) texts.Add(text);
        }

        // A help, subtitle or notification asked for again and again (every frame) is shown once.
        internal static void Show(string kind, string text)
        {
            text = text.Replace("\n", " ");
            lock (shown)
            {
                KeyValuePair<string, DateTime> last;
                bool again = shown.TryGetValue(kind, out last) && last.Key == text && (DateTime.UtcNow - last.Value).TotalSeconds < 1;
                shown[kind] = new KeyValuePair<string, DateTime>(text, DateTime.UtcNow);
                if (again) return;
            }
            Print("[" + kind + "] " + text);
        }

        public static void Print(string line)
        {
            lock (Output)
            {
                Output.Add(line);
                System.Console.WriteLine(line);
            }
        }
    }
}
