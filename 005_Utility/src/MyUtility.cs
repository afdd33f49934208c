/*
 * Small helpers shared by every part: argument lookup in command lines and run files, string
 * cutting and splitting, base64 text, file and folder helpers, registry, WMI and directory-search
 * readers, grid helpers for the screens, and the progress messages the collectors send to the
 * GUI window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Utility
{
    public static class MyUtility
    {
        #region Arguments
        // args is a command line (string[]) or the lines of a run file (List<string>). A flag
        // matches a whole entry, ignoring case and surrounding spaces; its value is the next entry.

        public static bool ArgHave(IList<string> args, string flag)
        {
            return ArgIndex(args, flag) != -1;
        }

        public static string ArgGetString(IList<string> args, string flag, string def)
        {
            int i = ArgIndex(args, flag);
            if (i == -1 || i + 1 >= args.Count) return def;
            return args[i + 1].Trim();
        }

        public static int ArgGetInt(IList<string> args, string flag, int def)
        {
            int value;
            return int.TryParse(ArgGetString(args, flag, ""), out value) ? value : def;
        }

        private static int ArgIndex(IList<string> args, string flag)
        {
            for (int i = 0; i < args.Count; i++)
                if (args[i] != null && string.Equals(args[i].Trim(), flag, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
        #endregion

        #region Strings
        // The cutters are case-sensitive and give "" when a marker is missing.

        public static string GetStringBetween(string s, string start, string end)
        {
            int i = s.IndexOf(start, StringComparison.Ordinal);
            if (i == -1) return "";
            i += start.Length;
            int j = s.IndexOf(end, i, StringComparison.Ordinal);
            return j == -1 ? "" : s.Substring(i, j - i);
        }

        public static string GetStringAfter(string s, string marker)
        {
            int i = s.IndexOf(marker, StringComparison.Ordinal);
            return i == -1 ? "" : s.Substring(i + marker.Length);
        }

        public static string GetStringBefore(string s, string marker)
        {
            int i = s.IndexOf(marker, StringComparison.Ordinal);
            return i == -1 ? "" : s.Substring(0, i);
        }

        public static string LowercaseFirst(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            return char.ToLower(s[0]) + s.Substring(1);
        }

        /// <summary>
        /// Splits a list such as "21 25 53" (spaces, tabs, line breaks or commas) into its
        /// entries, never null. toLower lowers each entry: the port and default URL lists pass true,
        /// custom URLs pass false and keep their case, since URL paths may be case-sensitive.
        /// </summary>
        public static List<string> StringToList(string s, bool toLower)
        {
            List<string> list = new List<string>();
            if (string.IsNullOrEmpty(s)) return list;
            foreach (string item in s.Split(new char[] { ' ', '\t', '\r', '\n', ',' }, StringSplitOptions.RemoveEmptyEntries))
                list.Add(toLower ? item.ToLower() : item);
            return list;
        }

        /// <summary>
        /// Entries that are not whole numbers are left out.
        /// </summary>
        public static List<int> StringListToIntList(List<string> list)
        {
            List<int> ints = new List<int>();
            int value;
            foreach (string s in list)
                if (int.TryParse(s, out value)) ints.Add(value);
            return ints;
        }

        // Base64 of the text's UTF-8 bytes, and back.
        public static string EncodeTo64(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

        public static string DecodeFrom64(string s)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(s));
        }

        public static string B64Text(string s)
        {
            return EncodeTo64(s);
        }

        /// <summary>
        /// Reads len bytes at offset as an unsigned little-endian number (the byte order of
        /// index.dat), whatever the machine's own order; out-of-range offsets throw.
        /// </summary>
        public static uint ReverseBytesToUint(byte[] b, int offset, int len)
        {
            uint value = 0;
            for (int i = len - 1; i >= 0; i--)
                value = (value << 8) | b[offset + i];
            return value;
        }
        #endregion

        #region Files and folders
        // None of these throws except CopyFileWithCreateDir.

        public static void CreateDir(string dir)
        {
            CreateDir(dir, 0);
        }

        /// <summary>
        /// Creates the folder and any missing parents; a failure is tried again up to retries more
        /// times, a second apart. Backslashes become the system's separator (under Mono,
        /// MONO_IOMAP maps them for file access but not for Directory.CreateDirectory).
        /// </summary>
        public static void CreateDir(string dir, int retries)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    Directory.CreateDirectory(dir.Replace('\\', Path.DirectorySeparatorChar));
                    return;
                }
                catch
                {
                    if (i >= retries) return;
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Deletes the folder with everything in it.
        /// </summary>
        public static void RemoveDir(string dir)
        {
            try
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
            catch { }
        }

        public static void FileDelete(string file)
        {
            try
            {
                if (File.Exists(file)) File.Delete(file);
            }
            catch { }
        }

        /// <summary>
        /// Copies src to dst, overwriting it, after creating dst's folder.
        /// </summary>
        public static void CopyFileWithCreateDir(string src, string dst)
        {
            string dir = Path.GetDirectoryName(dst);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.Copy(src, dst, true);
        }

        /// <summary>
        /// Writes text as the whole file dir\fileName, replacing an older one.
        /// </summary>
        public static void QuickLog(string text, string dir, string fileName)
        {
            try
            {
                File.WriteAllText(Path.Combine(dir, fileName), text);
            }
            catch { }
        }

        /// <summary>
        /// The file's text, or def when it cannot be read or is empty.
        /// </summary>
        public static string QuickRead2(string file, string def)
        {
            string text = "";
            try
            {
                text = File.ReadAllText(file);
            }
            catch { }
            return text == "" ? def : text;
        }
        #endregion

        #region Registry
        /// <summary>
        /// A value of the current user's hive (the callers read user policy keys under
        /// Software\Policies), or def when the key or value is missing.
        /// </summary>
        public static string QuickRead(string keyPath, string valueName, string def)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
            {
                return GetTargetValue(key, valueName, def);
            }
        }

        public static string QuickRead(string keyPath, string valueName)
        {
            return QuickRead(keyPath, valueName, "");
        }

        /// <summary>
        /// The values of hive\keyPath as "name=data" pairs joined by "; ", or def when the key is
        /// missing or cannot be read. label is the report element the text goes to.
        /// </summary>
        public static string QuickReadNoException(string hive, string label, string keyPath, string def)
        {
            try
            {
                using (RegistryKey key = RegUtility.OpenKey(hive + "\\" + keyPath))
                {
                    if (key == null) return def;
                    List<string> pairs = new List<string>();
                    foreach (string name in key.GetValueNames())
                        pairs.Add(name + "=" + ValueText(key.GetValue(name)));
                    return string.Join("; ", pairs.ToArray());
                }
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// The subkey names of HKLM\path on computer in the 64- or 32-bit view, or null when the
        /// registry or key cannot be opened.
        /// </summary>
        public static string[] GetSubkeys(string computer, bool do64, string path)
        {
            try
            {
                using (RegistryKey key = TargetKey(computer, do64, path))
                {
                    return key == null ? null : key.GetSubKeyNames();
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Opens HKLM\fullPath on computer through the remote registry in the chosen view; null
        /// when the key is missing, an exception when the registry cannot be reached.
        /// </summary>
        public static RegistryKey TargetKey(string computer, bool do64, string fullPath)
        {
            using (RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, computer, do64 ? RegistryView.Registry64 : RegistryView.Registry32))
            {
                return baseKey.OpenSubKey(fullPath);
            }
        }

        /// <summary>
        /// The value as text, or def when the key is null or the value is missing.
        /// </summary>
        public static string GetTargetValue(RegistryKey key, string name, string def)
        {
            object value = key == null ? null : key.GetValue(name);
            return value == null ? def : ValueText(value);
        }

        private static string ValueText(object value)
        {
            if (value is string[]) return string.Join(";", (string[])value);
            if (value is byte[]) return BitConverter.ToString((byte[])value);
            return value.ToString();
        }
        #endregion

        #region WMI and directory
        /// <summary>
        /// The WMI property as text, or def when it is null, missing or cannot be read.
        /// </summary>
        public static string GetProperty(this ManagementBaseObject mo, string prop, string def)
        {
            try
            {
                object value = mo[prop];
                return value == null ? def : value.ToString();
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// The values of a search result property (name matched ignoring case) joined with ", ",
        /// which is how 007 FormatMembers splits member lists; "" when the property is missing.
        /// </summary>
        public static string GetStringFromProperty(ResultPropertyCollection props, string name)
        {
            return string.Join(", ", GetStringListFromProperty(props, name).ToArray());
        }

        public static List<string> GetStringListFromProperty(ResultPropertyCollection props, string name)
        {
            List<string> values = new List<string>();
            foreach (string key in props.PropertyNames)
                if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
                    foreach (object value in props[key])
                        values.Add(DirectoryValueText(value));
            return values;
        }

        /// <summary>
        /// Every property of a directory entry, its values joined by sep. Reading the names binds
        /// to the server, so bad credentials throw here.
        /// </summary>
        public static Dictionary<string, string> GetAllProperties(PropertyCollection props, string sep)
        {
            Dictionary<string, string> all = new Dictionary<string, string>();
            foreach (string name in props.PropertyNames)
            {
                List<string> values = new List<string>();
                foreach (object value in props[name])
                    values.Add(DirectoryValueText(value));
                all[name] = string.Join(sep, values.ToArray());
            }
            return all;
        }

        /// <summary>
        /// Prints every property of a search result to the console, one "name: values" line each.
        /// </summary>
        public static void ListAllProperties(SearchResult result)
        {
            foreach (string name in result.Properties.PropertyNames)
                Console.WriteLine(name + ": " + GetStringFromProperty(result.Properties, name));
        }

        /// <summary>
        /// Binary values are shown as a SID (objectSid) where they parse as one, else as hex.
        /// </summary>
        private static string DirectoryValueText(object value)
        {
            byte[] bytes = value as byte[];
            if (bytes == null) return Convert.ToString(value);
            try
            {
                return new SecurityIdentifier(bytes, 0).Value;
            }
            catch
            {
                return BitConverter.ToString(bytes);
            }
        }
        #endregion

        #region This machine
        public static string GetMacAddress()
        {
            return Network.NetUtilities.GetMacAddress();
        }

        public static bool IsValidIP(string addr)
        {
            return Network.NetUtilities.IsValidIP(addr);
        }

        /// <summary>
        /// The IPv4 addresses of the interfaces that are up, loopback left out, joined by ", ".
        /// </summary>
        public static string GetIpAddresses()
        {
            List<string> ips = new List<string>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                foreach (UnicastIPAddressInformation a in nic.GetIPProperties().UnicastAddresses)
                    if (a.Address.AddressFamily == AddressFamily.InterNetwork) ips.Add(a.Address.ToString());
            }
            return string.Join(", ", ips.ToArray());
        }

        public static string GetOperatingSystem()
        {
            return Environment.OSVersion.VersionString;
        }

        /// <summary>
        /// isAdmin tells whether the process runs as a member of the Administrators role (root
        /// under Mono); identity gets the account name. Both stay as they were if that fails.
        /// </summary>
        public static void CheckAdminRights(ref bool isAdmin, ref string identity)
        {
            try
            {
                WindowsIdentity id = WindowsIdentity.GetCurrent();
                identity = id.Name;
                isAdmin = new WindowsPrincipal(id).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch { }
        }
        #endregion

        #region Grids
        /// <summary>
        /// Sets selectedRow to the row under the mouse, or -1 off the rows (header, empty area).
        /// </summary>
        public static void DgvHitTest(DataGridView dgv, MouseEventArgs e, ref int selectedRow)
        {
            selectedRow = dgv.HitTest(e.X, e.Y).RowIndex;
        }

        /// <summary>
        /// Writes the grid's rows, and first its headers when includeHeaders, leaving out the
        /// columns whose lower-cased header is in excludedHeaders. Fields are joined by delimiter;
        /// "&lt;auto&gt;" pads each column to its widest field instead, two spaces apart.
        /// </summary>
        public static void DgvSaveData(DataGridView dgv, StreamWriter sw, List<string> excludedHeaders, bool includeHeaders, string delimiter)
        {
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn c in dgv.Columns)
                if (!excludedHeaders.Contains(c.HeaderText.ToLower())) cols.Add(c);

            List<string[]> lines = new List<string[]>();
            if (includeHeaders) lines.Add(cols.ConvertAll(c => c.HeaderText).ToArray());
            foreach (DataGridViewRow row in dgv.Rows)
                if (!row.IsNewRow) lines.Add(cols.ConvertAll(c => Convert.ToString(row.Cells[c.Index].Value)).ToArray());

            bool auto = delimiter == "<auto>";
            int[] widths = new int[cols.Count];
            foreach (string[] line in lines)
                for (int i = 0; i < line.Length; i++) widths[i] = Math.Max(widths[i], line[i].Length);
            foreach (string[] line in lines)
            {
                if (auto)
                    for (int i = 0; i < line.Length; i++) line[i] = line[i].PadRight(widths[i]);
                sw.WriteLine(auto ? string.Join("  ", line).TrimEnd() : string.Join(delimiter, line));
            }
        }

        public static void CopySelectedCellsToClipboard(DataGridView dgv)
        {
            DataObject data = dgv.GetClipboardContent();
            if (data != null) Clipboard.SetDataObject(data);
        }
        #endregion

        #region Messages to the GUI
        private const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// The Win32 COPYDATASTRUCT, as 009 MainForm.COPYDATASTRUCT reads it (lpData an ANSI string).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Sends msg (a progress text such as "NET:3 of 10 finished.") to the GUI window as
        /// WM_COPYDATA: a COPYDATASTRUCT in unmanaged memory whose lpData points to the ANSI text,
        /// the message 009 MainForm.WndProc hands to the progress screen.
        /// The collectors run on threads inside the GUI process, so when gui is this process the
        /// message goes to its first open form (the main window): the form's WndProc is called on
        /// its own thread through Control.Invoke, by reflection since WndProc is protected. This
        /// needs no window-system call and works on Windows and under Mono alike. For another
        /// process, Windows' SendMessage carries it to that process's main window. Like
        /// SendMessage, the call waits until the window has handled the text; the memory is freed
        /// afterwards. Nothing is sent for a null process or when no window is open, and no error
        /// reaches the caller.
        /// </summary>
        public static void SendMessageToGUI(Process gui, string msg)
        {
            if (gui == null) return;
            COPYDATASTRUCT cds = new COPYDATASTRUCT();
            cds.cbData = msg.Length + 1;
            cds.lpData = Marshal.StringToHGlobalAnsi(msg);
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
            try
            {
                Marshal.StructureToPtr(cds, lParam, false);
                if (gui.Id == Process.GetCurrentProcess().Id)
                {
                    Form form = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
                    if (form == null || !form.IsHandleCreated) return;
                    MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
                    form.Invoke((MethodInvoker)delegate
                    {
                        wndProc.Invoke(form, new object[] { Message.Create(form.Handle, WM_COPYDATA, IntPtr.Zero, lParam) });
                    });
                }
                else if (Environment.OSVersion.Platform == PlatformID.Win32NT && gui.MainWindowHandle != IntPtr.Zero)
                {
                    SendMessage(gui.MainWindowHandle, WM_COPYDATA, IntPtr.Zero, lParam);
                }
            }
            catch { }
            finally
            {
                Marshal.FreeHGlobal(lParam);
                Marshal.FreeHGlobal(cds.lpData);
            }
        }
        #endregion
    }
}
