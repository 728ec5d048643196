/*
 * Pairs a source URL path with the local path its download is written to.
 */
namespace PatchToolLibrary
{
    struct Downloadinfo
    {
        public string URLPath;
        public string DownloadPath;

        public Downloadinfo(string InURLPath, string InDownloadPath)
        {
            URLPath = InURLPath;
            DownloadPath = InDownloadPath;
        }
    }
}
