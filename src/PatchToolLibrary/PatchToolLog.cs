/*
 * Sends each log line to an event, the console, an optional log file and an in-memory list of
 * critical messages. SetupFileLog opens the file and ReleaseFileLog closes it; between the two
 * calls, Send appends timestamped lines, with the list and the writer guarded by one lock.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PatchToolLibrary
{
    static class PatchToolLog
    {
        static public event OutLog OnOutLog;
        static private bool IsFilelog = false;

        static string FilePath;
        static string FileName;
        static private StreamWriter LogFileSteam;

        static private List<string> Logs = new List<string>();
        static public List<string> GetStringLogs()
        {
            return Logs;
        }

        /// <summary>
        /// Deletes every .txt file already in the folder, then creates an empty file named from the
        /// current UTC time and keeps an append writer open on it. The time fields are not
        /// zero-padded, so 9 seconds is written as 9.
        /// </summary>
        static public void SetupFileLog(string LogFilePath)
        {
            FilePath = LogFilePath;

            foreach(string files in Directory.GetFiles(LogFilePath))
            {
                FileInfo fileInfo = new FileInfo(files);
                if(fileInfo.Exists && fileInfo.Extension == ".txt")
                {
                    fileInfo.Delete();
                }
            }


            var time = DateTime.UtcNow;

            FileName = "Patch_Log_" + string.Format("{0}.{1}.{2}.{3}.{4}.{5}.{6}.txt",
                                                     time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, time.Millisecond);
            IsFilelog = true;
            LogFileSteam = System.IO.File.CreateText(FilePath + @"\" + FileName);
            LogFileSteam.Close();
            // StreamWriter buffers its output, so lines reach the disk when the buffer fills or
            // ReleaseFileLog closes the writer.
            LogFileSteam = System.IO.File.AppendText(FilePath + @"\" + FileName);
        }

        static public void ReleaseFileLog()
        {
            lock (Logs)
            {
                // Clearing the flag inside the lock keeps any later Send from writing to the
                // closed writer.
                IsFilelog = false;
                if (LogFileSteam != null)
                    LogFileSteam.Close();
            }
        }

        /// <summary>
        /// Called from timer and WebClient callbacks as well, so the writer and the list are used
        /// under one lock.
        /// </summary>
        static public void Send(string LogString,bool FileLog = true, bool Critical = false)
        {
            // The event and the console are written outside the lock. FileLog false keeps a line
            // out of the file only, and Critical adds the line to the list returned by
            // GetStringLogs.
            if(OnOutLog != null)
            {
                OnOutLog(LogString);
            }

            Console.WriteLine(LogString);
            lock (Logs)
            {
                if (IsFilelog && FileLog)
                {
                    var time = DateTime.UtcNow;
                    LogFileSteam.WriteLine(string.Format("[{0}]{1}", string.Format("{0}.{1}.{2}.{3}:{4}:{5}:{6}", time.Year,
                                                                time.Month, time.Day, time.Hour, time.Minute, time.Second, time.Millisecond), LogString));
                    
                }

                if(Critical)
                {
                    Logs.Add(LogString);
                }
            }
        }

        /// <summary>
        /// Before SetupFileLog both parts are null, and the result is just a backslash.
        /// </summary>
        static public string GetFilePath()
        {
            return FilePath + "\\" + FileName;
        }
    }
}
