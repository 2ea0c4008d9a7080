/*
 * Runs the player as a separate dotnet process with its own prefs file and scene, feeds it a
 * script of commands on standard input, and returns everything it printed on standard output.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Runs the player as a user does: a process with its own prefs file, fed commands, read back.
    /// </summary>
    public static class PlayerProcess
    {
        public static string NewPrefs()
        {
            // Only a path is made here, not a file, so callers either write the file first or let
            // the player start from empty prefs.
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        public static string Run(string commands, string prefs = null, string scene = "game")
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--prefs", prefs ?? NewPrefs(), "--scene", scene })
                start.ArgumentList.Add(arg);
            using (var process = Process.Start(start))
            {
                // Both streams are read in the background before any input is written, so the
                // child cannot stall on a full output pipe while the test is still writing.
                var output = process.StandardOutput.ReadToEndAsync();
                var errors = process.StandardError.ReadToEndAsync();
                // Each "; " becomes a newline, one command per line: "wait 4; show" is sent as
                // "wait 4\nshow\nquit\n", and closing input ends the script.
                process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
                process.StandardInput.Close();
                // After two minutes the player is killed, and the output printed so far becomes
                // the exception message.
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException(output.Result);
                }
                return output.Result;
            }
        }
    }
}
