// Stand-in for the RAGE Plugin Hook API (Rage, Rage.Native, Rage.Attributes) and the GTA V world behind it.
// Only the members PoliceLifeS calls, written from its calls; the world, frames and input live in Host.cs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Rage
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z));
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }

        public void Normalize()
        {
            float length = Distance(this, new Vector3());
            if (length > 0) { X /= length; Y /= length; Z /= length; }
        }
    }

    public struct Rotator
    {
        public float Pitch, Roll, Yaw;
    }

    public static class MathHelper
    {
        // GTA headings: 0 looks north (+Y) and grow counter-clockwise.
        public static float ConvertDirectionToHeading(Vector3 direction)
        {
            return (float)((Math.Atan2(-direction.X, direction.Y) * 180 / Math.PI + 360) % 360);
        }
    }

    public interface IHandleable
    {
        bool IsValid();
    }

    public static class HandleableExtensions
    {
        public static bool Exists(this IHandleable handleable) { return handleable != null && handleable.IsValid(); }
    }

    public abstract class Entity : IHandleable
    {
        private bool deleted;
        public string Model { get; }
        public Vector3 Position { get; set; }
        public float Heading { get; set; }
        /// <summary>
        /// Pitch and Roll are always zero here, unlike RAGE Plugin Hook, which reports the entity's
        /// actual tilt.
        /// </summary>
        public Rotator Rotation { get { return new Rotator { Yaw = Heading }; } }

        protected Entity(string model, Vector3 position, float heading)
        {
            Model = model;
            Position = position;
            Heading = heading;
            lock (World.Entities) World.Entities.Add(this);
        }

        public bool IsValid() { return !deleted; }

        public void Delete()
        {
            deleted = true;
            lock (World.Entities) World.Entities.Remove(this);
        }
    }

    public class Ped : Entity
    {
        public Ped(string model, Vector3 position, float heading) : base(model, position, heading) { }

        public bool IsDead { get; internal set; }
        public bool IsAlive { get { return !IsDead; } }
        public bool BlockPermanentEvents { get; set; }
        public Vehicle CurrentVehicle { get; internal set; }
        public TaskInvoker Tasks { get { return new TaskInvoker(this); } }

        /// <summary>
        /// The atGetIn argument is ignored, unlike RAGE Plugin Hook, where it decides whether a ped
        /// still getting in already counts as in the vehicle.
        /// </summary>
        public bool IsInAnyVehicle(bool atGetIn) { return CurrentVehicle.Exists(); }
        public void Kill() { IsDead = true; }
        /// <summary>
        /// Does nothing here, unlike RAGE Plugin Hook, where dismissing releases the ped back to
        /// the game.
        /// </summary>
        public void Dismiss() { }
        public Ped[] GetNearbyPeds(int maximum) { return World.Nearest<Ped>(this, maximum); }
        public Vehicle[] GetNearbyVehicles(int maximum) { return World.Nearest<Vehicle>(this, maximum); }
    }

    public class TaskInvoker
    {
        private readonly Ped ped;

        internal TaskInvoker(Ped ped) { this.ped = ped; }

        /// <summary>
        /// Seats the ped and moves it onto the vehicle at once, ignoring timeout and seatIndex,
        /// unlike the game, where the ped walks to the vehicle and climbs in over time.
        /// </summary>
        public PedTask EnterVehicle(Vehicle vehicle, int timeout, int seatIndex)
        {
            ped.CurrentVehicle = vehicle;
            ped.Position = vehicle.Position;
            return new PedTask();
        }
    }

    public class PedTask
    {
        /// <summary>
        /// Returns at once, unlike RAGE Plugin Hook, which blocks the calling fiber until the task
        /// ends.
        /// </summary>
        public void WaitForCompletion() { }
    }

    public enum VehicleLockStatus { Unlocked = 1, Locked = 2 }

    public class Vehicle : Entity
    {
        public Vehicle(string model, Vector3 position, float heading) : base(model, position, heading) { }

        public string LicensePlate { get; set; } = "";
        public float Speed { get; set; }
        public float FuelTankHealth { get; set; } = 1000f;
        public bool IsInteriorLightOn { get; set; }
        public VehicleLockStatus LockStatus { get; set; } = VehicleLockStatus.Unlocked;
    }

    public enum BlipSprite { Bar = 93, GasStation = 361 }

    public class Blip : IHandleable
    {
        public Blip(Vector3 position)
        {
            Position = position;
            lock (World.Blips) World.Blips.Add(this);
        }

        public Vector3 Position { get; }
        public float Alpha { get; set; } = 1f;
        public float Scale { get; set; } = 1f;
        public BlipSprite Sprite { get; set; }

        /// <summary>
        /// Always true here, unlike RAGE Plugin Hook, where a blip that has been deleted is no
        /// longer valid.
        /// </summary>
        public bool IsValid() { return true; }
    }

    [Flags]
    public enum GetEntitiesFlags { ConsiderAllEntities = 1, ExcludePlayerPed = 2, ExcludePlayerVehicle = 4 }

    public static class World
    {
        public static readonly List<Entity> Entities = new List<Entity>();
        public static readonly List<Blip> Blips = new List<Blip>();

        public static Entity GetClosestEntity(Vector3 position, float radius, GetEntitiesFlags flags)
        {
            Ped player = Game.LocalPlayer.Character;
            lock (Entities)
            {
                return Entities.Where(e => Vector3.Distance(e.Position, position) <= radius
                        && !((flags & GetEntitiesFlags.ExcludePlayerPed) != 0 && e == player)
                        && !((flags & GetEntitiesFlags.ExcludePlayerVehicle) != 0 && e == player.CurrentVehicle))
                    .OrderBy(e => Vector3.Distance(e.Position, position)).FirstOrDefault();
            }
        }

        internal static T[] Nearest<T>(Entity from, int maximum) where T : Entity
        {
            lock (Entities)
            {
                return Entities.OfType<T>().Where(e => e != from)
                    .OrderBy(e => Vector3.Distance(e.Position, from.Position)).Take(maximum).ToArray();
            }
        }
    }

    public class Player
    {
        public Ped Character { get; internal set; }
    }

    public class GameConsole
    {
        public void Print(string text) { Game.LogTrivial(text); }
    }

    public static class Game
    {
        public static Player LocalPlayer { get; } = new Player { Character = new Ped("mp_m_freemode_01", new Vector3(425.1f, -979.5f, 30.7f), 90f) };
        public static GameConsole Console { get; } = new GameConsole();
        public static float FrameTime { get; internal set; } = 1f / 60f;
        /// <summary>
        /// Fixed size here, unlike RAGE Plugin Hook, which reports the game's actual resolution.
        /// </summary>
        public static Size Resolution { get { return new Size(1920, 1080); } }
        /// <summary>
        /// Always false here, unlike RAGE Plugin Hook, which is true while the game is paused.
        /// </summary>
        public static bool IsPaused { get { return false; } }

        public static event EventHandler<GraphicsEventArgs> FrameRender;

        public static void DisplayNotification(string text) { Host.Show("Notification", text); }
        public static void DisplayHelp(string text) { Host.Show("Help", text); }
        /// <summary>
        /// The duration is ignored here, unlike the game, which keeps the subtitle on screen for
        /// that many milliseconds.
        /// </summary>
        public static void DisplaySubtitle(string text, int duration) { Host.Show("Subtitle", text); }
        public static void LogTrivial(string text) { Host.Print("[Log] " + text); }
        public static bool IsKeyDown(Keys key) { return Host.IsKeyDown(key, false); }
        public static bool IsKeyDownRightNow(Keys key) { return Host.IsKeyDown(key, true); }
        public static Texture CreateTextureFromFile(string path) { return new Texture(path); }

        internal static void RaiseFrameRender(Graphics graphics) { FrameRender?.Invoke(null, new GraphicsEventArgs(graphics)); }
    }

    public class Texture
    {
        internal readonly string File;
        public Size Size { get; }

        internal Texture(string path)
        {
            File = path.Replace('\\', '/');
            using (BinaryReader reader = new BinaryReader(System.IO.File.OpenRead(File)))
            {
                reader.ReadBytes(16); // PNG signature and the IHDR chunk's head, then width and height
                Size = new Size(BigEndian(reader.ReadBytes(4)), BigEndian(reader.ReadBytes(4)));
            }
        }

        private static int BigEndian(byte[] b) { return b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]; }
    }

    public class GraphicsEventArgs : EventArgs
    {
        internal GraphicsEventArgs(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; }
    }

    public class Graphics
    {
        internal readonly List<string> Drawn = new List<string>();

        public void DrawTexture(Texture texture, float x, float y, float width, float height)
        {
            Drawn.Add(texture.File + " " + x + " " + y);
        }
    }

    public class InitializationFile
    {
        private readonly string path;

        public InitializationFile(string path) { this.path = path.Replace('\\', '/'); }

        public bool Create()
        {
            if (File.Exists(path)) return false;
            File.WriteAllText(path, "");
            return true;
        }

        // Reads key=value under [section]; a key that is missing is written with its default.
        public string ReadString(string section, string key, string defaultValue)
        {
            lock (typeof(InitializationFile))
            {
                List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
                int head = lines.FindIndex(l => l.Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase));
                int end = head + 1;
                for (; head >= 0 && end < lines.Count && !lines[end].TrimStart().StartsWith("["); end++)
                {
                    int eq = lines[end].IndexOf('=');
                    if (eq > 0 && lines[end].Substring(0, eq).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                        return lines[end].Substring(eq + 1).Trim();
                }
                if (head < 0)
                {
                    lines.Add("[" + section + "]");
                    end = lines.Count;
                }
                lines.Insert(end, key + "=" + defaultValue);
                File.WriteAllLines(path, lines);
                return defaultValue;
            }
        }
    }

    // Fibers take turns as in RPH: the host resumes each due fiber once a frame and waits until it yields,
    // sleeps or ends. Called outside a fiber (timers, tasks), Yield and Sleep just sleep the thread.
    public class GameFiber
    {
        private static readonly List<GameFiber> fibers = new List<GameFiber>();
        private static readonly SemaphoreSlim yielded = new SemaphoreSlim(0);
        [ThreadStatic] private static GameFiber current;
        private readonly SemaphoreSlim resume = new SemaphoreSlim(0);
        private DateTime wakeAt;
        private bool finished;

        public static GameFiber StartNew(ThreadStart start)
        {
            GameFiber fiber = new GameFiber();
            new Thread(() =>
            {
                current = fiber;
                fiber.resume.Wait();
                try { start(); }
                catch (Exception e) { Game.LogTrivial("GameFiber ended by an exception: " + e); }
                fiber.finished = true;
                yielded.Release();
            }) { IsBackground = true }.Start();
            lock (fibers) fibers.Add(fiber);
            return fiber;
        }

        public static void Yield() { Sleep(0); }

        public static void Wait(int milliseconds) { Sleep(milliseconds); }

        public static void Sleep(int milliseconds)
        {
            GameFiber fiber = current;
            if (fiber == null)
            {
                Thread.Sleep(Math.Max(milliseconds, 16));
                return;
            }
            fiber.wakeAt = DateTime.UtcNow.AddMilliseconds(milliseconds);
            yielded.Release();
            fiber.resume.Wait();
        }

        internal static void RunFrame()
        {
            GameFiber[] all;
            lock (fibers)
            {
                fibers.RemoveAll(f => f.finished);
                all = fibers.ToArray();
            }
            foreach (GameFiber fiber in all)
            {
                if (DateTime.UtcNow < fiber.wakeAt) continue;
                fiber.resume.Release();
                yielded.Wait();
            }
        }
    }
}

