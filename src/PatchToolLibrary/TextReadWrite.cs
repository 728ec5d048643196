/*
 * Wraps the Win32 profile functions for reading and writing ini entries. It also stores patch
 * entry lists as UTF-16 text files, one entry per line, with each field followed by
 * DEFINE.PATCH_TOKEN. ReadPatchTextFile splits what WritePatchTextFile joins, as long as no field
 * contains the token.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace PatchToolLibrary
{
    public static class TextReadWrite
    {
        /// <summary>
        /// The Win32 function returns a BOOL, a 4-byte int.
        /// </summary>
        [DllImport("kernel32", PreserveSig = true)]
        public static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);


        /// <summary>
        /// A missing key or file yields the empty default; values longer than the 65536-character
        /// buffer come back cut short.
        /// </summary>
        public static string GetPrivateProfileFromString(string section, string key, string filePath)
        {
            var Reader = new StringBuilder(65536);
            GetPrivateProfileString(section, key, string.Empty, Reader, 65536, filePath);

            return Reader.ToString();
        }

        /// <summary>
        /// Returns the Win32 result widened to long: nonzero on success, 0 on failure.
        /// </summary>
        public static long WritePrivateProfileFromString(string section, string key, string val, string filePath)
        {
            return WritePrivateProfileString(section, key, val, filePath);
        }

        public static long WritePrivateProfileFromInt(string section, string key, int val, string filePath)
        {
            return WritePrivateProfileString(section, key, val.ToString(), filePath);
        }

        /// <summary>
        /// Each line holds the fields in PATCH_INDEX order, each followed by the token, so every
        /// line ends with one; a null field adds nothing. Encoding.Unicode writes UTF-16, which the
        /// reader must match.
        /// </summary>
        public static void WritePatchTextFile(List<Patch_Data> WriteList,string TextPath)
        {
            int ListCount = WriteList.Count;        // 사이즈 캐싱 
            string[] Write = new string[ListCount];
            for(int i=0;i< ListCount; ++i)
            {
                for (int j = 0; j < (int)PATCH_INDEX.Patch_Max; ++j)
                {
                    Write[i] += (WriteList[i].GetData((PATCH_INDEX)j) + DEFINE.PATCH_TOKEN);
                }
            }
            System.IO.File.WriteAllLines(TextPath, Write, Encoding.Unicode);
        }

        public static List<Patch_Data> ReadPatchTextFile(string TextPath)
        {
            Patch_Data PatchData;
            string[] Read;
            
            Read = System.IO.File.ReadAllLines(TextPath, Encoding.Unicode);
            List<Patch_Data> ReadList = new List<Patch_Data>();
            foreach (var stdText in Read)
            {
                // The trailing token yields an extra empty element that the loop ignores; a line
                // with fewer than Patch_Max fields makes Splited[j] throw.
                string[] Splited = stdText.Split(DEFINE.PATCH_TOKEN);
                PatchData = new Patch_Data();
                for (int j = 0; j < (int)PATCH_INDEX.Patch_Max; ++j)
                {
                    PatchData.SetData((PATCH_INDEX)j,Splited[j]);
                }
                ReadList.Add(PatchData);
            }
            return ReadList;
        }


        /// <summary>
        /// Creates the folders, then an empty file at Local + FilePath unless it already exists.
        /// The two paths agree when FilePath starts with a backslash: for C:\Game and
        /// \Config\a.ini, the folder C:\Game\Config is created and the file is
        /// C:\Game\Config\a.ini.
        /// </summary>
        public static bool CreateINI(string Local,string FilePath)
        {
            FileUtillity.CreateDirectory(Local,FilePath);
            FileInfo fileInfo = new FileInfo(Local + FilePath);
            if(fileInfo.Exists == true)
            {
                return false;
            }

            // The FileStream returned by Create is closed at once, so the new file is free to write.
            fileInfo.Create().Close();
            return true;

        }
    }
}
