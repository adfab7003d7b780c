using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Runs the game the way a player starts it (host/ with a key script) in a fresh working
    /// folder that sees the repository's Assets, and returns what it printed.
    /// </summary>
    public static class Game
    {
        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "Assets"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>A working folder of its own, as a fresh install would have.</summary>
        public static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.CreateSymbolicLink(Path.Combine(dir, "Assets"), Path.Combine(Root, "Assets"));
            return dir;
        }

        /// <summary>Keys that start a new game and read the prologue and the first event.</summary>
        public static readonly string NewGame = "wait 5\n" + string.Concat(System.Linq.Enumerable.Repeat("Z\nwait 10\n", 20)) + "wait 50\n";

        /// <summary>Runs the game and returns each screen that `show` printed.</summary>
        public static string[] Screens(string keys, string folder = null) => Run(keys, folder).Split("----\n");

        public static string Run(string keys, string folder = null)
        {
            folder ??= NewFolder();
            var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                WorkingDirectory = folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8,
            };
            psi.Environment["GAME_SEED"] = "1";
            using var p = Process.Start(psi);
            var errors = new System.Text.StringBuilder();
            p.ErrorDataReceived += (s, e) => { lock (errors) errors.AppendLine(e.Data); };
            p.BeginErrorReadLine();
            p.StandardInput.Write(keys);
            p.StandardInput.Close();
            var reading = p.StandardOutput.ReadToEndAsync();
            if (!p.WaitForExit(180000))
            {
                p.Kill(true);
                throw new Exception("the game hung:\n" + errors);
            }
            string output = reading.Result;
            if (p.ExitCode != 0 || errors.ToString().Contains("Exception")) throw new Exception("the game stopped:\n" + output + errors);
            return output;
        }
    }
}
