/*
 * Reads and writes string values under HKEY_CURRENT_USER\SOFTWARE, walking a path of subkey names
 * one level at a time. Reads open each level read-only and writes open each level writable.
 * Neither creates a missing key; a missing path is reported as null or false.
 */
using System;
using Microsoft.Win32;

namespace PatchToolLibrary
{
    class RegistryEdit
    {
        /// <summary>
        /// For Keys {"A","B"} it opens SOFTWARE\A\B, and empty Keys give SOFTWARE itself. The
        /// caller owns the returned key and must close it.
        /// </summary>
        static private RegistryKey FindRegistryKey(string[] Keys)
        {
            // Each key opened along the way is closed once the next one is open.
            RegistryKey Key = Registry.CurrentUser.OpenSubKey("SOFTWARE");
            foreach(string Search in Keys)
            {
                RegistryKey Parent = Key;
                Key = Key.OpenSubKey(Search, false);
                Parent.Close();
                if (Key == null)
                {
                    return null;
                }
            }
            return Key;
        }

        static private bool IsValueNameFromKey(RegistryKey RegKey, string Name)
        {
            // Compares the names one by one with ==, exactly as given.
            string[] Valuses = RegKey.GetValueNames();
            foreach(string Value in Valuses)
            {
                if(Value == Name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens existing keys for writing; it creates none. A missing key gives null.
        /// </summary>
        static private RegistryKey OpenWritableRegistryKey(string[] Keys)
        {
            RegistryKey Key = Registry.CurrentUser.OpenSubKey("SOFTWARE");
            foreach (string Search in Keys)
            {
                RegistryKey Parent = Key;
                Key = Key.OpenSubKey(Search, true);
                Parent.Close();
                if (Key == null)
                {
                    return null;
                }
            }
            return Key;
        }


        /// <summary>
        /// SetValue with a string stores a string value, creating it when absent; false means some
        /// key on the path does not exist.
        /// </summary>
        static public bool WriteRegistry( string[] Keys, string Name, string Value)
        {
            RegistryKey Regedit = OpenWritableRegistryKey(Keys);
            if(Regedit == null)
            {
                return false;
            }

            Regedit.SetValue(Name, Value);
            Regedit.Close();
            return true;
        }

        static public bool ReadRegistry(string[] Keys, string Name, ref string OutValue)
        {
            RegistryKey RegKey = FindRegistryKey(Keys);

            if(RegKey == null)
            {
                return false;
            }

            // using closes the key whichever way the block is left.
            using (RegKey)
            {
                if(IsValueNameFromKey(RegKey,Name))
                {
                    // ToString turns any stored type into text, so a DWORD of 5 reads as "5".
                    OutValue = RegKey.GetValue(Name).ToString();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// OutValue is left unchanged when the value is missing; text that is not an integer makes
        /// Convert.ToInt32 throw.
        /// </summary>
        static public bool ReadRegistry(string[] Keys, string Name, ref int OutValue)
        {
            string Value = "";
            if (ReadRegistry(Keys, Name, ref Value) == true)
            {
                OutValue = Convert.ToInt32(Value);
                return true;
            }
            return false;
        }


    }
}
