/*
 * Launches built programs under mono from the test assembly's folder, capturing standard output
 * and exit code, and hands out fresh temp folders and loopback port numbers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
    /// <summary>
    /// Runs the built programs under mono, as their users do.
    /// </summary>
    static class Programs
    {
        public static ProcessStartInfo StartInfo(string exe, string workDir, params string[] args)
        {
            // Quoting each argument keeps one that contains spaces as a single argument.
            var quoted = Array.ConvertAll(args, a => "\"" + a + "\"");
            return new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + string.Join(" ", quoted))
            {
                WorkingDirectory = workDir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
        }

        /// <summary>
        /// Runs exe in workDir and returns its exit code; its output goes to output.
        /// </summary>
        public static int Run(string exe, string workDir, out string output, params string[] args)
        {
            using (var p = Process.Start(StartInfo(exe, workDir, args)))
            {
                // Reading the output before waiting avoids blocking if the child fills the
                // redirected pipe.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        public static string NewFolder()
        {
            // The N-format GUID, 32 hex digits, makes each folder name distinct.
            var dir = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static int FreePort()
        {
            // Port 0 makes the system pick an unused port; the listener holds it only briefly.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
