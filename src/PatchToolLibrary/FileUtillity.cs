/*
 * Static file helpers for the patch tool: a lock probe with optional waiting, drive free space,
 * MD5 hashing of single files and of folder trees, recursive file listing that skips .svn folders,
 * and directory creation and deletion. Folder hashing fills one static dictionary that every
 * instance shares and that GetHashData hands out. Paths are joined with backslashes, so the code
 * expects Windows paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Threading;
using System.Runtime.InteropServices;

namespace PatchToolLibrary
{
    class FileUtillity
    {
        /// <summary>
        /// Maps a full file path to its uppercase hex MD5; static, so entries accumulate across
        /// instances and calls.
        /// </summary>
        static private readonly Dictionary<string, string> HashData = new Dictionary<string, string>();
        static List<string> Filterings = new List<string> { };

        /// <summary>
        /// Keeps trying to open the file until it opens or an error other than a lock appears. With
        /// secondsToWait 3 there are at most three attempts, each failure followed by a one-second
        /// sleep; with 0 there is no limit and no sleep, so it spins while the file stays locked.
        /// </summary>
        static public bool IsFileLocked(string filePath, int secondsToWait)
        {

            bool isLocked = true;
            int i = 0;
            int lockingDelaySeconds = 1;

            while (isLocked && ((i < secondsToWait) || (secondsToWait == 0)))
            {
                try
                {
                    using (File.Open(filePath, FileMode.Open)) { }
                    return false;
                }
                catch (IOException e)
                {
                    // The low 16 bits of the HRESULT hold the Win32 error code; only the two codes
                    // tested count as a lock, and any other IOException ends the loop with false.
                    var errorCode = Marshal.GetHRForException(e) & ((1 << 16) - 1);
                    isLocked = errorCode == 32 || errorCode == 33;
                    i++;

                    if (secondsToWait != 0)
                        Thread.Sleep(lockingDelaySeconds * 1000);
                }
            }
            return isLocked;
        }

        /// <summary>
        /// Takes only the first character as the drive name, so the path must begin with a drive
        /// letter, as in D:\Game.
        /// </summary>
        static public long DriveFreeSpace(string Path)
        {
            DriveInfo driveInfo = new DriveInfo(Path.Substring(0, 1));
            return driveInfo.TotalFreeSpace;
        }
        static bool IsFiltering(FileInfo FilePath)
        {
            if (FilePath.Extension.ToLower() == ".pdb")
            {
                return true;
            }

            if (FilePath.Extension.ToLower() == ".txt")
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns 32 uppercase hex characters from the whole file, read into memory at once.
        /// Existing .pdb and .txt files, in any letter case, give an empty string; a missing file
        /// is not filtered, and ReadAllBytes throws.
        /// </summary>
        static public string ComputeMD5Hash_File(string FileDir)
        {
            FileInfo File = new FileInfo(FileDir);
            if (File.Exists && IsFiltering(File))       // PDB txt 예외 처리 
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();

            Byte[] data = System.IO.File.ReadAllBytes(FileDir);
            byte[] md5Data;
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                md5Data = md5.ComputeHash(data);
            }

            for (int i = 0; i < md5Data.Length; i++)
            {
                sb.Append(md5Data[i].ToString("X2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Appends every file under FolderPath, files before subfolders, and recurses into each
        /// subfolder not named .svn; the list is never cleared, so repeated calls accumulate. An
        /// empty path adds nothing.
        /// </summary>
        static public void FindFiles(string FolderPath,ref List<string> FindFiles)
        {
            if (FolderPath.Length <= 0)
                return;
            string[] files = Directory.GetFiles(FolderPath);
            if (files != null)
            {
                foreach (string file in files)
                {
                    FindFiles.Add(file);
                }
            }
            string[] folder = Directory.GetDirectories(FolderPath);
            if (folder != null)
            {
                foreach (string Path in folder)
                {
                    string[] Names = Path.Split('\\', '/');

                    if (Names[Names.Length - 1] != ".svn")
                    {
                        FileUtillity.FindFiles(Path, ref FindFiles);
                    }
                }
            }

        }


        /// <summary>
        /// HashData is static and Add throws on a key that already exists, so hashing the same
        /// folder twice fails.
        /// </summary>
        public bool ComputeFileMD5Hash_Folder(string FolderPath)
        {

            // Hashes this folder's files and then recurses into subfolders other than .svn; keys
            // are the full paths from Directory.GetFiles.
            string[] files = Directory.GetFiles(FolderPath);

            PatchToolLog.Send(string.Format("Start Folder - {0}", FolderPath));


            if (files != null)
            {
                foreach (string file in files)
                {
                    PatchToolLog.Send(string.Format("MD5Hash Read - {0}", file));
                    string Hash = ComputeMD5Hash_File(file);
                    if (Hash != string.Empty)    // 파일이 없으면 생성하지 않기 
                    {
                        HashData.Add(file, Hash);
                    }
                }
            }

            string[] folder = Directory.GetDirectories(FolderPath);
            if (folder != null)
            {
                foreach (string Path in folder)
                {
                    string[] Names = Path.Split('\\', '/');

                    if(Names[Names.Length - 1] != ".svn")
                    {
                        ComputeFileMD5Hash_Folder(Path);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the shared dictionary itself, so changes made by a caller show up in later
        /// calls.
        /// </summary>
        public Dictionary<string, string> GetHashData()
        {
            return HashData;
        }

        static public void DeleteFile(string path)
        {
            FileInfo fi = new FileInfo(path);
            if (fi.Exists)
            {
                fi.Delete();
            }
        }

        /// <summary>
        /// Creates each level of InDir's directory part under LocalDir. For C:\Patch and
        /// Data\Maps\a.pak it creates C:\Patch\Data, then C:\Patch\Data\Maps. The last segment is
        /// treated as a file name, so a directory path needs a trailing separator to be created in
        /// full.
        /// </summary>
        static public void CreateDirectory(string LocalDir,string InDir)      //ROOT DIR 부터 체크 
        {
            string[] DirArry = Path.GetDirectoryName(InDir).Split('\\');
            string SetupPath = LocalDir;
            foreach (string Dir in DirArry)
            {
                SetupPath = SetupPath + @"\" + Dir;
                DirectoryInfo di = new DirectoryInfo(SetupPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
            }
        }

        static public void DeleteDirectory(string path)
        {
            DirectoryInfo di = new DirectoryInfo(path);
            if (di.Exists)
            {
                DeleteDirectory(di);
            }
        }
        
        /// <summary>
        /// Files are removed first and subfolders emptied recursively because DirectoryInfo.Delete
        /// without the recursive flag removes only an empty folder.
        /// </summary>
        static public void DeleteDirectory(DirectoryInfo DeleteDirectoryInfo)
        {
            var dirInfos = DeleteDirectoryInfo.GetDirectories();
            var fileInfos = DeleteDirectoryInfo.GetFiles();
            foreach(FileInfo file in fileInfos)
            {
                file.Delete();
            }
            foreach(DirectoryInfo dir in dirInfos)
            {
                DeleteDirectory(dir);
            }
            if(DeleteDirectoryInfo.Exists)
            {
                DeleteDirectoryInfo.Delete();
            }
        }

        /// <summary>
        /// Returns the entry's Patch_ZipCount as a number, or 0 when the field is empty;
        /// Convert.ToInt32 throws on text that is not an integer.
        /// </summary>
        static public int GetURLsFromPatchData(ref string[] OutUrl,Patch_Data InPatchData)
        {
            string Data = InPatchData.GetData(PATCH_INDEX.Patch_ZipCount);
            if (Data.Length > 0)
            {
                return Convert.ToInt32(Data);
            }
            return 0;
        }
    }

}
