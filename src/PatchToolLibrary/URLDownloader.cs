/*
 * Downloads a queue of URL and local-path pairs one file at a time with a single WebClient.
 * Callers run InitURLDownload, add files, then call DownloadLoop once. Each completion callback
 * raises the completion event and starts the next file, so the queue drains by itself. Progress
 * and completion events report how many files are still queued next to the total ever added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ComponentModel;

namespace PatchToolLibrary
{
    //下载类
       internal class URLDownloader
    {
        /// <summary>
        /// One client is reused for every file, and its two handlers are attached once in
        /// InitURLDownload.
        /// </summary>
        private WebClient DownloadWebClient;                                                     //下载的对象控件WebClient
        /// <summary>
        /// The head entry is removed as soon as its download starts, so the list holds only files
        /// not yet started.
        /// </summary>
        private List<Downloadinfo> DownloadList;                                                 //下载队列记录了，想要下载的文件，包括文件本地路径和下载URL
        /// <summary>
        /// Counts every AddDownloadFile call and is never decremented here, so it works as the
        /// denominator in progress reports.
        /// </summary>
        private int DownTotalCount;                                                              //该队列中总共有多少个文件

        public event URLDonwloadCompleteEvenHandler URLDonwloadCompleted = null;                 //下载完成的事件
        public event URLDonwloadProgressEvenHandler URLDonwloadProgress = null;                  //下载进度的事件

        //初始化控件和数据结构
        public void InitURLDownload()
        {
            // Must run before AddDownloadFile or DownloadLoop, since both dereference these
            // fields.
            DownloadList = new List<Downloadinfo>();
            DownloadWebClient = new WebClient();
            DownloadWebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DonwloadProgressCallback);
            DownloadWebClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DonwloadCompletedCallback);
        }

        //向里面添加待下载文件
        public void AddDownloadFile(string UrlPath, string DownloadPath)
        {
            DownloadList.Add(new Downloadinfo(UrlPath, DownloadPath));
            DownTotalCount++;
        }

        #region 核心类

        //使用此函数轮询文件列表开始下载：核心函数。脱离异步时间
        //开启异步下载任务，下载列表中的第一个文件
        public bool DownloadLoop()
        {
            if (DownloadList.Count > 0)
            {
                // A malformed URL makes the Uri constructor throw before RemoveAt, so that entry
                // stays at the head.
                Uri uri = new Uri(DownloadList[0].URLPath);
                DownloadWebClient.DownloadFileAsync(uri, DownloadList[0].DownloadPath);
                // Removed right after the start, so during the transfer Count excludes the file in
                // flight: with 3 files added, the first call leaves 2.
                DownloadList.RemoveAt(0);
                return true;
            }
            // Returning false on an empty queue is also how the chain of completion callbacks
            // stops.
            return false;
        }

        //异步下载过程中的下载进度回调事件
        private void DonwloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
            if (URLDonwloadProgress != null)
            {
                // TotalBytesToReceive is -1 when the server sends no length.
                URLDonwloadProgress(this,e.BytesReceived,e.TotalBytesToReceive,DownloadList.Count,DownTotalCount);
            }
        }

        //异步下载过程中的下载完成回调事件
        private void DonwloadCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {
            if (URLDonwloadCompleted != null)
            {
                // Cancelled and Error are passed on as they are, and the next file still starts
                // below even when this one failed.
                URLDonwloadCompleted(this, e.Cancelled, e.Error, DownloadList.Count);
            }
            DownloadLoop();                                                                        //继续执行DownloadLoop函数，触发下一个文件下载
        }

        #endregion
    }
}
