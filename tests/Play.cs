using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts a scene as a new run of the example would (fresh settings file, the plain singletons of a new
    /// process), and reads the log.
    /// </summary>
    static class Play
    {
        public static void Start(string scene)
        {
            Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "tests-playerprefs.txt");
            File.Delete(Engine.PrefsPath);
            NewProcess();
            Runner.Start(scene);
        }

        /// <summary>The static state a new process starts with.</summary>
        public static void NewProcess()
        {
            typeof(MenuManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            AudioSettings.valueMusic = 5f;
            AudioSettings.valueFx = 5f;
            AudioSettings.main = 5f;
            SoundHost.Rtpc.Clear();
        }

        /// <summary>Runs until the match is Playing (after the intro and the countdown).</summary>
        public static void UntilPlaying()
        {
            for (int i = 0; i < 120 && MatchManager.instance.matchState != MatchState.Playing; i++)
            {
                Runner.Wait(0.5f);
            }
            Assert.Equal(MatchState.Playing, MatchManager.instance.matchState);
        }

        /// <summary>
        /// A keyboard player joins the lobby of a 2v2 (as the menu's 2v2 button leaves it), starts the match and
        /// waits for it to play.
        /// </summary>
        public static Human HumanMatch()
        {
            Start("Lobby");
            GameManager.instance.matchFormat = MatchFormat.TwoVTwo;
            Script("wait 0.5", "tap Keyboard/space", "wait 0.3", "tap Keyboard/enter", "wait 5");
            UntilPlaying();
            return MatchManager.instance.blueTeam.myPlayers.OfType<Human>().Single();
        }

        public static void Script(params string[] lines)
        {
            Runner.Play(lines);
        }

        public static bool Logged(string text)
        {
            return Engine.Log.Any(l => l.Contains(text));
        }

        public static int Count(string text)
        {
            return Engine.Log.Count(l => l.Contains(text));
        }

        public static GameObject Find(string name)
        {
            return Engine.Objects.LastOrDefault(o => o.name == name);
        }

        public static T One<T>() where T : Component
        {
            return Engine.Components<T>().FirstOrDefault();
        }

        /// <summary>No script broke on the way.</summary>
        public static void NoErrors()
        {
            Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception:") || l.Contains("Error:") || l.Contains(" command: "));
        }
    }

    /// <summary>Every test ends by checking that no game script threw and no script line was refused on the way.</summary>
    public abstract class Checked : IDisposable
    {
        public void Dispose()
        {
            Play.NoErrors();
        }
    }
}
