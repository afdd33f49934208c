/*
 * Exercises the Utility library's helpers, one area per test. The areas are argument lookup in
 * command-line arrays and run-file lists, string cutting and splitting, Base64 and byte reading,
 * IPv4 validation and range counting, folder and zip handling, registry reads under a throwaway
 * HKCU key, saving a DataGridView as text, and sending progress texts to a window. Each test
 * creates and removes its own files or keys, so the tests do not depend on one another. The last
 * test runs a real Windows Forms message loop and sends to it from a worker thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Utility;
using Utility.Network;
using Xunit;

namespace Tests
{
    public class UtilityTests
    {
        [Fact]
        public void ArgumentsFromCommandLineAndRunFile()
        {
            // A command line as an array, with each flag's value in the entry after it.
            string[] cmd = { "-v", "-file", "run.txt", "-portto", "7" };
            // Run-file entries may carry trailing spaces and differ in case. "-outdir" is the last
            // entry, so no value follows it.
            List<string> runFile = new List<string> { "-SCANTYPE ", "ndc ", "-portto", "x", "-outdir" };

            Assert.True(MyUtility.ArgHave(cmd, "-v"));
            Assert.False(MyUtility.ArgHave(runFile, "-v"));
            Assert.Equal("run.txt", MyUtility.ArgGetString(cmd, "-file", ""));
            // Matching ignores case and trailing spaces in both flag and value, so "-SCANTYPE "
            // matches "-scantype" and yields "ndc".
            Assert.Equal("ndc", MyUtility.ArgGetString(runFile, "-scantype", ""));
            // A flag with nothing after it gives the default, just as an absent flag does below.
            Assert.Equal("def", MyUtility.ArgGetString(runFile, "-outdir", "def"));
            Assert.Equal("def", MyUtility.ArgGetString(cmd, "-comment", "def"));
            Assert.Equal(7, MyUtility.ArgGetInt(new List<string>(cmd), "-portto", 0));
            // The value after "-portto" is "x", which is not a number, so the default 3 comes
            // back.
            Assert.Equal(3, MyUtility.ArgGetInt(runFile, "-portto", 3));
        }

        [Fact]
        public void StringCuttersAndLists()
        {
            string msg = "Logon ID: 0x1\r\nLogon Type:\t3\r\nAccount Name: bob";
            // The text between "Logon Type:" and the next "\n" is "\t3\r", which Trim turns into
            // "3".
            Assert.Equal("3", MyUtility.GetStringBetween(msg, "Logon Type:", "\n").Trim());
            // "Account Name:" is on the last line with no "\n" after it, so the result is empty
            // rather than the rest of the text.
            Assert.Equal("", MyUtility.GetStringBetween(msg, "Account Name:", "\n"));
            Assert.Equal("", MyUtility.GetStringBetween(msg, "Missing:", "\n"));
            Assert.Equal("user", MyUtility.GetStringAfter(@"DOM\user", @"\"));
            Assert.Equal("", MyUtility.GetStringAfter("user", @"\"));
            // Cutting at ",DC" leaves the OU part of a distinguished name; without the marker the
            // result is empty.
            Assert.Equal("OU=Sales,OU=Staff", MyUtility.GetStringBefore("OU=Sales,OU=Staff,DC=corp,DC=local", ",DC"));
            Assert.Equal("", MyUtility.GetStringBefore("CN=x", ",DC"));
            Assert.Equal("computerName", MyUtility.LowercaseFirst("ComputerName"));

            // With true, the text is split on spaces, trimmed and lowercased, and the empty pieces
            // from leading, trailing or repeated spaces are dropped.
            Assert.Equal(new[] { "http://a.com|sm", "b.org" }, MyUtility.StringToList(" http://A.com|SM  b.org ", true));
            // With false, case is kept, and here a comma separates the entries.
            Assert.Equal(new[] { "http://A.com/Path", "c.net" }, MyUtility.StringToList("http://A.com/Path,c.net", false));
            Assert.Empty(MyUtility.StringToList("", true));
            // StringListToIntList drops "x", which is not a number, and keeps 21 and 443 in order.
            Assert.Equal(new List<int> { 21, 443 }, MyUtility.StringListToIntList(MyUtility.StringToList("21 x 443", true)));
        }

        [Fact]
        public void Base64BytesAndAddresses()
        {
            // The non-ASCII arrow and the CRLF check that the round trip keeps multi-byte UTF-8
            // characters and line breaks.
            string text = "trace → 10.0.0.1\r\n";
            Assert.Equal(text, MyUtility.DecodeFrom64(MyUtility.EncodeTo64(text)));
            Assert.Equal(text, Encoding.UTF8.GetString(Convert.FromBase64String(MyUtility.B64Text(text))));

            byte[] b = { 0xFF, 0x78, 0x56, 0x34, 0x12, 0xFF };
            // Four bytes from offset 1 are read least significant first: 78 56 34 12 gives
            // 0x12345678.
            Assert.Equal(0x12345678u, MyUtility.ReverseBytesToUint(b, 1, 4));
            // With length 2 only 78 56 are read, giving 0x5678.
            Assert.Equal(0x5678u, MyUtility.ReverseBytesToUint(b, 1, 2));
            // Offset 4 with length 4 needs bytes 4 to 7, but the array has only 6 bytes.
            Assert.ThrowsAny<Exception>(() => MyUtility.ReverseBytesToUint(b, 4, 4));

            Assert.True(MyUtility.IsValidIP("192.168.1.254"));
            // A first octet of 0 is rejected, as are an octet above 255 and a host name.
            Assert.False(MyUtility.IsValidIP("0.1.2.3"));
            Assert.False(MyUtility.IsValidIP("10.0.0.256"));
            Assert.False(MyUtility.IsValidIP("host.example"));
            // The end address 255.255.255.255 used to wrap the counter and loop forever.
            Assert.Equal(2, NetUtilities.GetIpCount("255.255.255.254-255.255.255.255"));
            // Counts add up over the list: two addresses from the first range plus one from a
            // range whose ends are equal.
            Assert.Equal(3, NetUtilities.GetIpCount(new List<string> { "10.0.0.1-10.0.0.2", "255.255.255.255-255.255.255.255" }));
        }

        [Fact]
        public void FolderHelpersAndZipRoundTrip()
        {
            string root = Path.Combine(Path.GetTempPath(), "u5-" + Guid.NewGuid().ToString("N"));
            // CreateDir is given a backslash path, and the check through Path.Combine shows that
            // both folder levels were created.
            string src = root + "\\src";
            MyUtility.CreateDir(src + "\\sub", 0);
            Assert.True(Directory.Exists(Path.Combine(root, "src", "sub")));
            File.WriteAllText(Path.Combine(root, "a.txt"), "alpha");
            // The target's missing folders, sub\deeper, must be created before the copy.
            MyUtility.CopyFileWithCreateDir(Path.Combine(root, "a.txt"), src + "\\sub\\deeper\\a.txt");
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(root, "src", "sub", "deeper", "a.txt")));
            File.WriteAllText(Path.Combine(root, "b.sdf"), "beta");

            // An archive name without a dot gets ".zip"; a second run must replace, not keep, the
            // entries of the first archive of that name.
            string archive = Path.Combine(root, "out");
            string tmp = Path.Combine(root, "ziptmp");
            // The first archive holds a.txt and b.sdf; tmp is a working folder that Compress must
            // remove after each call.
            Zip.Compress(archive, new List<string> { Path.Combine(root, "a.txt"), Path.Combine(root, "b.sdf") }, tmp);
            File.WriteAllText(Path.Combine(root, "a.txt"), "alpha2");
            // The second run packs only the changed a.txt under the same archive name.
            Zip.Compress(archive, new List<string> { Path.Combine(root, "a.txt") }, tmp);
            Assert.False(Directory.Exists(tmp));
            // The archive received the ".zip" ending, Read matches the entry name regardless of
            // case, and the content comes from the second run.
            Assert.Equal("alpha2", Encoding.UTF8.GetString(Zip.Read(archive + ".zip", "A.TXT")));
            // Read returns null for an entry the archive lacks, so b.sdf from the first run is
            // gone.
            Assert.Null(Zip.Read(archive + ".zip", "b.sdf"));
            // An archive that cannot be written (its folder is gone) is an error, not a silent miss.
            Assert.ThrowsAny<Exception>(() => Zip.Compress(Path.Combine(root, "gone", "out.zip"), new List<string> { Path.Combine(root, "a.txt") }, tmp));
            // The working folder must also be removed when Compress throws.
            Assert.False(Directory.Exists(tmp));

            string outdir = Path.Combine(root, "x");
            Zip.Extract(archive + ".zip", outdir);
            Assert.Equal("alpha2", File.ReadAllText(Path.Combine(outdir, "a.txt")));

            MyUtility.RemoveDir(root);
            // A second RemoveDir on a folder that is already gone, and deleting an absent file,
            // must both pass without throwing.
            MyUtility.RemoveDir(root);
            MyUtility.FileDelete(Path.Combine(root, "none.txt"));
            Assert.False(Directory.Exists(root));
        }

        [Fact]
        public void RegistryTreeAndQuickReads()
        {
            // A unique key name keeps runs apart, and the finally block removes the key whatever
            // the outcome.
            string path = @"Software\Utility.Tests." + Guid.NewGuid().ToString("N");
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(path + @"\Zones\1"))
            {
                // One DWORD and one multi-string value, so that both kind and value reads can be
                // checked.
                k.SetValue("1200", 3, RegistryValueKind.DWord);
                k.SetValue("Name", new[] { "a", "b" }, RegistryValueKind.MultiString);
            }
            // An empty "deep" key under Zones\1 checks that keys are listed at every depth.
            Registry.CurrentUser.CreateSubKey(path + @"\Zones\1\deep").Close();
            try
            {
                RegUtility reg = new RegUtility();
                // GetRegSubKeys takes a path with a hive prefix and returns every key below it,
                // nested ones included, as paths without the prefix, with the parent before the
                // child.
                Assert.Equal(new object[] { path + @"\Zones\1", path + @"\Zones\1\deep" }, reg.GetRegSubKeys(@"HKCU\" + path + @"\Zones\").ToArray());
                Assert.Empty(reg.GetRegSubKeys(@"HKCU\" + path + @"\None"));
                List<string> names = new List<string>();
                foreach (string t in reg.GetRegValueNames(@"HKCU\" + path + @"\Zones\1")) names.Add(t);
                // The order of value names is not asserted, so they are sorted before comparing,
                // which puts "1200" before "Name".
                names.Sort();
                Assert.Equal(new[] { path + @"\Zones\1\1200", path + @"\Zones\1\Name" }, names);
                // GetValueKind and GetValue take the full value path that GetRegValueNames
                // returned, with the hive prefix added back; names[1] is the multi-string value.
                Assert.Equal(RegistryValueKind.MultiString, reg.GetValueKind(@"HKCU\" + names[1]));
                // The DWORD comes back as the boxed int 3.
                Assert.Equal(3, reg.GetValue(@"HKCU\" + names[0]));

                // QuickRead reads under HKCU and returns the value as a string, so the DWORD 3
                // becomes "3".
                Assert.Equal("3", MyUtility.QuickRead(path + @"\Zones\1", "1200"));
                Assert.Equal("def", MyUtility.QuickRead(path + @"\Zones\1", "Missing", "def"));
                // An absent value and an absent key both give the default.
                Assert.Equal("def", MyUtility.QuickRead(path + @"\None", "1200", "def"));
                // Lists every value of the key as name=value, with the multi-string's items joined
                // by ";".
                string all = MyUtility.QuickReadNoException("CURRENT_USER", "Label", path + @"\Zones\1", "");
                Assert.Contains("1200=3", all);
                Assert.Contains("Name=a;b", all);
                Assert.Equal("none", MyUtility.QuickReadNoException("CURRENT_USER", "Label", path + @"\None", "none"));
            }
            finally
            {
                // Runs even after a failed assertion and deletes the whole test tree.
                Registry.CurrentUser.DeleteSubKeyTree(path);
            }
        }

        [Fact]
        public void GridSavedAlignedOrDelimited()
        {
            DataGridView dgv = new DataGridView();
            dgv.Columns.Add("ComputerColumn", "Computer Name");
            dgv.Columns.Add("WmiColumn", "WMI");
            dgv.Columns.Add("StatusColumn", "Status");
            dgv.Rows.Add("pc1", "yes", "ok");
            dgv.Rows.Add("server-22", "no", "WMI ERROR: denied");

            string Save(bool headers, string delimiter)
            {
                MemoryStream ms = new MemoryStream();
                StreamWriter sw = new StreamWriter(ms);
                // "status" names the column to leave out, so the Status column is missing from
                // both outputs.
                MyUtility.DgvSaveData(dgv, sw, new List<string> { "status" }, headers, delimiter);
                sw.Flush();
                // CRLF is turned into LF, so the expected strings do not depend on the writer's
                // line ending.
                return Encoding.UTF8.GetString(ms.ToArray()).Replace("\r\n", "\n");
            }

            // "<auto>" pads each column except the last to its widest cell plus two spaces.
            // "Computer Name" is 13 wide, so "pc1" is followed by 12 spaces and "server-22" by 6
            // before the next column.
            Assert.Equal("Computer Name  WMI\npc1            yes\nserver-22      no\n", Save(true, "<auto>"));
            // Without headers and with ";" as the delimiter, the cells are joined with no padding.
            Assert.Equal("pc1;yes\nserver-22;no\n", Save(false, ";"));
        }

        /// <summary>
        /// A form that records the text of each incoming copy-data message before passing the
        /// message on to normal handling.
        /// </summary>
        class ProgressForm : Form
        {
            public List<string> Texts = new List<string>();

            /// <summary>
            /// Sequential layout keeps the native field order, and lpData is marshalled as a
            /// pointer to an ANSI string.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            struct COPYDATASTRUCT
            {
                public IntPtr dwData;
                public int cbData;
                [MarshalAs(UnmanagedType.LPStr)]
                public string lpData;
            }

            protected override void WndProc(ref Message m)
            {
                // Messages with this number carry the structure in LParam, and GetLParam marshals
                // it into the struct.
                if (m.Msg == 0x004A)
                    Texts.Add(((COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT))).lpData);
                // Passing every message on keeps the form's normal handling, including its
                // closing.
                base.WndProc(ref m);
            }
        }

        [Fact]
        public void ProgressTextsReachTheOpenWindow()
        {
            ProgressForm form = new ProgressForm();
            // Sending starts only after Shown, when the window exists and its message loop is
            // running.
            form.Shown += delegate
            {
                // The texts are sent from a worker thread while the UI thread keeps pumping the
                // messages that receive them.
                new Thread(() =>
                {
                    // A process object looked up by id, which refers to this same process.
                    MyUtility.SendMessageToGUI(Process.GetProcessById(Process.GetCurrentProcess().Id), "NET:1 of 4 finished.");
                    // A null process must send nothing and must not throw, so "AD:lost" never
                    // reaches the form.
                    MyUtility.SendMessageToGUI(null, "AD:lost");
                    MyUtility.SendMessageToGUI(Process.GetCurrentProcess(), "SDC:Completed.");
                    // BeginInvoke runs Close on the UI thread, which ends Application.Run.
                    form.BeginInvoke((MethodInvoker)form.Close);
                }).Start();
            };
            Application.Run(form);
            // Only the two texts sent with a process arrive, in the order they were sent.
            Assert.Equal(new[] { "NET:1 of 4 finished.", "SDC:Completed." }, form.Texts);
        }
    }
}
