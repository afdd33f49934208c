/*
 * Reads and writes settings in an INI file through the Win32 profile-string functions in kernel32.
 * The constructor fixes the file path once. Every getter passes the API an empty default, so a
 * missing key and a key with an empty value both look empty and fall back to the caller's
 * defaultVal.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Reflection;

namespace Utility.Ini
{
    public class IniFile
    {
        private string iniFile;
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public IniFile(string IniFile)
        {
            iniFile = IniFile;
            // A rooted path (drive, UNC or \dir) is kept; any other name is taken from the exe's
            // folder.
            try // does it already have the full path?
            {
                if (!Path.IsPathRooted(IniFile))
                {
                    // if not, assume that it is in local directory.
                    iniFile = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\" + IniFile;
                }
            }
            catch { }
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.iniFile);
        }
        public string GetString(string Section, string Key, string defaultVal)
        {
            // A value longer than this buffer is cut short by the API rather than failing.
            StringBuilder sb = new StringBuilder(512);
            int i = GetPrivateProfileString(Section, Key, "", sb, 512, this.iniFile);
            if (sb.Length < 1) return defaultVal; else return sb.ToString();
        }
        public int GetInt(string Section, string Key, int defaultVal)
        {
            StringBuilder sb = new StringBuilder(255);
            int i = GetPrivateProfileString(Section, Key, "", sb, 255, this.iniFile);
            // Text that is not a whole number makes int.Parse throw, and nothing here catches it.
            if (sb.Length < 1) return defaultVal; else return int.Parse(sb.ToString());
        }
        public bool GetBool(string Section, string Key, bool defaultVal)
        {
            StringBuilder sb = new StringBuilder(255);
            int i = GetPrivateProfileString(Section, Key, "", sb, 255, this.iniFile);
            if (sb.Length < 1) return defaultVal; else
            {
                // Only "true", in any case, gives true; any other non-empty text such as "yes" or
                // "1" gives false, not defaultVal.
                if (sb.ToString().ToLower() == "true") return true; else return false;
            }
        }

    }

}
