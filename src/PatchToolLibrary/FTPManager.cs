/*
 * Downloads a queue of patch files over FTP one at a time through a single WebClient, retrying a
 * failed transfer on a timer. Callers queue entries with AddWaitData. DownloadStart then moves
 * them into the work list and requests the first transfer. From there each WebClient completion
 * event starts the next transfer, so control passes from callback to callback rather than through
 * a loop. The batch ends by raising OnFTPWorkComplete with success or failure, and progress events
 * report a running byte total through OnUpdateDownload.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Timers;
using System.ComponentModel;

namespace PatchToolLibrary
{

    class FTPManager
    {
        public enum FTPResult
        {
            FTPResult_Success = 0,
            FTPResult_Failed
        }

        public delegate void FTPWorkComplete(FTPResult Result);
        public delegate void UpdateDownloadSpeed(long DownloadSpeed);

        public event FTPWorkComplete OnFTPWorkComplete;
        public event UpdateDownloadSpeed OnUpdateDownload;
        /// <summary>
        /// Patch entries of the running batch not yet started; CreateSubList removes each one as
        /// its download begins.
        /// </summary>
        List<Patch_Data> WorkDatas = new List<Patch_Data>();
        /// <summary>
        /// Relative file paths of the current entry; the head is the file in flight, and the
        /// completion handler removes it only on success.
        /// </summary>
        List<string> SubWorkList = new List<string>();
        /// <summary>
        /// Entries queued by AddWaitData; they join the work list only at the next DownloadStart.
        /// </summary>
        List<Patch_Data> WaitDatas = new List<Patch_Data>();
        int TotalCount = 0;
        /// <summary>
        /// Bytes of files fully received in this batch, added to the live count so progress reports
        /// keep growing across files.
        /// </summary>
        long TotalSteamSize = 0;
        string UserID = "";
        string UserPassward = "";
        string FTPUrl = "";
        string LocalDir = "";
        /// <summary>
        /// Retries made for the current file; reset after each successful file and at each batch
        /// start.
        /// </summary>
        int RetryCount = 0;
        bool IsSuccess = true;

        /// <summary>
        /// One client serves every transfer, so only one async download runs at a time and the
        /// handlers hooked in the constructor see all of them.
        /// </summary>
        WebClient FTPClient = new WebClient();
        System.Timers.Timer RetryTimer;

        string CurrentPath;
        string CurrentFile = "";

        public FTPManager()
        {
            // This sets the protocol for the whole process, not just this client.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            FTPClient.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFileCompletedEventHandler);
            FTPClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChanged);
            // NoCacheNoStore sends each request to the server instead of serving a cached copy.
            FTPClient.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
        }

        public void Init(string InFTPUrl,string InUserID , string InPassword,string InLocalDir)
        {
            FTPUrl = string.Format(InFTPUrl);
            UserID = InUserID;
            UserPassward = InPassword;
            LocalDir = InLocalDir;
        }

        void InitParams()
        {
            TotalSteamSize = 0;
            RetryCount = 0;
            IsSuccess = true;
        }

        /// <summary>
        /// True only while entries beyond the file in flight remain queued, since CreateSubList
        /// removes each entry from WorkDatas as its download begins; while the last file of a batch
        /// is still downloading this already reports false.
        /// </summary>
        public bool IsWork()
        {
            PatchToolLog.Send(string.Format("FTP Is Work - {0}", (WorkDatas.Count > 0)), false);
            if (WorkDatas.Count > 0)
            {
                return true;
            }

            return false;
        }

        private bool IsWaitData()
        {
            PatchToolLog.Send(string.Format("FTP Is Wait Data - {0}", (WaitDatas.Count > 0)), false);
            if (WaitDatas.Count > 0)
            {
                return true;
            }

            return false;
        }

        public bool IsSuccessed()
        {
            return IsSuccess;
        }

        /// <summary>
        /// Appends every waiting entry to the work list and records the batch size for the
        /// [done/total] log; with three entries, finishing the first logs [1/3] because two remain
        /// in WorkDatas.
        /// </summary>
        void DataCopyWaitToWork()
        {
            foreach (Patch_Data Data in WaitDatas)
            {
                WorkDatas.Add(Data);
                PatchToolLog.Send(string.Format("FTP Is Copy Work Filename - {0}", Data.GetData(PATCH_INDEX.Patch_FileName)), false);
            }

            WaitDatas.Clear();
            TotalCount = WorkDatas.Count;
        }

        void Puase()
        {

        }

        public void AddWaitData(Patch_Data AddData)
        {
            WaitDatas.Add(AddData);
            PatchToolLog.Send(string.Format("FTP Is Wait Data Add - {0}", AddData.GetData(PATCH_INDEX.Patch_FileName)));
        }

        /// <summary>
        /// Puts the entry's file name on SubWorkList and drops the head of WorkDatas, so callers
        /// pass WorkDatas[0].
        /// </summary>
        void CreateSubList(Patch_Data Data)
        {
            CurrentFile = Data.GetData(PATCH_INDEX.Patch_FileName);
            PatchToolLog.Send("Create Sub List",false);

            SubWorkList.Add(Data.GetData(PATCH_INDEX.Patch_FileName));
            PatchToolLog.Send(string.Format("Create Sub List No Zip - {0}", Data.GetData(PATCH_INDEX.Patch_FileName)),false);

            WorkDatas.RemoveAt(0);
        }

        bool FTPExistsDirectory(string url)
        {
            FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(FTPUrl + url);
            if(request != null)
            {
                request.Credentials = new NetworkCredential(UserID, UserPassward);
                request.Method = WebRequestMethods.Ftp.ListDirectory;


                try
                {
                    using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                    {
                        response.Close();
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
              
            }
            return false;
        }

        bool FTPCreateDirectory(string url)
        {
            string[] urls = url.Split('/');
            string CreateUrl = FTPUrl;
            
            foreach(string Path in urls)
            {
                if(Path.Length > 0)
                {
                    CreateUrl = CreateUrl + "/" +Path;
                    if(FTPExistsDirectory(CreateUrl) == false)
                    {
                        FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(CreateUrl);
                        request.Credentials = new NetworkCredential(UserID, UserPassward);
                        request.Method = WebRequestMethods.Ftp.MakeDirectory;

                        try
                        {
                            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                            {
                                response.Close();
                            }
                        }
                        catch (WebException)
                        {
                        }
                    }
                }
                
            }
            return false;

        }
        /// <summary>
        /// Returns false and does nothing when entries are still queued or nothing waits. Otherwise
        /// it builds a fresh retry timer, moves the waiting entries in, resets the counters and
        /// requests the first file. True means only that the first transfer was requested; the
        /// outcome arrives later through OnFTPWorkComplete.
        /// </summary>
        public bool DownloadStart()
        {
            if(IsWork()== true)
            {
                return false;
            }
            if(IsWaitData() == false)
            {
                return false;
            }

            // Disposing the previous batch's timer keeps its Elapsed handler from firing into the
            // new batch.
            if(RetryTimer != null)
            {
                RetryTimer.Stop();
                RetryTimer.Dispose();
                RetryTimer = null;
            }

            RetryTimer = new System.Timers.Timer();
            RetryTimer.Interval = DEFINE.RetryInterval;
            RetryTimer.Elapsed += new ElapsedEventHandler(RetryDownalodDElapsed);

            // The work list must be filled before CreateSubList reads WorkDatas[0], and the
            // counters must be reset before the first progress event adds to TotalSteamSize.
            DataCopyWaitToWork();
            InitParams();
            CreateSubList(WorkDatas[0]);
            DownloadFTP(SubWorkList[0]);
            return true;
        }

        /// <summary>
        /// Requests the async download of one relative path. Backslashes become slashes for the
        /// URL, the local target is LocalDir plus the same path, and missing parent folders are
        /// created first. For LocalDir C:\Patch and path Data\a.pak, the file goes to
        /// C:\Patch\Data\a.pak.
        /// </summary>
        bool DownloadFTP(string InDir)
        {
            if (SubWorkList.Count <= 0)
                return false;

            CurrentPath = InDir;

            string URLDir = FTPUrl + CurrentPath.Replace('\\', '/');
            string localDir = LocalDir + @"\" + CurrentPath;

            FileUtillity.CreateDirectory(LocalDir, CurrentPath);

            PatchToolLog.Send(string.Format("url - {0}, local - {1}", URLDir, localDir), false);

            PatchToolLog.Send(string.Format("Request File - {0}", localDir));

            FTPClient.Credentials = new NetworkCredential(UserID, UserPassward);

            // While a transfer is running, no second download is started; the request is only
            // logged.
            if (FTPClient.IsBusy)
            {
                PatchToolLog.Send("FTP To Busy", false);
            }
            else
            {
                FTPClient.DownloadFileAsync(new Uri(URLDir), localDir);
            }
            return true;
        }
        /// <summary>
        /// Runs after each transfer. An error within the retry budget arms the timer, and an error
        /// past it abandons the batch. A success drops the finished path and starts the next path,
        /// then the next entry, and raises the success event when nothing is left.
        /// </summary>
        void DownloadFileCompletedEventHandler(object sender, AsyncCompletedEventArgs EvenArgs)
        {
            if (EvenArgs.Error != null)
            {
                // With DEFINE.RetryCount 2, failures at counts 0, 1 and 2 each schedule a retry,
                // so a file gets four attempts before the batch fails.
                if (RetryCount <= DEFINE.RetryCount)
                {
                    // Returning here leaves the failed path at the head of SubWorkList, where the
                    // timer handler picks it up again.
                    RetryTimer.Start();
                    return;
                }
                else
                {
                    IsSuccess = false;
                    PatchToolLog.Send(string.Format("FTP Failed Error log : {1} - {0}", EvenArgs.Error.Message, CurrentPath), true, true);
                    RetryTimer.Stop();
                    // The batch ends here, so its remaining files do not hold up the next one.
                    SubWorkList.Clear();
                    WorkDatas.Clear();
                    OnFTPWorkComplete(FTPResult.FTPResult_Failed);
                    return;
                }
            }

            // Only a successful transfer removes its path, so a retried file keeps its place.
            SubWorkList.RemoveAt(0);
            RetryCount = 0; // 성공시 초기화 

            if (SubWorkList.Count > 0)
            {
                DownloadFTP(SubWorkList[0]);
                return;
            }

            // TotalCount minus the entries still queued gives the number finished, including the
            // one just done.
            PatchToolLog.Send(string.Format("Download Complete File - {0} [{1}/{2}]", CurrentFile, TotalCount - WorkDatas.Count, TotalCount),true,false);

            if (WorkDatas.Count > 0)      // 현재 작업되어지고 있음 다음 패치 데이터 불러옴
            {
                CreateSubList(WorkDatas[0]);
                DownloadFTP(SubWorkList[0]);
                return;
            }

            PatchToolLog.Send("FTP Download Complete",true);
            if (OnFTPWorkComplete != null)
            {
                OnFTPWorkComplete(FTPResult.FTPResult_Success);
            }
        }

        /// <summary>
        /// Timers.Timer repeats by default, so it is stopped first to make each Start yield a
        /// single retry; Elapsed runs on a thread-pool thread.
        /// </summary>
        void RetryDownalodDElapsed(Object Sender, ElapsedEventArgs Arge)
        {

            RetryTimer.Stop();
            RetryCount += 1;
            DownloadFTP(SubWorkList[0]);
        }
        
        /// <summary>
        /// Reports a byte count, not a rate: the finished files' total plus the bytes received so
        /// far for the current file.
        /// </summary>
        void CurrentDownloadSpeed(long TotalDownByte)
        {
            if(OnUpdateDownload != null)
            {
                OnUpdateDownload(TotalSteamSize + TotalDownByte);
            }
        }

        /// <summary>
        /// A file's 100% event adds its full size to the total instead of reporting. Earlier events
        /// report the total plus the bytes received so far, so after a 1000-byte file, 300 bytes
        /// into the next one reports 1300. When the server gives no size, TotalBytesToReceive is
        /// not positive and that file is never added to the total.
        /// </summary>
        void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs ProgEvent)
        {
            if(ProgEvent.TotalBytesToReceive > 0 && ProgEvent.ProgressPercentage == 100)
            {
                TotalSteamSize += ProgEvent.TotalBytesToReceive;
            }
            else
            {
                CurrentDownloadSpeed(ProgEvent.BytesReceived);
            }
        }
    }
}
