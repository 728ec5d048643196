/*
 * Drives one launcher session from start to game. It reads config overrides, fetches the version
 * files and replaces its own exe when the server's launcher is newer. Otherwise it compares the
 * client against the server's patch list, downloads what differs and reports the outcome to the
 * form through Complete. Steps chain through NextWork, so most steps start inside the step before
 * them; PATCH_PROCESS alone moves to a worker thread, which is why Complete checks InvokeRequired.
 * The install and temp folders set in InitPatch back every path helper, so Init must run before
 * anything else. The server versions kept in CheckLauncher are later written by RestartLauncher
 * and SaveVersion, and the patch and failed lists carry over to RetryFailedFile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using PatchToolLibrary;

namespace SuperRumble_Launcher
{
    /// <summary>
    /// Runs the patch flow. Each DEFINE work flag is one step: SetWork picks it and Work runs it,
    /// and a finished step sets the next and calls Work.
    /// </summary>
    public class LauncherWorker
    {
        /// <summary>
        /// The form that receives progress text and the final result; set by Init.
        /// </summary>
        private Launcher m_Launcher;
        /// <summary>
        /// Index 0 is the exe path; entries 1 and 2 are passed on to the client and also fill the
        /// ai and ss fields of error reports.
        /// </summary>
        private string[] m_Args;
        /// <summary>
        /// Current step, 0 until Init runs; Work does nothing for a value it has no case for.
        /// </summary>
        private int m_Work = 0;
        /// <summary>
        /// When set, CheckLauncher fetches the patch list even if the versions match, and
        /// IsPatchNeeded compares hashes for every listed file.
        /// </summary>
        private bool m_IsFileCheck = false;
        /// <summary>
        /// Written by every Complete call, so it always describes the latest result.
        /// </summary>
        private bool m_IsPatchFailed = false;

        private string m_InstallDir;
        private string m_TempDir;
        /// <summary>
        /// Defaults that InitPatch replaces with any non-empty DEVELOP entries from the config
        /// file.
        /// </summary>
        private string m_CDNUrl = DEFINE.CDNURL;
        private string m_LogUrl = DEFINE.LOGURL;

        /// <summary>
        /// Read from the downloaded copies in CheckLauncher; 0 when a file or key is missing.
        /// </summary>
        private int m_ServerVersion = 0;
        private int m_ServerLauncherVersion = 0;

        // 다운로드 대기 목록과 그 전체 크기, 실패한 파일 목록
        private List<Patch_Data> m_PatchList;
        /// <summary>
        /// Starts empty and is rebuilt only when a patch batch fails.
        /// </summary>
        private List<Patch_Data> m_FailedList = new List<Patch_Data>();
        /// <summary>
        /// Sum of DownloadSize over the current batch, used as the divisor for download progress.
        /// </summary>
        private long m_TotalSize = 0;

        public void SetFileCheck(bool IsFileCheck)
        {
            m_IsFileCheck = IsFileCheck;
        }

        public void SetWork(int Work)
        {
            m_Work = Work;
        }

        public void Init(Launcher InLauncher, string[] Args)
        {
            m_Launcher = InLauncher;
            m_Args = Args;
            // InitPatch runs at once and itself chains into the version download.
            NextWork(DEFINE.INIT_PATCH);
        }

        public void Work()
        {
            // Each download case names the step that runs once all of its files have arrived.
            switch (m_Work)
            {
                case DEFINE.INIT_PATCH:                 InitPatch(); break;
                case DEFINE.DOWNLOAD_LAUNCHER_VERSION:
                    m_Launcher.SetWorkTextValue("게임 버전을 확인중입니다");
                    // Both version files are fetched in one batch so CheckLauncher can compare
                    // launcher and client versions together.
                    Download(DEFINE.CHECK_LAUNCHER, DEFINE.LAUNCHER_VERSION_FILE, DEFINE.VERSION_FILE);
                    break;
                case DEFINE.CHECK_LAUNCHER:             CheckLauncher(); break;
                case DEFINE.DOWNLOAD_LAUNCHER:
                    m_Launcher.SetWorkTextValue("런처를 업데이트 중입니다");
                    // The new exe lands in the temp folder; RESTART_LAUNCHER moves it into place.
                    Download(DEFINE.RESTART_LAUNCHER, DEFINE.SuperRumbleLauncher);
                    break;
                case DEFINE.RESTART_LAUNCHER:           RestartLauncher(); break;
                case DEFINE.DOWNLOAD_PATCHLIST:
                    Download(DEFINE.PATCH_PROCESS, DEFINE.PATCH_FILELIST);
                    break;
                // Work returns at once here, so the form stays responsive while PatchProcess
                // checks files.
                case DEFINE.PATCH_PROCESS:              new Thread(PatchProcess).Start(); break;
                case DEFINE.RUN_CLINET:                 RunClient(); break;
            }
        }

        private void NextWork(int Step)
        {
            SetWork(Step);
            Work();
        }

        private string InstallFile(string Name)
        {
            // Plain backslash join, e.g. C:\Game and "Log" give C:\Game\Log.
            return m_InstallDir + @"\" + Name;
        }

        private string TempFile(string Name)
        {
            return m_TempDir + @"\" + Name;
        }

        /// <summary>
        /// A missing or unreadable value counts as 0.
        /// </summary>
        private static int ReadVersion(string FilePath, string Key)
        {
            int Version = 0;
            // TryParse leaves 0 on failure, e.g. "12" reads as 12 while "" or "abc" read as 0.
            int.TryParse(TextReadWrite.GetPrivateProfileFromString(DEFINE.PATCH_MGR_SECTION, Key, FilePath), out Version);
            return Version;
        }

        private void InitPatch()
        {
            m_InstallDir = Application.StartupPath;
            m_TempDir = InstallFile("PatchTemp");

            string LogDir = InstallFile("Log");
            // The log folder must exist before SetupFileLog points at it; CreateDirectory does
            // nothing if it is already there.
            Directory.CreateDirectory(LogDir);
            PatchToolLog.SetupFileLog(LogDir);

            // This path is written by an earlier RestartLauncher; it is empty when there was no
            // self-update, and then nothing is deleted.
            string OldLauncher = TextReadWrite.GetPrivateProfileFromString(DEFINE.PATCH_MGR_SECTION, DEFINE.OLD_LAUNCHER_PATH, InstallFile(DEFINE.PM_CONFIG));
            if (OldLauncher.Length > 0)
            {
                FileUtillity.DeleteFile(OldLauncher);
            }

            // Each DEVELOP entry overrides its default only when non-empty, so a missing config
            // keeps the built-in addresses.
            string DevelopCDN = TextReadWrite.GetPrivateProfileFromString(DEFINE.DEVELOPINI_KEY, DEFINE.DEVELOPINI_CDN, InstallFile(DEFINE.PM_CONFIG));
            if (DevelopCDN.Length > 0)
            {
                m_CDNUrl = DevelopCDN;
            }
            string DevelopLog = TextReadWrite.GetPrivateProfileFromString(DEFINE.DEVELOPINI_KEY, DEFINE.DEVELOPINI_LOGURL, InstallFile(DEFINE.PM_CONFIG));
            if (DevelopLog.Length > 0)
            {
                m_LogUrl = DevelopLog;
            }

            // Download writes into this folder, so it has to exist before the first download step.
            Directory.CreateDirectory(m_TempDir);
            NextWork(DEFINE.DOWNLOAD_LAUNCHER_VERSION);
        }

        /// <summary>
        /// Fetches the files from the CDN into the temporary folder, then runs NextStep. Any failed
        /// file ends the run in FAIL_DOWNLOAD once the queue is drained.
        /// </summary>
        private void Download(int NextStep, params string[] Files)
        {
            // A new downloader per call keeps handlers from earlier batches from firing again.
            URLDownloader Downloader = new URLDownloader();
            Downloader.InitURLDownload();
            foreach (string File in Files)
            {
                Downloader.AddDownloadFile(m_CDNUrl + File, TempFile(File));
            }

            // Accumulates across the whole batch: one failed file fails the step, but only after
            // the queue is drained.
            bool IsFailed = false;
            Downloader.URLDonwloadProgress += (Sender, Recevice, Total, Count, TotalCount) =>
            {
                if (Total > 0)
                {
                    // E.g. 300 of 1200 bytes gives 25; the guard skips the division when the total
                    // is unknown (0).
                    m_Launcher.SetProgrebarValue(Launcher.LAUNCHER_WORK.LAUNCHER_DOWNLOAD, (int)(Recevice * 100 / Total));
                }
                // With 3 files and Count 1 still queued, the label shows "2 / 3".
                m_Launcher.SetLabelBlockValue(Launcher.LAUNCHER_WORK.LAUNCHER_DOWNLOAD, string.Format("{0} / {1}", TotalCount - Count, TotalCount));
            };
            Downloader.URLDonwloadCompleted += (Sender, IsCancelled, Error, Count) =>
            {
                if (Error != null || IsCancelled)
                {
                    IsFailed = true;
                    // The code takes Count as files still queued: with two files, Count 1 names
                    // Files[0] and Count 0 names Files[1].
                    PatchToolLog.Send(string.Format("Download Failed - {0} : {1}", Files[Files.Length - 1 - Count], Error != null ? Error.Message : "Cancelled"), true, true);
                }
                // More files are queued, so the batch result is decided only on the last
                // completion.
                if (Count > 0)
                {
                    return;
                }
                if (IsFailed)
                {
                    Complete(Launcher.LAUNCHER_RESULT.FAIL_DOWNLOAD);
                }
                else
                {
                    // The next step runs from inside this callback.
                    NextWork(NextStep);
                }
            };
            Downloader.DownloadLoop();
        }

        private void CheckLauncher()
        {
            // Server values come from the temp copies and local values from the install folder. A
            // missing local file reads as 0, so with a server launcher version of 0 no self-update
            // happens.
            m_ServerLauncherVersion = ReadVersion(TempFile(DEFINE.LAUNCHER_VERSION_FILE), DEFINE.LAUNCERVERSION);
            m_ServerVersion = ReadVersion(TempFile(DEFINE.VERSION_FILE), DEFINE.VersionCMD);
            int LocalLauncherVersion = ReadVersion(InstallFile(DEFINE.LAUNCHER_VERSION_FILE), DEFINE.LAUNCERVERSION);
            int LocalVersion = ReadVersion(InstallFile(DEFINE.VERSION_FILE), DEFINE.VersionCMD);
            PatchToolLog.Send(string.Format("Launcher Version {0} / {1}, Client Version {2} / {3}", LocalLauncherVersion, m_ServerLauncherVersion, LocalVersion, m_ServerVersion));

            // The launcher is updated before the client. The client check uses !=, so a server
            // version below the local one also fetches the patch list.
            if (m_ServerLauncherVersion > LocalLauncherVersion)
            {
                NextWork(DEFINE.DOWNLOAD_LAUNCHER);
            }
            else if (m_IsFileCheck || m_ServerVersion != LocalVersion)
            {
                NextWork(DEFINE.DOWNLOAD_PATCHLIST);
            }
            else
            {
                // Versions match and no file check was asked for, so no list is downloaded.
                Complete(Launcher.LAUNCHER_RESULT.SUCCESS_RESULT);
            }
        }

        /// <summary>
        /// The running exe is moved aside, since it cannot be deleted while it runs; the next start
        /// deletes it through OLD_LAUNCHER_PATH.
        /// </summary>
        private void RestartLauncher()
        {
            string ExePath = Application.ExecutablePath;
            string OldPath = ExePath + ".old";
            // Clears a leftover .old, since File.Move throws when the destination already exists.
            FileUtillity.DeleteFile(OldPath);
            File.Move(ExePath, OldPath);
            // The downloaded exe takes the running exe's path.
            File.Move(TempFile(DEFINE.SuperRumbleLauncher), ExePath);

            // Records the old path for the next InitPatch to delete. Saving the new launcher
            // version keeps the restarted launcher from downloading itself again.
            TextReadWrite.WritePrivateProfileFromString(DEFINE.PATCH_MGR_SECTION, DEFINE.OLD_LAUNCHER_PATH, OldPath, InstallFile(DEFINE.PM_CONFIG));
            TextReadWrite.WritePrivateProfileFromInt(DEFINE.PATCH_MGR_SECTION, DEFINE.LAUNCERVERSION, m_ServerLauncherVersion, InstallFile(DEFINE.LAUNCHER_VERSION_FILE));

            // The form closes first, so this launcher is gone by the time the new one looks for
            // a running launcher.
            Application.Exit();
            // An empty fallback means a launcher started without arguments restarts without any.
            Process.Start(ExePath, ArgumentLine(string.Empty));
        }

        /// <summary>
        /// The launcher's own arguments after the exe path, each quoted, or NoArguments when there are none.
        /// </summary>
        private string ArgumentLine(string NoArguments)
        {
            // A length of 1 or less means only the exe path is present.
            if (m_Args.Length <= 1)
            {
                return NoArguments;
            }
            // E.g. {exe, account, session key} gives "account" "session key", with the space kept
            // inside one argument.
            return string.Join(" ", m_Args.Skip(1).Select(Arg => "\"" + Arg + "\""));
        }

        /// <summary>
        /// An entry needs patching when its file is missing; with CheckHash also when the file's
        /// hash differs, otherwise also when the entry is newer than LocalVersion.
        /// </summary>
        private bool IsPatchNeeded(Patch_Data Data, bool CheckHash, int LocalVersion)
        {
            // The list's relative file name is joined to the install folder.
            string FilePath = InstallFile(Data.GetData(PATCH_INDEX.Patch_FileName));
            if (File.Exists(FilePath) == false)
            {
                return true;
            }
            if (CheckHash)
            {
                string Hash = FileUtillity.ComputeMD5Hash_File(FilePath);
                // An empty hash counts as a match; otherwise any difference from the list's hash
                // marks the file.
                return Hash.Length > 0 && Hash != Data.GetData(PATCH_INDEX.Patch_MD5Hash);
            }
            // The version must parse as an int or int.Parse throws; e.g. an entry at 4 with local
            // 3 is needed, and one at 3 with local 3 is not.
            return int.Parse(Data.GetData(PATCH_INDEX.Patch_Version)) > LocalVersion;
        }

        /// <summary>
        /// Runs off the form's thread, so the check of a large client keeps the window responsive.
        /// </summary>
        private void PatchProcess()
        {
            m_Launcher.SetWorkTextValue("게임 파일을 확인중입니다");
            // This is the list file fetched into the temp folder by DOWNLOAD_PATCHLIST.
            List<Patch_Data> ReadList = TextReadWrite.ReadPatchTextFile(TempFile(DEFINE.PATCH_FILELIST));
            int LocalVersion = ReadVersion(InstallFile(DEFINE.VERSION_FILE), DEFINE.VersionCMD);
            List<Patch_Data> PatchList = new List<Patch_Data>();
            for (int i = 0; i < ReadList.Count; ++i)
            {
                m_Launcher.SetLabelBlockValue(Launcher.LAUNCHER_WORK.LAUNCHER_FILECHECK, string.Format("{0} / {1}", i + 1, ReadList.Count));
                // E.g. the 3rd of 4 entries shows 75; an empty list never enters the loop, so
                // there is no division by zero.
                m_Launcher.SetProgrebarValue(Launcher.LAUNCHER_WORK.LAUNCHER_FILECHECK, (i + 1) * 100 / ReadList.Count);
                if (IsPatchNeeded(ReadList[i], m_IsFileCheck, LocalVersion))
                {
                    PatchList.Add(ReadList[i]);
                }
            }

            // Nothing to fetch, so the run succeeds without starting FTP.
            if (PatchList.Count == 0)
            {
                Complete(Launcher.LAUNCHER_RESULT.SUCCESS_RESULT);
                return;
            }
            DownloadPatch(PatchList);
        }

        private void DownloadPatch(List<Patch_Data> PatchList)
        {
            m_Launcher.SetWorkTextValue("패치 파일을 다운로드 중입니다");
            // Kept so the failure handler can recheck exactly this batch.
            m_PatchList = PatchList;
            // A non-numeric size makes long.Parse throw.
            m_TotalSize = PatchList.Sum(Data => long.Parse(Data.GetData(PATCH_INDEX.Patch_DownloadSize)));

            FTPManager Manager = new FTPManager();
            // Empty user name and password; files are written under the install folder.
            Manager.Init(m_CDNUrl, "", "", m_InstallDir);
            Manager.OnUpdateDownload += (DownloadSize) =>
            {
                if (m_TotalSize > 0)
                {
                    // E.g. 512 of 2048 bytes gives 25; the guard covers a batch whose sizes sum to
                    // 0.
                    m_Launcher.SetProgrebarValue(Launcher.LAUNCHER_WORK.LAUNCHER_DOWNLOAD, (int)(DownloadSize * 100 / m_TotalSize));
                }
                m_Launcher.SetLabelBlockValue(Launcher.LAUNCHER_WORK.LAUNCHER_DOWNLOAD, string.Format("{0} / {1}", DownloadSize, m_TotalSize));
            };
            Manager.OnFTPWorkComplete += (Result) =>
            {
                if (Result == FTPManager.FTPResult.FTPResult_Success)
                {
                    Complete(Launcher.LAUNCHER_RESULT.SUCCESS_RESULT);
                    return;
                }
                // Every entry of the batch is rechecked by hash (the version argument is unused
                // when CheckHash is true). Only files still missing or differing are kept for
                // RetryFailedFile.
                m_FailedList = m_PatchList.Where(Data => IsPatchNeeded(Data, true, 0)).ToList();
                Complete(Launcher.LAUNCHER_RESULT.FAIL_FILECHECK);
            };
            foreach (Patch_Data Data in PatchList)
            {
                Manager.AddWaitData(Data);
            }
            Manager.DownloadStart();
        }

        /// <summary>
        /// PatchComplete may show a MessageBox, so it always runs on the form's thread.
        /// </summary>
        private void Complete(Launcher.LAUNCHER_RESULT Result)
        {
            // Set before PatchComplete runs, so CheckPatchFailed already reflects this result.
            m_IsPatchFailed = Result != Launcher.LAUNCHER_RESULT.SUCCESS_RESULT;
            if (m_Launcher.InvokeRequired)
            {
                // Invoke blocks this thread until the form's thread has run PatchComplete.
                m_Launcher.Invoke(new Action<Launcher.LAUNCHER_RESULT>(m_Launcher.PatchComplete), Result);
            }
            else
            {
                m_Launcher.PatchComplete(Result);
            }
        }

        public void SaveVersion()
        {
            // Written to the install folder's version file; the tests watch this file to know
            // patching has ended.
            TextReadWrite.WritePrivateProfileFromInt(DEFINE.PATCH_MGR_SECTION, DEFINE.VersionCMD, m_ServerVersion, InstallFile(DEFINE.VERSION_FILE));
        }

        public void RetryFailedFile()
        {
            // Only files left over from the last failed batch are queued again.
            DownloadPatch(m_FailedList);
        }

        public bool CheckPatchFailed()
        {
            return m_IsPatchFailed;
        }

        private void RunClient()
        {
            string ClientPath = InstallFile(DEFINE.CLIENT_FILE);
            // Without the client exe, a message is shown and the launcher stays open.
            if (File.Exists(ClientPath) == false)
            {
                m_Launcher.ErrorMessageBox("게임 실행 파일을 찾을 수 없습니다. 무결성 검사를 실행해주세요");
                return;
            }
            m_Launcher.SetWorkTextValue("게임을 실행합니다");
            // The client receives the launcher's own arguments, or DEFINE.PATCHER_AUTH alone when
            // there are none.
            Process.Start(ClientPath, ArgumentLine(DEFINE.PATCHER_AUTH));
            Application.Exit();
        }

        /// <summary>
        /// Posts one report as JSON to the log address. A failed post is only written to the
        /// console, so closing goes on.
        /// </summary>
        public void SendErrorLog(int st, string msg)
        {
            LogClass Log = new LogClass();
            Log.st = st;
            Log.msg = msg;
            // These stay null when the launcher was started with fewer arguments.
            Log.ai = m_Args.Length > 1 ? m_Args[1] : null;
            Log.ss = m_Args.Length > 2 ? m_Args[2] : null;
            try
            {
                using (WebClient Client = new WebClient())
                {
                    Client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    Client.UploadString(m_LogUrl, new JavaScriptSerializer().Serialize(Log));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(string.Format("Send Error Log Failed - {0}", e.Message));
            }
        }

        public void ReleaseWoker()
        {
            // Removes the downloaded files; a test checks that PatchTemp is gone after closing.
            FileUtillity.DeleteDirectory(m_TempDir);
        }
    }
}
