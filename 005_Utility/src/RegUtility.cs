/*
 * Reads registry keys and values named by full paths such as "HKLM\SOFTWARE\x\y". A path whose
 * first part names no hive is taken under HKLM, so the key paths GetRegSubKeys and
 * GetRegValueNames return (without the hive) can be passed back with or without "HKLM\".
 */
using System.Collections;
using Microsoft.Win32;

namespace Utility
{
    public class RegUtility
    {
        /// <summary>
        /// Every key below keyPath, at any depth, parents before their children, as paths without
        /// the hive. A missing key gives an empty list.
        /// </summary>
        public ArrayList GetRegSubKeys(string keyPath)
        {
            ArrayList list = new ArrayList();
            using (RegistryKey key = OpenKey(keyPath))
            {
                if (key != null) AddSubKeys(key, StripHive(keyPath), list);
            }
            return list;
        }

        private void AddSubKeys(RegistryKey key, string path, ArrayList list)
        {
            foreach (string name in key.GetSubKeyNames())
            {
                string sub = path + "\\" + name;
                list.Add(sub);
                using (RegistryKey subKey = key.OpenSubKey(name))
                {
                    if (subKey != null) AddSubKeys(subKey, sub, list);
                }
            }
        }

        /// <summary>
        /// The values of the key as "key\valueName" paths without the hive; empty for a missing key.
        /// </summary>
        public ArrayList GetRegValueNames(string keyPath)
        {
            ArrayList list = new ArrayList();
            using (RegistryKey key = OpenKey(keyPath))
            {
                if (key != null)
                    foreach (string name in key.GetValueNames())
                        list.Add(StripHive(keyPath) + "\\" + name);
            }
            return list;
        }

        /// <summary>
        /// valuePath is "key\valueName"; throws when the key is missing.
        /// </summary>
        public RegistryValueKind GetValueKind(string valuePath)
        {
            int i = valuePath.LastIndexOf('\\');
            using (RegistryKey key = OpenKey(valuePath.Substring(0, i)))
            {
                return key.GetValueKind(valuePath.Substring(i + 1));
            }
        }

        /// <summary>
        /// The data of "key\valueName", or null when the key or value is missing.
        /// </summary>
        public object GetValue(string valuePath)
        {
            int i = valuePath.LastIndexOf('\\');
            using (RegistryKey key = OpenKey(valuePath.Substring(0, i)))
            {
                return key == null ? null : key.GetValue(valuePath.Substring(i + 1));
            }
        }

        /// <summary>
        /// Opens the key read-only; null when it is missing.
        /// </summary>
        internal static RegistryKey OpenKey(string path)
        {
            return (Hive(path) ?? Registry.LocalMachine).OpenSubKey(StripHive(path));
        }

        /// <summary>
        /// The root key named by the first part of the path (HKLM, HKEY_LOCAL_MACHINE,
        /// LOCAL_MACHINE, and the same for the current user and users), or null.
        /// </summary>
        private static RegistryKey Hive(string path)
        {
            switch (path.Split('\\')[0].ToUpper().Replace("HKEY_", ""))
            {
                case "HKLM": case "LOCAL_MACHINE": return Registry.LocalMachine;
                case "HKCU": case "CURRENT_USER": return Registry.CurrentUser;
                case "HKU": case "USERS": return Registry.Users;
            }
            return null;
        }

        private static string StripHive(string path)
        {
            if (Hive(path) != null)
                path = path.IndexOf('\\') == -1 ? "" : path.Substring(path.IndexOf('\\') + 1);
            return path.TrimEnd('\\');
        }
    }
}
