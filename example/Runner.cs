/*
 * Drives a scene from text. Start resets the engine, calls Scenes.Register, seeds Random and loads
 * the named scene; Play then feeds script lines to Execute one at a time until the lines run out
 * or Engine.Quit is set. Execute strips the comment and whitespace and splits a line into words,
 * and Run dispatches on the first word to the input, pointer and dump helpers. Time moves forward
 * only in Wait and tap, each stepping the engine by whole frames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityStandIn;

namespace Example
{
    /// <summary>
    /// Plays input scripts, one command a line: wait S, press/release/tap DEVICE/CONTROL,
    /// stick DEVICE/CONTROL X Y, click/hover/unhover NAME, dump. "#" starts a comment.
    /// </summary>
    public static class Runner
    {
        public static void Start(string scene)
        {
            Engine.Reset();
            Scenes.Register();
            // The seed is set before the scene loads, so the load and the script draw the same
            // random sequence on each run.
            UnityEngine.Random.InitState(1);
            Engine.LoadScene(scene);
        }

        /// <summary>
        /// The cast picks the IEnumerable overload; without it, a string[] argument would resolve
        /// to this same method again.
        /// </summary>
        public static void Play(params string[] lines)
        {
            Play((IEnumerable<string>)lines);
        }

        public static void Play(IEnumerable<string> lines)
        {
            foreach (string line in lines)
            {
                // Checked before every line, so once the engine quits the remaining lines are not
                // run.
                if (Engine.Quit)
                {
                    return;
                }
                Execute(line);
            }
        }

        public static void Wait(float seconds)
        {
            // Seconds become a whole number of fixed frames, rounded to nearest with ties to even
            // (Math.Round's default); a wait of at most half a frame steps nothing, and a negative
            // wait gives a negative count, so it steps nothing either.
            int frames = (int)Math.Round(seconds / Engine.FrameTime);
            for (int i = 0; i < frames && !Engine.Quit; i++)
            {
                Engine.Step(Engine.FrameTime);
            }
        }

        static void Execute(string raw)
        {
            int hash = raw.IndexOf('#');
            // Everything from the first '#' on is dropped: "tap pad/a # jump" runs as "tap pad/a",
            // and a line that is blank or only a comment returns here.
            string line = (hash >= 0 ? raw.Substring(0, hash) : raw).Trim();
            if (line.Length == 0)
            {
                return;
            }
            try
            {
                // A null separator array splits on any whitespace, and RemoveEmptyEntries
                // collapses runs of it, so "wait    0.5" gives two words.
                Run(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                // Only these three kinds are caught: a missing word (IndexOutOfRange), a number
                // that does not parse (Format) or an argument error. The line is logged and the
                // script goes on; any other exception leaves Play.
                Engine.Write("Bad command: " + line + " (" + e.Message + ")");
            }
        }

        static void Run(string[] parts)
        {
            // With no second word, arg, device and control are all empty; the split runs for every
            // command, even those that ignore it.
            string arg = parts.Length > 1 ? parts[1] : "";
            string device = arg.Split('/')[0];
            // Only the first '/' splits: "pad/dpad/up" gives device "pad" and control "dpad/up",
            // and "keyboard" alone gives an empty control.
            string control = arg.Contains('/') ? arg.Substring(device.Length + 1) : "";
            switch (parts[0])
            {
                case "wait":
                    Wait(Number(parts[1]));
                    break;
                case "press":
                    InputHost.Press(device, control);
                    break;
                case "release":
                    InputHost.Release(device, control);
                    break;
                case "tap":
                    InputHost.Press(device, control);
                    // Exactly one frame passes between press and release, so the press is held for
                    // a single step.
                    Engine.Step(Engine.FrameTime);
                    InputHost.Release(device, control);
                    break;
                case "stick":
                    InputHost.SetStick(device, control, Number(parts[2]), Number(parts[3]));
                    break;
                case "click":
                case "hover":
                case "unhover":
                    // The rest of the line is rejoined with single spaces so names containing
                    // spaces, such as "Main Camera", still match; runs of spaces inside a name
                    // become one.
                    Pointer(parts[0], string.Join(" ", parts.Skip(1)));
                    break;
                case "dump":
                    Dump.Write();
                    break;
                default:
                    Engine.Write("Unknown command: " + string.Join(" ", parts));
                    break;
            }
        }

        static float Number(string text)
        {
            // Invariant culture makes "0.5" parse the same on every machine.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        static void Pointer(string verb, string name)
        {
            // Inactive objects never match, so of the menu's two Return buttons only one under
            // active parents can be found; when several active objects share the name, the last
            // one in Engine.Objects wins.
            GameObject go = Engine.Objects.LastOrDefault(o => o.name == name && o.activeInHierarchy);
            if (go == null)
            {
                Engine.Write("No active object named " + name);
                return;
            }
            if (verb == "click")
            {
                UiHost.PointerClick(go);
            }
            else if (verb == "hover")
            {
                UiHost.PointerEnter(go);
            }
            else
            {
                UiHost.PointerExit(go);
            }
        }
    }
}
