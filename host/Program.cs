using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The program's start. Builds the boot scene, then reads commands one a line (standard input,
    /// or the file named as the argument): a KeyCode name (or names joined by '+') with an optional
    /// frame count holds those keys that many frames and then releases them for one frame;
    /// "wait N" runs N frames with no key; "show" prints the screen; '#' starts a comment.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            // Unity seeds Random itself; a fixed seed makes a run repeatable.
            string seed = Environment.GetEnvironmentVariable("GAME_SEED");
            if (seed != null) UnityEngine.Random.InitState(int.Parse(seed));
            Scenes.Boot();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                int count = parts.Length > 1 ? int.Parse(parts[1]) : 1;
                if (parts[0] == "show")
                {
                    Console.Write(Screen());
                }
                else if (parts[0] == "wait")
                {
                    Frames(new KeyCode[0], count);
                }
                else
                {
                    Frames(parts[0].Split('+').Select(k => Enum.Parse<KeyCode>(k)).ToArray(), count);
                    Frames(new KeyCode[0], 1);
                }
            }
            return 0;
        }

        static void Frames(KeyCode[] keys, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Input.SetKeys(keys);
                Engine.Frame();
            }
        }

        /// <summary>
        /// The text of every showing UILabel, top to bottom, then left to right.
        /// </summary>
        public static string Screen()
        {
            var labels = Engine.AllObjects()
                .Where(o => o.activeInHierarchy)
                .Select(o => o.GetComponent<UILabel>())
                .Where(l => l != null && l.enabled && !string.IsNullOrEmpty(l.text))
                .OrderBy(l => -Math.Round(l.transform.localPosition.y)).ThenBy(l => l.transform.localPosition.x);
            var sb = new StringBuilder();
            foreach (var l in labels)
            {
                sb.Append(l.text.Replace("\r", "").Replace("\n", " ")).Append('\n');
            }
            return sb.Append("----\n").ToString();
        }
    }
}
