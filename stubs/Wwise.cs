// Stand-in for the Wwise sound engine's Unity integration (namespace AK.Wwise and the global class AkSoundEngine),
// for running the game's scripts without Unity: events are written to the log, RTPC values are kept.
using System.Collections.Generic;
using UnityEngine;

namespace AK.Wwise
{
    /// <summary>The scripts only import the namespace; nothing in it is called.</summary>
    public class Event
    {
    }
}

public static class AkSoundEngine
{
    public static void PostEvent(string eventName, GameObject gameObject)
    {
        UnityStandIn.Engine.Write("Wwise: " + eventName);
    }

    public static void SetRTPCValue(string name, float value, GameObject gameObject)
    {
        UnityStandIn.SoundHost.Rtpc[name] = value;
    }
}

namespace UnityStandIn
{
    public static class SoundHost
    {
        /// <summary>Last value set for each RTPC name.</summary>
        public static Dictionary<string, float> Rtpc = new Dictionary<string, float>();
    }
}
