using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityStandIn;

namespace Example
{
    /// <summary>
    /// The host's part: starts a scene and plays an input script on it, printing the log as it goes.
    /// Usage: Example &lt;Scene&gt; [script]; the script is read from standard input when none is given.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- <Menu|Lobby|Stade> [script]");
                return 2;
            }
            Engine.Echo = Console.WriteLine;
            Runner.Start(args[0]);
            Runner.Play(args.Length > 1 ? File.ReadLines(args[1]) : ReadInput());
            PlayerPrefs.Save();
            return 0;
        }

        static IEnumerable<string> ReadInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                yield return line;
            }
        }
    }
}
