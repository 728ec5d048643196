/*
 * Each test builds a fresh LauncherRun, starts the launcher process and judges it only by its
 * traces: files in the install folder, requests and posts the local server records, message boxes
 * and process exits. The server version appearing in the install's Version.ini is treated as the
 * sign that patching is done. Tests that need a second phase click the window or restart the
 * launcher against the same folders.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace SuperRumble_Launcher.Tests
{
    /// <summary>
    /// The launcher's jobs, run as a user runs them: the built exe started under Mono against the
    /// CDN and log stand-ins. Points are in the form's coordinates (Launcher.Designer.cs).
    /// </summary>
    public class LauncherJobTests
    {
        /// <summary>
        /// Form coordinates of the Start button row; SettingX lies on the same row.
        /// </summary>
        private const int StartX = 850, ButtonY = 530, SettingX = 952;

        private static void WaitForPatched(LauncherRun Run, string Version)
        {
            // A missing file becomes "", so an unfinished run keeps polling instead of throwing.
            LauncherRun.WaitFor(() => (Run.Read("Version.ini") ?? "").Contains("VERSION=" + Version));
            // Gives the launcher a short margin after the version is written, before the test
            // reads files or clicks.
            System.Threading.Thread.Sleep(500);
        }

        [Fact]
        public void FirstStart_DownloadsEveryListedFile_AndSavesVersion()
        {
            // Client version 3 and launcher version 0, so the local launcher (read as 0) is not
            // older and no self-update runs.
            using (LauncherRun Run = new LauncherRun(3, 0))
            {
                Run.Start();
                WaitForPatched(Run, "3");

                // The downloaded client must match the source byte for byte.
                Assert.Equal(File.ReadAllBytes(Path.Combine(Run.Client, "Client.exe")), File.ReadAllBytes(Path.Combine(Run.Install, "Client.exe")));
                Assert.Equal("chunk one data", Run.Read("Data", "Sub", "a.pak"));
            }
        }

        [Fact]
        public void NewerLauncherOnCdn_ReplacesExe_AndComesBackUpOnce()
        {
            // Server launcher version 2 is above the local 0, so a self-update runs first.
            using (LauncherRun Run = new LauncherRun(3, 2))
            {
                // One extra byte makes the CDN copy distinguishable from the installed exe.
                byte[] NewExe = File.ReadAllBytes(Run.ExePath).Concat(new byte[] { 0 }).ToArray();
                File.WriteAllBytes(Path.Combine(Run.Cdn, "SuperRumble Launcher.exe"), NewExe);
                Run.Start();
                WaitForPatched(Run, "3");

                Assert.Equal(NewExe, File.ReadAllBytes(Run.ExePath));
                Assert.Contains("LauncherVersion=2", Run.Read("LauncherVersion.ini"));
                // The restarted launcher's InitPatch deleted the moved-aside exe.
                Assert.False(File.Exists(Run.ExePath + ".old"));
                // A single request shows that the restarted launcher found version 2 saved and did
                // not update again.
                Assert.Equal(1, Run.RequestCount("SuperRumble%20Launcher.exe"));
            }
        }

        [Fact]
        public void CheckFiles_MendsAChangedFile()
        {
            using (LauncherRun Run = new LauncherRun(3, 0))
            {
                Run.Start();
                WaitForPatched(Run, "3");
                // Same version but changed content, which a normal start would not notice.
                File.WriteAllText(Path.Combine(Run.Install, "Data", "Sub", "a.pak"), "chunk two data");

                // The test relies on a click at SettingX followed by Start to run the hash check
                // that restores the file.
                Run.Click(SettingX, ButtonY);
                Run.Click(StartX, ButtonY);

                LauncherRun.WaitFor(() => Run.Read("Data", "Sub", "a.pak") == "chunk one data");
            }
        }

        [Fact]
        public void Start_RunsClientWithLauncherArguments_OrTheNoLoginMark()
        {
            using (LauncherRun Run = new LauncherRun(3, 0))
            {
                // The second argument contains a space, to check that quoting keeps it whole.
                Process Launcher = Run.Start("account", "session key");
                WaitForPatched(Run, "3");
                Run.Click(StartX, ButtonY);
                LauncherRun.WaitFor(() => Run.Read("ClientArgs.txt") != null);
                // The client writes one argument per line, so two lines show two arguments with
                // the space kept.
                Assert.Equal("account\nsession key\n", Run.Read("ClientArgs.txt"));
                // The launcher exits after starting the client.
                Assert.True(Launcher.WaitForExit(20000));

                File.Delete(Path.Combine(Run.Install, "ClientArgs.txt"));
                Run.Start();
                // Clicks again every 2 s, since the window may not accept Start yet on the first
                // click.
                LauncherRun.WaitFor(() =>
                {
                    Run.Click(StartX, ButtonY);
                    System.Threading.Thread.Sleep(2000);
                    return Run.Read("ClientArgs.txt") != null;
                });
                Assert.Equal("DSR_LUANCHER_NOT_LOGIN\n", Run.Read("ClientArgs.txt"));
            }
        }

        [Fact]
        public void CdnDown_FailsDownload_AndSendsCriticalLinesOnClose()
        {
            // The CDN points at a port with no listener, so downloads fail while log posts still
            // reach the server.
            using (LauncherRun Run = new LauncherRun(3, 0, IsCdnDown: true))
            {
                Process Launcher = Run.Start("account", "session");
                Run.WaitForWindow();
                // Leaves time for both version downloads to fail.
                System.Threading.Thread.Sleep(2000);

                Run.Click(978, 19);
                Run.PressOk();
                Assert.True(Launcher.WaitForExit(20000));

                string[] Posts = File.ReadAllLines(Run.Posts);
                // One post per failed file, in queue order, sent only once the window is closed.
                Assert.Equal(2, Posts.Length);
                Assert.StartsWith("{\"st\":3,\"ai\":\"account\",\"ss\":\"session\",\"msg\":\"Download Failed - LauncherVersion.ini : ", Posts[0]);
                Assert.Contains("Download Failed - Version.ini : ", Posts[1]);
                Assert.False(Directory.Exists(Path.Combine(Run.Install, "PatchTemp")));
            }
        }
    

        [Fact]
        public void NormalStart_PatchesMissingAndNewerFilesOnly()
        {
            using (LauncherRun Run = new LauncherRun(3, 0))
            {
                // CDN version 4 against local 3 takes the normal, hash-free path.
                File.WriteAllText(Path.Combine(Run.Cdn, "Version.ini"), "[PATCHMANAGER]\nVERSION=4\n");
                File.WriteAllText(Path.Combine(Run.Install, "Version.ini"), "[PATCHMANAGER]\nVERSION=3\n");
                Directory.CreateDirectory(Path.Combine(Run.Install, "Data", "Sub"));
                File.WriteAllText(Path.Combine(Run.Install, "Data", "Sub", "a.pak"), "local change");
                Run.Start();
                WaitForPatched(Run, "4");

                Assert.True(File.Exists(Path.Combine(Run.Install, "Client.exe")));
                // a.pak is expected untouched, which holds as long as its list entry is not newer
                // than the local version 3.
                Assert.Equal("local change", Run.Read("Data", "Sub", "a.pak"));
            }
        }

        [Fact]
        public void FailedFile_IsDownloadedAgainAlone_WhenTheUserRetries()
        {
            using (LauncherRun Run = new LauncherRun(3, 0))
            {
                string Pak = Path.Combine(Run.Cdn, "Data", "Sub", "a.pak");
                // a.pak is missing on the CDN, so the first batch fails on it.
                File.Move(Pak, Pak + ".away");
                Run.Start();

                // The file is restored while the message box is up; the test expects confirming it
                // to lead to a retry.
                Run.PressOk(() => File.Move(Pak + ".away", Pak));
                WaitForPatched(Run, "3");

                Assert.Equal("chunk one data", Run.Read("Data", "Sub", "a.pak"));
                // Client.exe is requested once, since the retry fetches only the failed file.
                Assert.Equal(1, Run.RequestCount("Client.exe"));
            }
        }

        [Fact]
        public void SecondStart_SaysAlreadyRunning_AndExits()
        {
            using (LauncherRun Run = new LauncherRun(3, 0))
            {
                Process First = Run.Start();
                WaitForPatched(Run, "3");
                // Started while the first launcher is still running.
                Process Second = Run.Start();

                Run.PressOk();
                Assert.True(Second.WaitForExit(20000));
                Assert.False(First.HasExited);
            }
        }
    }
}
