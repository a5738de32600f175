// Stand-in for the Wwise sound engine's Unity integration (namespace AK.Wwise and the global class AkSoundEngine),
// for running the game's scripts without Unity: events are written to the log, RTPC values are kept.
using System.Collections.Generic;
using UnityEngine;

namespace AK.Wwise
{
    /// <summary>
    /// A Wwise event by name; posting it goes through AkSoundEngine.PostEvent.
    /// </summary>
    [System.Serializable]
    public class Event
    {
        public string Name;

        public uint Post(GameObject gameObject)
        {
            return AkSoundEngine.PostEvent(Name, gameObject);
        }
    }
}

/// <summary>
/// Posting an event writes "Wwise: name" to the engine log; an RTPC keeps its last value in SoundHost.Rtpc.
/// </summary>
public static class AkSoundEngine
{
    private static uint lastPlayingId;

    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        UnityStandIn.Engine.Write("Wwise: " + eventName);
        lastPlayingId++;
        return lastPlayingId;
    }

    public static void SetRTPCValue(string name, float value, GameObject gameObject)
    {
        UnityStandIn.SoundHost.Rtpc[name] = value;
    }
}

namespace UnityStandIn
{
    /// <summary>
    /// Host-facing view of the sound stand-in.
    /// </summary>
    public static class SoundHost
    {
        /// <summary>
        /// Last value set for each RTPC name.
        /// </summary>
        public static Dictionary<string, float> Rtpc = new Dictionary<string, float>();
    }
}
