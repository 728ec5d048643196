/*
 * Holds one patch entry as an array of strings indexed by PATCH_INDEX, with Patch_Max slots.
 */
using System;

namespace PatchToolLibrary
{
    public class Patch_Data
    {
        string[] Data = new string[(int)PATCH_INDEX.Patch_Max];
        
        /// <summary>
        /// Fills every slot with an empty string, so GetData never returns null.
        /// </summary>
        public Patch_Data()
        {
            for(int i =0;i< (int)PATCH_INDEX.Patch_Max;++i)
            {
                SetData((PATCH_INDEX)i, "");
            }
        }
        /// <summary>
        /// Sets only these five slots; any other PATCH_INDEX slot stays null.
        /// </summary>
        public Patch_Data(string FileName, string MD5Hash, string Version, string ZipCount,string DownloadSize)
        {
            SetData(PATCH_INDEX.Patch_FileName, FileName);
            SetData(PATCH_INDEX.Patch_MD5Hash, MD5Hash);
            SetData(PATCH_INDEX.Patch_Version, Version);
            SetData(PATCH_INDEX.Patch_ZipCount, ZipCount);
            SetData(PATCH_INDEX.Patch_DownloadSize, DownloadSize);
        }

        /// <summary>
        /// Copies each slot's string from the source, so later SetData calls on either object do
        /// not affect the other.
        /// </summary>
        public Patch_Data(Patch_Data InPatchData)
        {
            for (int i = 0; i < (int)PATCH_INDEX.Patch_Max; ++i)
            {
                SetData((PATCH_INDEX)i, InPatchData.GetData((PATCH_INDEX)i));
            }
        }

        public string GetData(PATCH_INDEX eData)
        {
            return Data[(int)eData];
        }

        public void SetData(PATCH_INDEX eData, string InData)
        {
            Data[(int)eData] = InData;
        }

    };

}
