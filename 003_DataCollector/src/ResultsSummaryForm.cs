/*
 * Summary of a network collection: opens the .ndf (taken out of the output archive when given
 * the archive), then the database inside it, and lists how many rows each main table holds.
 * LoadNdf leaves report empty on success and puts the error in it otherwise.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NetworkDetectiveHelper;

namespace DataCollector
{
    public partial class ResultsSummaryForm : Form
    {
        /// <summary>
        /// Counted in this order. A table that cannot be counted shows its error text in the Count
        /// cell instead of stopping the summary.
        /// </summary>
        private static readonly string[] tables = { "domains", "domainControllers", "computers", "users", "groups", "ous", "scanRecords", "sqlServers", "printers", "dhcpServers", "externalDomains" };

        public ResultsSummaryForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// report is only assigned on failure, so it must come in empty for the caller to tell
        /// success from failure. Given run.zip holding a.ndf, the entry is extracted to the temp
        /// folder and that copy is opened.
        /// </summary>
        public void LoadNdf(string file, ref string report)
        {
            try
            {
                // One folder per process, such as ndsummary1234; it is emptied first so files from
                // an earlier call do not mix with this one.
                string tmp = Path.Combine(Path.GetTempPath(), "ndsummary" + System.Diagnostics.Process.GetCurrentProcess().Id);
                if (Directory.Exists(tmp)) Directory.Delete(tmp, true);
                Directory.CreateDirectory(tmp);

                string ndf = file;
                // Any name not ending in .ndf, in any case, is read as a zip archive.
                if (!file.ToLower().EndsWith(".ndf"))
                {
                    ndf = "";
                    using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(file))
                    {
                        // If the archive holds several .ndf entries, the last one wins, since ndf
                        // is overwritten on each match.
                        foreach (Ionic.Zip.ZipEntry e in zip)
                        {
                            if (!e.FileName.ToLower().EndsWith(".ndf")) continue;
                            e.Extract(tmp, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                            ndf = Path.Combine(tmp, e.FileName);
                        }
                    }
                    if (ndf == "")
                    {
                        report = "The archive " + file + " holds no network data (.ndf).";
                        return;
                    }
                }

                string s3db = "";
                // s3db stays "" when nothing is found; otherwise it names a file inside tmp.
                SqliteHelper.ExtractS3DB(ndf, tmp, ref s3db);
                SQLiteHelper.SQLiteDatabase db = s3db == "" ? null : SqliteHelper.OpenDatabase(Path.Combine(tmp, s3db));
                if (db == null)
                {
                    report = "Could not open the database in " + ndf + ".";
                    return;
                }
                // Cleared so that a repeated call does not append to earlier rows.
                summaryListView.Items.Clear();
                foreach (string table in tables)
                {
                    int count = 0;
                    string err = db.GetCountFromTable(table, "", ref count);
                    summaryListView.Items.Add(new ListViewItem(new string[] { table, err == "" ? count.ToString() : err }));
                }
                db.Close();
                // Shows the file as given, the archive rather than the extracted .ndf.
                fileLabel.Text = file;
            }
            catch (Exception ex)
            {
                // Any exception above becomes the report text, leaving the view filled only as far
                // as it got.
                report = ex.Message;
            }
        }
    }
}
