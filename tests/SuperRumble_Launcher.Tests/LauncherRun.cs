/*
 * Builds one isolated setup under a fresh temp folder: client sources, a CDN tree that cdn.py
 * makes from them, and an install folder with the launcher binaries and a Config.ini whose DEVELOP
 * entries point at a local port. The constructor also starts cdn.py serving the CDN, logging posts
 * to Posts and requests to Requests. Start, Click and PressOk drive the launcher, Read and
 * RequestCount inspect results, and Dispose kills every process started from the folder before
 * deleting it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SuperRumble_Launcher.Tests
{
    /// <summary>
    /// One install folder with the built launcher, a CDN made by stubs/cdn.py from a small client
    /// (the client stand-in and Data\Sub\a.pak) and served on 127.0.0.1, and the launcher started
    /// as the README starts it. Clicks go to the window through xdotool on the test's display.
    /// </summary>
    internal sealed class LauncherRun : IDisposable
    {
        /// <summary>
        /// The test output folder, which also holds the built launcher, its libraries and
        /// Client.exe.
        /// </summary>
        private static readonly string BuildDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// A new GUID per run keeps concurrent or leftover runs apart.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
        public string Client { get { return Path.Combine(Root, "client"); } }
        public string Cdn { get { return Path.Combine(Root, "cdn"); } }
        public string Install { get { return Path.Combine(Root, "inst"); } }
        public string Posts { get { return Path.Combine(Root, "posts.txt"); } }
        public string Requests { get { return Path.Combine(Root, "requests.txt"); } }
        private readonly Process m_Server;

        public LauncherRun(int Version, int LauncherVersion, bool IsCdnDown = false)
        {
            Directory.CreateDirectory(Path.Combine(Client, "Data", "Sub"));
            Directory.CreateDirectory(Install);
            File.Copy(Path.Combine(BuildDir, "Client.exe"), Path.Combine(Client, "Client.exe"));
            File.WriteAllText(Path.Combine(Client, "Data", "Sub", "a.pak"), "chunk one data");
            // cdn.py's make step builds the CDN tree from the client folder at the given versions.
            Run("python3", Quote(Stub(), "make", Client, Cdn, Version.ToString(), LauncherVersion.ToString()));

            foreach (string Name in Directory.GetFiles(BuildDir).Select(Path.GetFileName)
                .Where(Name => Name.StartsWith("SuperRumble Launcher.exe") || Name.StartsWith("System.") || Name == "libkernel32.so"))
            {
                File.Copy(Path.Combine(BuildDir, Name), Path.Combine(Install, Name));
            }
            // Copies the running runtime binary under the launcher's name. Start runs this copy
            // with the exe path first, so every launcher command line contains Install, which
            // Dispose's pkill -f matches.
            File.Copy("/proc/self/exe", Path.Combine(Install, "SuperRumble Launcher"));

            int Port = FreePort();
            // FreePort releases its port, so a second free port has no listener and every CDN
            // request fails.
            int CdnPort = IsCdnDown ? FreePort() : Port;
            File.WriteAllText(Path.Combine(Install, "Config.ini"), string.Format(
                "[DEVELOP]\nCDNURL=http://127.0.0.1:{0}/\nLOGURL=http://127.0.0.1:{1}/log\n", CdnPort, Port));

            // exec replaces bash with python3, so m_Server.Kill stops the server itself; stderr
            // goes to Requests, which RequestCount scans.
            ProcessStartInfo Info = new ProcessStartInfo("bash", Quote("-c", "exec python3 \"$0\" serve \"$1\" \"$2\" \"$3\" 2> \"$4\"", Stub(), Cdn, Port.ToString(), Posts, Requests));
            Info.UseShellExecute = false;
            m_Server = Process.Start(Info);
            // Returns only once the server accepts connections.
            WaitFor(() => { try { new TcpClient("127.0.0.1", Port).Close(); return true; } catch (SocketException) { return false; } });
        }

        public string ExePath { get { return Path.Combine(Install, "SuperRumble Launcher.exe"); } }

        public Process Start(params string[] Args)
        {
            ProcessStartInfo Info = new ProcessStartInfo(Path.Combine(Install, "SuperRumble Launcher"), Quote(new[] { ExePath }.Concat(Args).ToArray()));
            Info.UseShellExecute = false;
            // MONO_IOMAP=all lets Mono resolve the launcher's backslash-joined and case-mismatched
            // paths.
            Info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(Info);
        }

        public string Read(params string[] PathInInstall)
        {
            string FilePath = Path.Combine(new[] { Install }.Concat(PathInInstall).ToArray());
            return File.Exists(FilePath) ? File.ReadAllText(FilePath) : null;
        }

        public int RequestCount(string UrlPath)
        {
            // Matches request lines by their URL-encoded path, e.g. "GET
            // /SuperRumble%20Launcher.exe ".
            return File.ReadAllLines(Requests).Count(Line => Line.Contains("\"GET /" + UrlPath + " "));
        }

        /// <summary>
        /// The leading 40 is the timeout in seconds; --sync waits for a visible window with exactly
        /// this title.
        /// </summary>
        private const string WindowSearch = "40 xdotool search --sync --onlyvisible --name \"^SuperRumble Launcher$\"";

        public void WaitForWindow()
        {
            Run("timeout", WindowSearch);
        }

        /// <summary>
        /// Clicks a point of the launcher window, in the form's coordinates.
        /// </summary>
        public void Click(int X, int Y)
        {
            // %1 refers to the first window found by the chained search.
            Run("timeout", string.Format(WindowSearch + " mousemove --window %1 {0} {1} click 1", X, Y));
        }

        /// <summary>
        /// Clicks OK on the message box once it shows, after BeforeOk. Message box titles are
        /// not searchable here, since Mono stores them as Latin-1 in WM_NAME.
        /// </summary>
        public void PressOk(Action BeforeOk = null)
        {
            const string Search = "40 xdotool search --sync --onlyvisible --name \"^OK$\"";
            // Waits for the box to appear first, so BeforeOk runs while it is on screen.
            Run("timeout", Search);
            if (BeforeOk != null)
            {
                BeforeOk();
            }
            Run("timeout", Search + " mousemove --window %1 5 5 click 1");
        }

        public static void WaitFor(Func<bool> Condition, int Seconds = 60)
        {
            Stopwatch Watch = Stopwatch.StartNew();
            while (Condition() == false)
            {
                // The condition is checked before the clock, so one already met returns at once;
                // otherwise it polls every 200 ms and throws after Seconds.
                if (Watch.Elapsed.TotalSeconds > Seconds)
                {
                    throw new TimeoutException("Condition not met in " + Seconds + " s");
                }
                Thread.Sleep(200);
            }
        }

        public void Dispose()
        {
            // Kills launcher and client processes, then waits until pgrep finds none, so no
            // process still holds files when the folder is deleted.
            Run("pkill", Quote("-KILL", "-f", Install));
            WaitFor(() => Run("pgrep", Quote("-f", Install)) != 0);
            m_Server.Kill();
            Directory.Delete(Root, true);
        }

        private static string Stub()
        {
            string Dir = BuildDir;
            // Walks up from the output folder until stubs/cdn.py is found.
            while (File.Exists(Path.Combine(Dir, "stubs", "cdn.py")) == false)
            {
                Dir = Path.GetDirectoryName(Dir);
            }
            return Path.Combine(Dir, "stubs", "cdn.py");
        }

        private static int FreePort()
        {
            // Port 0 makes the system pick a free port, which is read back and released.
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
            Listener.Stop();
            return Port;
        }

        private static string Quote(params string[] Args)
        {
            // Each argument is wrapped in double quotes, so paths with spaces stay one argument.
            return string.Join(" ", Args.Select(Arg => "\"" + Arg + "\""));
        }

        private static int Run(string FileName, string Arguments)
        {
            ProcessStartInfo Info = new ProcessStartInfo(FileName, Arguments);
            Info.UseShellExecute = false;
            using (Process Tool = Process.Start(Info))
            {
                // Blocks until the tool ends and returns its exit code, which WaitFor uses for
                // pgrep.
                Tool.WaitForExit();
                return Tool.ExitCode;
            }
        }
    }
}