namespace Rage.Native
{
    public struct NativeArgument
    {
        internal object Value;

        public static implicit operator NativeArgument(int value) { return new NativeArgument { Value = value }; }
        public static implicit operator NativeArgument(float value) { return new NativeArgument { Value = value }; }
        public static implicit operator NativeArgument(bool value) { return new NativeArgument { Value = value }; }
        public static implicit operator NativeArgument(string value) { return new NativeArgument { Value = value }; }
        public static implicit operator NativeArgument(Entity value) { return new NativeArgument { Value = value }; }
    }

    public static class NativeFunction
    {
        [ThreadStatic] private static string textComponent;

        public static T CallByName<T>(string name, params NativeArgument[] arguments)
        {
            // Every native gives 0 here except the camera view mode query, and arguments are
            // ignored, unlike the game, which runs the named native.
            object result = name == "GET_FOLLOW_PED_CAM_VIEW_MODE" ? Host.CameraViewMode : 0;
            return (T)Convert.ChangeType(result, typeof(T));
        }

        public static T CallByHash<T>(ulong hash, params NativeArgument[] arguments)
        {
            // Only these two hashes have any effect, and every call returns the type's default,
            // unlike the game, which runs whatever native the hash names.
            if (hash == 0x6C188BE134E074AA) textComponent = (string)arguments[0].Value; // ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME
            if (hash == 0xCD015E5BB0D96A57) Host.DrawText(textComponent); // END_TEXT_COMMAND_DISPLAY_TEXT
            return default(T);
        }
    }
}

namespace Rage.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ConsoleCommandAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
