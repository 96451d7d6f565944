/*
 * Starts an executable from the test output folder with standard input and output redirected. Run
 * also closes its input, collects all output, and waits up to 60 seconds. On timeout it kills the
 * child and fails the test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace ObreTia.Tests
{
    /// <summary>
    /// Starts the built programs the way a user does and collects what they print.
    /// </summary>
    static class Processes
    {
        public static string Dir => AppDomain.CurrentDomain.BaseDirectory;

        public static Process Start(string exe, params string[] args)
        {
            // Arguments are joined with spaces and not quoted, so an argument that contains a
            // space arrives as several.
            var info = new ProcessStartInfo(Path.Combine(Dir, exe), string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            return Process.Start(info);
        }

        public static string Run(string exe, params string[] args)
        {
            using (Process p = Start(exe, args))
            {
                // A child that reads standard input gets end of input instead of waiting.
                p.StandardInput.Close();
                // Reading starts before the wait, so a child that prints a lot cannot block on a
                // full output pipe while the test waits for it to exit.
                Task<string> output = p.StandardOutput.ReadToEndAsync();
                bool exited = p.WaitForExit(60000);
                if (!exited)
                {
                    p.Kill();
                }
                Assert.True(exited, exe + " did not exit");
                return output.Result;
            }
        }
    }
}
