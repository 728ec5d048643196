/*
 * Works out which content chunks changed since an SVN revision and copies the affected files from
 * the archive folder into the target folder. Initalize sets the folders. UpdateSVN_Chuncks reads
 * an svn diff summary and two chunk CSV files and collects chunk numbers from changed assets and
 * from pak files that differ or are missing. It then deletes target paks absent from the archive,
 * copies files and lists them in Copy.csv. It ends by writing the batch that produces the next
 * diff summary, so each run expects the files the previous run left behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PatchToolLibrary
{
    class SVNHelper
    {
        static string ChunkDir;
        static string AchieveDir;
        static string TargetDir;
        static string LocalPath;
        static string SVNURL;

        /// <summary>
        /// Writes diff.bat, which asks svn for a summary of changes from HeadRevision to HEAD on
        /// SVNURL and redirects it into diffs.txt, the file the next UpdateSVN_Chuncks reads.
        /// </summary>
        static private void CreateBatchFile(int HeadRevision)
        {
            System.IO.File.WriteAllText(LocalPath + @"\diff.bat", "svn diff -r " + HeadRevision.ToString() + ":HEAD --summarize \"" + SVNURL + "\" --username SVN_USER --password SVN_PASSWORD > \"" + LocalPath + @"\diffs.txt" + "\"");
        }
        /// <summary>
        /// Maps one diff summary line to a chunk number. The text after SVNURL, with .uasset and
        /// .umap removed, is compared with field 1 of each CSV row that has at least three fields
        /// and contains /Game/, after that field loses its first five characters. A line ending in
        /// SVNURL/Maps/Town.umap gives /Maps/Town, which matches the row field /Game/Maps/Town.
        /// Only the first matching row's field 0 is added, and a line without SVNURL or without a
        /// match adds nothing.
        /// </summary>
        static void UpdateChunkNumber(string[] ChunksInfos, string URL, ref List<int> UpdateChunkList)
        {
            string search = @"/Game/";
            int index = URL.IndexOf(SVNURL);
            if (index != -1)
            {
                PatchToolLog.Send(string.Format("Diff - {0}", URL));
                string Url = URL.Remove(0, index + SVNURL.Length);
                Url = Url.Replace(".uasset", "").Replace(".umap", "");
                for (int i = 0; i < ChunksInfos.Length; i++)
                {
                    string[] Splited = ChunksInfos[i].Split(',');
                    if (Splited.Length < 3)
                    {
                        continue;
                    }

                    string str = Splited[1];

                    if (str.IndexOf(search) != -1)
                    {
                        string find = str.Remove(0, 5);
                        if (find == Url)
                        {
                            PatchToolLog.Send(string.Format("Diff File - {0}, Chunk Number - {1}", find, Splited[0]));
                            // int.Parse throws when field 0 is not an integer.
                            UpdateChunkList.Add(int.Parse(Splited[0]));
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Must run before UpdateSVN_Chuncks, which reads all four of these static paths.
        /// </summary>
        static public void Initalize(string InChunkDir, string InAchieveDir, string InTargetDir, string InLocalPath)
        {
            ChunkDir = InChunkDir;
            AchieveDir = InAchieveDir;
            TargetDir = InTargetDir;
            LocalPath = InLocalPath;
        }
        /// <summary>
        /// All three input files must exist or ReadAllLines throws. The previous chunk map is read
        /// into memory before it is overwritten below, so deleted assets are still looked up in the
        /// old map.
        /// </summary>
        static public void UpdateSVN_Chuncks(string InSVNUrl,int HeadRevision)
        {
            SVNURL = InSVNUrl;
            string[] diffs = System.IO.File.ReadAllLines(LocalPath + @"\diffs.txt");
            string[] beforeChunksInfoFile = System.IO.File.ReadAllLines(LocalPath + @"\BeforeAllChunksInfo.csv");
            string[] currentchunksInfoFile = System.IO.File.ReadAllLines(ChunkDir + @"\AllChunksInfo.csv");

            {
                List<int> UpdateChunkList = new List<int>();
                {
                    // Replaces the stored previous map with the current one, so the next run
                    // compares against this build.
                    FileInfo file = new FileInfo(LocalPath + @"\BeforeAllChunksInfo.csv");
                    if (file.Exists)
                    {
                        file.Delete();
                    }
                    FileStream outStream = System.IO.File.Create(LocalPath + @"\BeforeAllChunksInfo.csv");
                    StreamWriter writer = new System.IO.StreamWriter(outStream);

                    foreach (string chunksInfoLine in currentchunksInfoFile)
                    {
                        writer.WriteLine(chunksInfoLine);
                    }

                    writer.Close();
                    outStream.Close();
                }

                // Chunk 검색 
                Dictionary<string, List<string>> BeforeChunkInfosDic = new Dictionary<string, List<string>>();
                Dictionary<string, List<string>> CurrentChunkInfosDic = new Dictionary<string, List<string>>();
                for (int i = 0; i < beforeChunksInfoFile.Length; i++)
                {
                    string[] str = beforeChunksInfoFile[i].Split(',');
                    if (BeforeChunkInfosDic.ContainsKey(str[0]) == false)
                    {
                        BeforeChunkInfosDic.Add(str[0], new List<string>());
                    }
                    BeforeChunkInfosDic[str[0]].Add(str[1]);
                }

                for (int i = 0; i < currentchunksInfoFile.Length; i++)
                {
                    string[] str = currentchunksInfoFile[i].Split(',');
                    if (CurrentChunkInfosDic.ContainsKey(str[0]) == false)
                    {
                        CurrentChunkInfosDic.Add(str[0], new List<string>());
                    }
                    CurrentChunkInfosDic[str[0]].Add(str[1]);
                }

                for (int i = 0; i < diffs.Length; i++)
                {
                    if (diffs[i].Length <= 0 )
                        continue;
                    // The first character is the svn status. Added or modified assets are looked
                    // up in the current map and deleted ones in the previous map, because a
                    // deleted asset appears only there. Other statuses and empty lines are
                    // skipped.
                    switch (diffs[i][0])
                    {
                        case 'A':
                        case 'M':
                            UpdateChunkNumber(currentchunksInfoFile, diffs[i], ref UpdateChunkList);
                            break;
                        case 'D':
                            UpdateChunkNumber(beforeChunksInfoFile, diffs[i], ref UpdateChunkList);
                            break;

                        default:
                            continue;
                    }
                }

                {

                    List<string> Paks_Clinet_AchievPaths = new List<string>();
                    List<string> Paks_Clinet_TargetPaths = new List<string>();
                    FileUtillity.FindFiles(AchieveDir + @"\Client\Content\Paks", ref Paks_Clinet_AchievPaths);
                    FileUtillity.FindFiles(TargetDir + @"\Client\Content\Paks", ref Paks_Clinet_TargetPaths);

                    // A pak's chunk number is the digits before the first '-' in its name, so
                    // x12-y.pak gives 12. The chunk is marked when the file at the same relative
                    // path under TargetDir is missing or has a different length; names with no '-'
                    // or no digits are skipped.
                    for (int i = 0; i < Paks_Clinet_AchievPaths.Count; ++i)
                    {
                        FileInfo achieveFile = new FileInfo(Paks_Clinet_AchievPaths[i]);
                        if (achieveFile.Exists)
                        {
                            int ChunckNumber = -1;
                            string[] Splited = achieveFile.Name.Split('-');
                            if (Splited.Length > 1)
                            {
                                string splited = Regex.Replace(Splited[0], @"\D", "");
                                PatchToolLog.Send(string.Format("Chunck - {0}", splited));
                                if (int.TryParse(splited, out ChunckNumber))
                                {
                                    PatchToolLog.Send(string.Format("FileCheck Start  - {0}", Paks_Clinet_AchievPaths[i]));

                                    // Removing AchieveDir's length leaves a relative path that
                                    // starts with a separator, which is appended to TargetDir.
                                    FileInfo targetFile = new FileInfo(TargetDir + Paks_Clinet_AchievPaths[i].Remove(0, AchieveDir.Length));
                                    if (targetFile.Exists)
                                    {
                                        PatchToolLog.Send(string.Format("FileCheck Exists - {0}", Paks_Clinet_AchievPaths[i]));
                                        if (targetFile.Length != achieveFile.Length)
                                        {
                                            UpdateChunkList.Add(ChunckNumber);
                                        }
                                    }
                                    else
                                    {
                                        PatchToolLog.Send(string.Format("FileCheck None - {0}", Paks_Clinet_AchievPaths[i]));

                                        UpdateChunkList.Add(ChunckNumber);
                                    }

                                    PatchToolLog.Send(string.Format("FileCheck End - {0}", Paks_Clinet_AchievPaths[i]));

                                }
                            }

                        }
                    }
                }

                {
                    PatchToolLog.Send("Remove Duplaceted");
                    // A chunk found through several diffs or paks is kept once.
                    UpdateChunkList = UpdateChunkList.Distinct().ToList();
                    for (int i = 0; i < UpdateChunkList.Count; ++i)
                    {
                        PatchToolLog.Send(string.Format("Update Chunck Number - {0}", UpdateChunkList[i]));
                    }
                    {
                        List<string> Paks_Clinet_TargetPaths = new List<string>();
                        FileUtillity.FindFiles(TargetDir + @"\Client\Content\Paks", ref Paks_Clinet_TargetPaths);
                        PatchToolLog.Send("Delete for not use file ");
                        int DeleteCount = 0;
                        // Deletes each target pak whose relative path has no file under
                        // AchieveDir, so the target keeps only paks the archive still has.
                        for (int i = 0; i < Paks_Clinet_TargetPaths.Count; ++i)
                        {
                            FileInfo targetFile = new FileInfo(AchieveDir + Paks_Clinet_TargetPaths[i].Remove(0, TargetDir.Length));
                            if (targetFile.Exists == false)
                            {
                                FileInfo deleteFile = new FileInfo(Paks_Clinet_TargetPaths[i]);
                                if (deleteFile.Exists)
                                {
                                    deleteFile.Delete();
                                    DeleteCount += 1;
                                    PatchToolLog.Send(string.Format("Delete Paks File - {0}", Paks_Clinet_TargetPaths[i]));
                                }
                            }
                        }
                        PatchToolLog.Send(string.Format("Delete Paks File Count - {0}", DeleteCount));
                    }
                }
                {
                    // Copy.csv is recreated on each run and lists one copied target path per line.
                    FileInfo file = new FileInfo(LocalPath + @"\Copy.csv");
                    if (file.Exists)
                    {
                        file.Delete();
                    }
                    FileStream outStream = System.IO.File.Create(LocalPath + @"\Copy.csv");
                    StreamWriter writer = new System.IO.StreamWriter(outStream);

                    List<string> Clinet_AchievPaths = new List<string>();
                    // Walks every file under AchieveDir except in .svn folders. Files outside
                    // Client\Content\Paks are always copied, and paks only when their chunk number
                    // is in the update list.
                    FileUtillity.FindFiles(AchieveDir, ref Clinet_AchievPaths);
                    for (int clinetIndex = 0; clinetIndex < Clinet_AchievPaths.Count; ++clinetIndex)
                    {
                        bool isCopy = false;
                        FileInfo clinetFile = new FileInfo(Clinet_AchievPaths[clinetIndex]);
                        // Slashes become backslashes so the folder test matches either separator.
                        if (Clinet_AchievPaths[clinetIndex].Replace('/', '\\').IndexOf(@"Client\Content\Paks") != -1)
                        {
                            string[] Splited = clinetFile.Name.Split('-');
                            if (Splited.Length > 1)
                            {
                                string splited = Regex.Replace(Splited[0], @"\D", "");
                                int result = 0;
                                if (int.TryParse(splited, out result))
                                {
                                    if (UpdateChunkList.Contains(result))
                                    {
                                        isCopy = true;
                                    }
                                }

                            }

                        }
                        else
                        {
                            isCopy = true;
                        }

                        if (isCopy)
                        {
                            // The folder relative to AchieveDir, kept with its leading separator;
                            // it is empty for files directly in AchieveDir.
                            string dirPath = clinetFile.DirectoryName.Replace(AchieveDir, "");
                            string Target = TargetDir;
                            if (dirPath.Length > 0)
                            {
                                // The trailing separator makes CreateDirectory treat all of
                                // dirPath as folders, so the deepest level is created too.
                                FileUtillity.CreateDirectory(TargetDir, dirPath + @"\");
                                Target = Target + dirPath + @"\";
                            }

                            Target = Target + @"\" + clinetFile.Name;
                            // Overwrites an existing target file.
                            clinetFile.CopyTo(Target, true);
                            PatchToolLog.Send(string.Format("Copy Path - {0}", Target));

                            writer.WriteLine(Target);
                        }
                    }
                    writer.Close();
                    outStream.Close();
                }
            }
            // Written after the copies, for the next run to use.
            CreateBatchFile(HeadRevision);
        }
    }
}
