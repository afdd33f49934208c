/*
 * Drives MergerMainForm without a user. Archives are built in a per-test temporary folder with
 * Pack, private controls, fields and click handlers are reached through reflection, and the test
 * thread pumps Windows Forms messages while the merge's background worker runs. The first test
 * opens the merged .ndf's database and traces where each .cdf's computer and child rows landed.
 * The second closes the dialog part way through and checks which .cdf entries were moved under
 * mergedCdfs/.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ionic.Zip;
using NetworkDetectiveHelper;
using NetworkDetectiveHelper.Merger;
using SQLiteHelper;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The merger dialog's Merge Now on an archive laid out as the collectors write it: an .ndf and
    /// .cdf zips, each holding a database of 007's schema (blank-database.sql), and a Mac scan (text).
    /// </summary>
    public class MergerTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "nd004m-" + Guid.NewGuid().ToString("N"));

        public MergerTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        // name (x.ndf or x.cdf): a zip holding x.s3db, made from the schema and the given statements
        string Pack(string name, params string[] sql)
        {
            string s3db = Path.Combine(dir, Path.GetFileNameWithoutExtension(name) + ".s3db");
            // The database is opened with SqliteHelper.dbpwd so that the merger's own helpers can
            // open it. Open, like ExecuteNonQuery below, returns "" on success.
            var db = new SQLiteDatabase("Data Source=" + s3db + ";Password=" + SqliteHelper.dbpwd);
            Assert.Equal("", db.Open());
            int rows = 0;
            Assert.Equal("", db.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "blank-database.sql")), ref rows));
            foreach (string s in sql) Assert.Equal("", db.ExecuteNonQuery(s, ref rows));
            db.Close();
            string file = Path.Combine(dir, name);
            // The "" directory puts x.s3db at the root of the zip. The loose .s3db is then
            // deleted, so only the packed copy remains.
            using (ZipFile z = new ZipFile(file)) { z.AddFile(s3db, ""); z.Save(); }
            File.Delete(s3db);
            return file;
        }

        static List<string> Rows(SQLiteDatabase db, string sql)
        {
            DataTable dt = new DataTable();
            Assert.Equal("", db.GetDataTable(sql, ref dt));
            List<string> rows = new List<string>();
            // Columns are joined with "|". A null column gives "", which is why expected rows such
            // as "1|PC1|1|5|Windows 10|" end in an empty field.
            foreach (DataRow r in dt.Rows) rows.Add(string.Join("|", Array.ConvertAll(r.ItemArray, o => o.ToString())));
            return rows;
        }

        [Fact]
        public void MergeNowMatchesByNameThenServiceTagElseInsertsAndCopiesChildRows()
        {
            string ndz = Path.Combine(dir, "collected.zip");
            using (ZipFile z = new ZipFile(ndz))
            {
                z.AddFile(Pack("net.ndf",
                    "insert into domains (name, isWorkgroup) values ('Corp', 'False')",
                    "insert into computers (name, domainId, scanRecordId) values ('PC1', 1, 5)",
                    // found by the network scan only, under its address: no domain yet
                    "insert into computers (name, domainId, scanRecordId, serviceTag) values ('10.0.0.2', -1, 7, 'TAG2')",
                    "insert into collectionDetails (property, value) values ('guid', 'old')"), "");
                z.AddFile(Pack("PC1.cdf",
                    "insert into computers (name, localDomain, caption, serviceTag) values ('PC1', 'corp', 'Windows 10', 'TAG1')",
                    "insert into cpus (name, computerId) values ('i5', 1)",
                    "insert into shares (id, name, computerId) values (1, 'C$', 1), (2, 'Data', 1)",
                    "insert into sharesTrustees (name, shareId) values ('Administrators', 1), ('Everyone', 2)"), "");
                z.AddFile(Pack("PC2.cdf",
                    "insert into computers (name, localDomain, caption, serviceTag) values ('PC2', 'corp', 'Windows 11', 'TAG2')",
                    "insert into apps (name, computerId) values ('7-Zip', 1)"), "");
                z.AddFile(Pack("PC4.cdf",
                    "insert into computers (name, localDomain) values ('PC4', 'corp')",
                    "insert into disks (drive, computerId) values ('C:', 1)"), "");
                z.AddEntry("MAC1.cdf", Encoding.ASCII.GetBytes("Mac scan\nRun Date: 2024-09-02 10:15:00\nResolv.conf:\ndomain corp\nHardware:\n  Memory: 8 GB\nSoftware:\n  Computer Name: MAC1\n"
                    // an interface with an IPv4 block and no IPv6 block, then the next interface
                    + "Network:\n  Ethernet:\n    Type: Ethernet\n    BSD Device Name: en0\n    IPv4:\n      Addresses: 10.0.0.5\n  Wi-Fi:\n    Type: AirPort\n    BSD Device Name: en1\n"));
                z.Save();
            }

            MergerMainForm form = new MergerMainForm(ndz, Path.Combine(dir, "tmp"));
            // left by an earlier Merge Now that was answered No
            form.skipListFiles.Add("PC4.cdf");
            BindingFlags nonPublic = BindingFlags.NonPublic | BindingFlags.Instance;
            // PC2 into the custom domain, typed as the existing domain's name in other case, and PC4
            // into its workgroup, named as that domain too
            DataGridView grid = (DataGridView)typeof(MergerMainForm).GetField("cdfDataGridView", nonPublic).GetValue(form);
            // Guards the row indexes used below: row 1 must be PC2 and row 2 must be PC4.
            Assert.Equal("PC2|PC4", grid.Rows[1].Cells["ComputerColumn"].Value + "|" + grid.Rows[2].Cells["ComputerColumn"].Value);
            grid.Rows[1].Cells["MergeColumn"].Value = "CUSTOM";
            grid.Rows[2].Cells["MergeColumn"].Value = "[Use Workgroup]";
            ((TextBox)typeof(MergerMainForm).GetField("customTextBox", nonPublic).GetValue(form)).Text = "CORP";
            // The click handler is called directly, as the button would call it.
            typeof(MergerMainForm).GetMethod("mergeButton_Click", nonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
            // Waits up to 600 × 50 ms = 30 s. Pumping messages lets work that the form runs on
            // this thread, after the worker ends, set DialogResult.
            for (int i = 0; i < 600 && form.DialogResult == DialogResult.None; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Empty(form.errorList);

            List<string> entries = new List<string>();
            using (ZipFile z = ZipFile.Read(ndz))
            {
                foreach (ZipEntry e in z) entries.Add(e.FileName);
                z["net.ndf"].Extract(Path.Combine(dir, "out"));
            }
            entries.Sort(StringComparer.Ordinal);
            // After an ordinal sort, every .cdf, including the text Mac scan, has moved under
            // mergedCdfs/, and net.ndf stays at the root.
            Assert.Equal(new[] { "mergedCdfs/MAC1.cdf", "mergedCdfs/PC1.cdf", "mergedCdfs/PC2.cdf", "mergedCdfs/PC4.cdf", "net.ndf" }, entries);

            string s3db = "";
            Assert.Equal("", SqliteHelper.ExtractS3DB(Path.Combine(dir, "out", "net.ndf"), Path.Combine(dir, "out"), ref s3db));
            SQLiteDatabase db = SqliteHelper.OpenDatabase(Path.Combine(dir, "out", s3db));
            Assert.NotNull(db);
            // "CUSTOM" CORP and PC4's workgroup both matched the existing "Corp" despite the case,
            // so no domain row was added.
            Assert.Equal(new[] { "Corp" }, Rows(db, "select name from domains"));
            // PC1 matched row 1 by name and kept scanRecordId 5. PC2 matched row 2 by service tag
            // TAG2, took its name and domain, and its scanRecordId became -1. PC4 and MAC1 were
            // inserted as rows 3 and 4, with MAC1's manufacturer set to Apple.
            Assert.Equal(new[] { "1|PC1|1|5|Windows 10|", "2|PC2|1|-1|Windows 11|", "3|PC4|1|-1||", "4|MAC1|1|-1||Apple" },
                Rows(db, "select id, name, domainId, scanRecordId, caption, manufacturer from computers order by id"));
            // The en0 block has IPv4 addresses and no IPv6 block. The next interface, en1, still
            // gets its own row, and its missing address shows as "".
            Assert.Equal(new[] { "4|Ethernet|en0|10.0.0.5", "4|AirPort|en1|" }, Rows(db, "select computerId, type, bsdDeviceName, ipV4Addresses from macOsNics order by id"));
            Assert.Equal(new[] { "1|i5" }, Rows(db, "select computerId, name from cpus"));
            // The child rows' computerId 1 from each .cdf is remapped to the merged id: apps to 2
            // here and disks to 3 below.
            Assert.Equal(new[] { "2|7-Zip" }, Rows(db, "select computerId, name from apps"));
            Assert.Equal(new[] { "3|C:" }, Rows(db, "select computerId, drive from disks"));
            // Trustees stay with their own shares, so the share ids in sharesTrustees were
            // remapped along with the shares.
            Assert.Equal(new[] { "1|C$|Administrators", "1|Data|Everyone" },
                Rows(db, "select s.computerId, s.name, t.name as trustee from shares s join sharesTrustees t on t.shareId = s.id order by s.name"));
            // The merge writes a new guid in place of 'old'.
            Assert.NotEqual(new[] { "old" }, Rows(db, "select value from collectionDetails where property = 'guid'"));
            db.Close();
        }

        [Fact]
        public void ClosingDuringTheMergeKeepsTheCdfsNotMergedAtTheRoot()
        {
            string ndz = Path.Combine(dir, "stopped.zip");
            using (ZipFile z = new ZipFile(ndz))
            {
                z.AddFile(Pack("net.ndf", "insert into domains (name, isWorkgroup) values ('Corp', 'False')"), "");
                z.AddFile(Pack("PC1.cdf", "insert into computers (name, localDomain) values ('PC1', 'corp')"), "");
                z.AddFile(Pack("PC2.cdf", "insert into computers (name, localDomain) values ('PC2', 'corp')"), "");
                z.Save();
            }
            MergerMainForm form = new MergerMainForm(ndz, Path.Combine(dir, "tmp"));
            BindingFlags nonPublic = BindingFlags.NonPublic | BindingFlags.Instance;
            // _computersMerged counts the computers merged so far. The timer polls it to know when
            // to close.
            FieldInfo merged = typeof(MergerMainForm).GetField("_computersMerged", nonPublic);
            BackgroundWorker worker = (BackgroundWorker)typeof(MergerMainForm).GetField("backgroundWorker1", nonPublic).GetValue(form);
            // As the dialog runs: Merge Now, then Close while the worker pauses after the first computer
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 5 };
            closer.Tick += delegate
            {
                if ((int)merged.GetValue(form) == 0) return;
                closer.Stop();
                typeof(MergerMainForm).GetMethod("closeButton_Click", nonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
            };
            // The merge starts only once the modal dialog is shown and its message loop is
            // running.
            form.Shown += delegate
            {
                typeof(MergerMainForm).GetMethod("mergeButton_Click", nonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
                closer.Start();
            };
            Assert.Equal(DialogResult.Cancel, form.ShowDialog());
            // The worker can outlive the dialog. The zip is read only after the worker stops or 30
            // s pass.
            for (int i = 0; i < 600 && worker.IsBusy; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            List<string> entries = new List<string>();
            using (ZipFile z = ZipFile.Read(ndz)) foreach (ZipEntry e in z) entries.Add(e.FileName);
            entries.Sort(StringComparer.Ordinal);
            // PC1 was merged before the close and moved under mergedCdfs/. PC2 was not merged and
            // stays at the root.
            Assert.Equal(new[] { "PC2.cdf", "mergedCdfs/PC1.cdf", "net.ndf" }, entries);
        }
    }
}
