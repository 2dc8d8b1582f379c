// Stand-in for the LSPD First Response API (LSPD_First_Response.Mod.API, .Callouts): only the members
// PoliceLifeS calls; the host raises its events from the console (Host.cs).
using System.Collections.Generic;
using Rage;

namespace LSPD_First_Response.Mod.API
{
    public abstract class Plugin
    {
        public abstract void Initialize();
        public abstract void Finally();
    }

    public delegate void OnOnDutyStateChangedEventHandler(bool onDuty);

    public delegate void CalloutEventHandler(LHandle handle);

    public class LHandle
    {
        internal LHandle(object value) { Object = value; }

        internal object Object { get; }
    }

    public class WorldZone
    {
        internal WorldZone(string realAreaName) { RealAreaName = realAreaName; }

        public string RealAreaName { get; }
    }

    public static class Functions
    {
        internal static readonly HashSet<Ped> ArrestedPeds = new HashSet<Ped>();

        public static event OnOnDutyStateChangedEventHandler OnOnDutyStateChanged;

        public static bool IsPedArrested(Ped ped) { lock (ArrestedPeds) return ArrestedPeds.Contains(ped); }

        // The map's north half is Blaine County, the south half the city.
        public static WorldZone GetZoneAtPosition(Vector3 position)
        {
            // Picks the zone by one Y threshold and only ever returns these two names, unlike
            // LSPDFR, which looks up the game's named zones at the position.
            return new WorldZone(position.Y > 1500f ? "Blaine County" : "Los Santos");
        }

        internal static void RaiseOnDutyStateChanged(bool onDuty) { OnOnDutyStateChanged?.Invoke(onDuty); }
    }

    public static class Events
    {
        public static event CalloutEventHandler OnCalloutAccepted;
        public static event CalloutEventHandler OnCalloutFinished;

        internal static void RaiseCallout(bool accepted, LHandle handle)
        {
            (accepted ? OnCalloutAccepted : OnCalloutFinished)?.Invoke(handle);
        }
    }
}

namespace LSPD_First_Response.Mod.Callouts
{
    public class Callout
    {
        public string CalloutMessage { get; internal set; }
        public Vector3 CalloutPosition { get; internal set; }
    }
}
