/*
 * Tests PatchToolLibrary pieces directly: SVN chunk copying, folder hashing, logging from several
 * threads, registry writes, INI creation and FTPManager batches. Each test works in its own temp
 * folder, which Dispose deletes, and reads results back from disk, the registry or the library's
 * own lists.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using PatchToolLibrary;
using Xunit;

namespace SuperRumble_Launcher.Tests
{
    /// <summary>
    /// The library's folder rules on this machine's paths, which Mono gives with '/'.
    /// </summary>
    public class PatchToolLibraryTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder per test instance keeps tests from sharing files.
        /// </summary>
        private readonly string m_Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "library-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(m_Root, true);
        }

        private void Write(string RelativePath, string Text)
        {
            string FilePath = Path.Combine(m_Root, RelativePath);
            // Creates missing parent folders, so tests can write nested paths in one call.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, Text);
        }

        private string Read(string RelativePath)
        {
            string FilePath = Path.Combine(m_Root, RelativePath);
            return File.Exists(FilePath) ? File.ReadAllText(FilePath) : null;
        }

        [Fact]
        public void UpdateSVN_Chuncks_CopiesOtherFilesAndOnlyThePaksOfSelectedChunks()
        {
            const string Paks = "Client/Content/Paks/";
            Write("Achieve/Client/Binaries/Game.bin", "game");
            Write("Achieve/.svn/entries", "svn");
            Write("Achieve/" + Paks + "pakchunk1-Windows.pak", "one");
            Write("Achieve/" + Paks + "pakchunk2-Windows.pak", "two");
            Write("Achieve/" + Paks + "pakchunk3-Windows.pak", "three");
            Write("Target/" + Paks + "pakchunk1-Windows.pak", "ONE");
            Write("Target/" + Paks + "pakchunk2-Windows.pak", "TWO");
            Write("Target/" + Paks + "pakchunk9-Windows.pak", "nine");
            // Chunk 1 maps to Level1 and chunk 2 to Level2; the before list knows only chunk 1.
            Write("Chunks/AllChunksInfo.csv", "1,/Game/Game/Maps/Level1,x\n2,/Game/Game/Maps/Level2,x\n");
            Write("Local/BeforeAllChunksInfo.csv", "1,/Game/Game/Maps/Level1,x\n");
            // The diff marks Level1 as modified, which ties the change to chunk 1.
            Write("Local/diffs.txt", "M       svn://repo/trunk/Game/Maps/Level1.uasset\n");

            SVNHelper.Initalize(Path.Combine(m_Root, "Chunks"), Path.Combine(m_Root, "Achieve"), Path.Combine(m_Root, "Target"), Path.Combine(m_Root, "Local"));
            // The 7 is passed through as given.
            SVNHelper.UpdateSVN_Chuncks("svn://repo/trunk", 7);

            Assert.Equal("game", Read("Target/Client/Binaries/Game.bin"));
            // Chunk 1 is selected through Level1, so its pak is replaced from Achieve.
            Assert.Equal("one", Read("Target/" + Paks + "pakchunk1-Windows.pak"));
            // Chunk 2's pak keeps the target's content.
            Assert.Equal("TWO", Read("Target/" + Paks + "pakchunk2-Windows.pak"));
            // pakchunk3, named by no chunk row, is expected to be copied like any other file.
            Assert.Equal("three", Read("Target/" + Paks + "pakchunk3-Windows.pak"));
            // pakchunk9, absent from Achieve, is expected to be gone from Target.
            Assert.Null(Read("Target/" + Paks + "pakchunk9-Windows.pak"));
            Assert.Null(Read("Target/.svn/entries"));
            // Copy.csv is expected to hold exactly three lines.
            Assert.Equal(3, File.ReadAllLines(Path.Combine(m_Root, "Local/Copy.csv")).Length);
        }

        [Fact]
        public void ComputeFileMD5Hash_Folder_HashesSubfoldersButNotSvn()
        {
            Write("Client/Data/a.pak", "a");
            Write("Client/.svn/entries", "svn");
            FileUtillity Utillity = new FileUtillity();

            Utillity.ComputeFileMD5Hash_Folder(Path.Combine(m_Root, "Client"));

            // Only keys under this test's folder are kept, since the hash data may also hold other
            // entries.
            string[] Hashed = Utillity.GetHashData().Keys.Where(Key => Key.StartsWith(m_Root)).ToArray();
            Assert.Equal(new[] { Path.Combine(m_Root, "Client", "Data", "a.pak") }, Hashed);
        }

        [Fact]
        public void Send_FromSeveralThreads_KeepsEveryLineInTheFileAndTheCriticalList()
        {
            // The critical list keeps earlier entries, so only the growth from this point is
            // counted.
            int Before = PatchToolLog.GetStringLogs().Count;
            TextWriter Console = System.Console.Out;
            // Silences console output while 80000 lines are sent.
            System.Console.SetOut(TextWriter.Null);
            PatchToolLog.SetupFileLog(m_Root);
            Thread[] Senders = Enumerable.Range(0, 4).Select(Index => new Thread(() =>
            {
                for (int i = 0; i < 20000; ++i)
                {
                    PatchToolLog.Send("line", true, true);
                }
            })).ToArray();
            Array.ForEach(Senders, Sender => Sender.Start());
            Array.ForEach(Senders, Sender => Sender.Join());
            // Releasing the file log before reading the file lets the test read every line that
            // was written.
            PatchToolLog.ReleaseFileLog();
            System.Console.SetOut(Console);
            string[] Lines = File.ReadAllLines(PatchToolLog.GetFilePath());

            // 4 threads × 20000 sends = 80000 entries, each sent with both flags set.
            Assert.Equal(80000, PatchToolLog.GetStringLogs().Count - Before);
            // Every line ends with the message after its closing bracket, so no line was split or
            // interleaved.
            Assert.All(Lines, Line => Assert.EndsWith("]line", Line));
            Assert.Equal(80000, Lines.Length);
        }

        [Fact]
        public void WriteRegistry_ReturnsFalseUnderAMissingKey_AndWritesUnderAnExistingOne()
        {
            string Key = "Launcher-" + Guid.NewGuid().ToString("N");
            // Only the top key exists, under HKCU\SOFTWARE.
            Registry.CurrentUser.CreateSubKey("SOFTWARE\\" + Key).Close();
            try
            {
                string Value = "";
                // The deeper path names subkeys that do not exist, so the write returns false.
                Assert.False(RegistryEdit.WriteRegistry(new[] { Key, "Missing", "Game" }, DEFINE.INSTAL_REGKEY, m_Root));
                Assert.True(RegistryEdit.WriteRegistry(new[] { Key }, DEFINE.INSTAL_REGKEY, m_Root));
                Assert.True(RegistryEdit.ReadRegistry(new[] { Key }, DEFINE.INSTAL_REGKEY, ref Value));
                Assert.Equal(m_Root, Value);
            }
            finally
            {
                // Removes the test key even when an assert fails.
                Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\" + Key);
            }
        }

        [Fact]
        public void CreateINI_LeavesTheNewFileFreeToWrite()
        {
            // The first call creates the file; the write that follows must not be blocked by an
            // open handle.
            Assert.True(TextReadWrite.CreateINI(m_Root, "/Config.ini"));
            File.WriteAllText(Path.Combine(m_Root, "Config.ini"), "[DEVELOP]");
            // The file now exists, so a second call returns false.
            Assert.False(TextReadWrite.CreateINI(m_Root, "/Config.ini"));
        }

        /// <summary>
        /// A batch that gives up on a missing file, then a new batch: the new one starts afresh.
        /// </summary>
        [Fact]
        public void FTPManager_AfterAFailedBatch_DownloadsTheNextBatch()
        {
            Write("Cdn/b.pak", "b");
            Directory.CreateDirectory(Path.Combine(m_Root, "Install"));
            FTPManager Manager = new FTPManager();
            // A file URI stands in for the CDN, with the trailing slash that names are appended
            // to.
            Manager.Init(new Uri(Path.Combine(m_Root, "Cdn")).AbsoluteUri + "/", "", "", Path.Combine(m_Root, "Install"));
            FTPManager.FTPResult Result = FTPManager.FTPResult.FTPResult_Success;
            AutoResetEvent Done = new AutoResetEvent(false);
            // The same AutoResetEvent serves both batches, since it resets after each wait.
            Manager.OnFTPWorkComplete += (Complete) => { Result = Complete; Done.Set(); };

            Manager.AddWaitData(new Patch_Data("missing.pak", "", "1", "0", "1"));
            Manager.AddWaitData(new Patch_Data("b.pak", "", "1", "0", "1"));
            // The first batch mixes a missing file with a present one and must end Failed.
            Assert.True(Manager.DownloadStart());
            Assert.True(Done.WaitOne(30000));
            Assert.Equal(FTPManager.FTPResult.FTPResult_Failed, Result);

            // A new batch on the same manager must not carry over the earlier failure.
            Manager.AddWaitData(new Patch_Data("b.pak", "", "1", "0", "1"));
            Assert.True(Manager.DownloadStart());
            Assert.True(Done.WaitOne(30000));
            Assert.Equal(FTPManager.FTPResult.FTPResult_Success, Result);
            Assert.True(Manager.IsSuccessed());
            Assert.Equal("b", Read("Install/b.pak"));
        }
    }
}
