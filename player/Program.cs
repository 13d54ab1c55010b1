/*
 * Entry point of a headless player: it resets Host, registers the scene table, loads the first
 * scene, then runs one command per line from standard input until input ends or Host reports a
 * quit. Blank lines and lines starting with "#" are skipped, and an exception from any command is
 * printed with a "[player]" prefix without stopping the loop. When input ends without a quit,
 * Application.Quit is called, and the exit code is always 0.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Starts the game headless at the title scene (or the scene named on the command line) and runs
    /// the commands read from standard input, one a line; end of input quits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Reset();
            SceneTable.Register();
            // Registration comes before this load, so the first scene's builder is known by name.
            Host.LoadScene(args.Length > 0 ? args[0] : SceneTable.Title);
            string line;
            while (!Host.HasQuit && (line = Console.ReadLine()) != null)
            {
                // RemoveEmptyEntries collapses runs of spaces, so "click  A" gives the two words
                // "click" and "A".
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                try
                {
                    Run(words);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[player] " + e.Message);
                }
            }
            if (!Host.HasQuit)
            {
                Application.Quit();
            }
            return 0;
        }

        static float Number(string word)
        {
            // The invariant culture reads "0.5" the same under any locale; a bad number throws,
            // and Main prints the error.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        static GameObject Target(string path)
        {
            GameObject go = Host.Find(path);
            if (go == null)
            {
                throw new ArgumentException("no active object at " + path);
            }
            return go;
        }

        static void Run(string[] w)
        {
            // A missing argument, such as "wait" with no seconds, throws IndexOutOfRangeException,
            // which Main reports.
            switch (w[0])
            {
                case "wait":
                    Host.Run(Number(w[1]));
                    break;
                case "click":
                    Host.Click(Target(w[1]));
                    // Click, drag and set each run one frame afterwards; key and axis do not.
                    Host.Frame();
                    break;
                case "drag":
                    // A start point is passed only when both X and Y are given (six words); with
                    // five words the extra one is ignored and null is passed.
                    Host.Drag(Target(w[1]), Number(w[2]), Number(w[3]), w.Length > 5 ? new Vector2(Number(w[4]), Number(w[5])) : (Vector2?)null);
                    Host.Frame();
                    break;
                case "set":
                    Host.Set(Target(w[1]), w[2]);
                    Host.Frame();
                    break;
                case "key":
                    // Parsed ignoring case, so "space" gives KeyCode.Space.
                    Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                    break;
                case "axis":
                    Host.SetAxis(w[1], Number(w[2]));
                    break;
                case "show":
                    Console.WriteLine(Host.Show());
                    break;
                default:
                    Console.WriteLine("[player] commands: wait SECONDS, click PATH, drag PATH DX DY [X Y], set PATH VALUE, key KEYCODE, axis NAME VALUE, show");
                    break;
            }
        }
    }
}
