/*
 * Loads a scan archive, lets the user pick a target domain for each computer scan, then merges the
 * chosen scans into the assessment database and repacks the archive. ExtractNdzFile unpacks the
 * top-level NDF and CDF entries into the temp directory, opens the NDF database into ndfDb, fills
 * domains and the Merge Into choices, and adds one grid row per CDF. mergeButton_Click and DoMerge
 * validate, build the skip lists and start the worker. The worker runs backgroundWorker1_DoWork,
 * which creates any missing domains, merges each row through MergeCdfFile or MergeMacOsCdfFile,
 * and finishes with RebuildNdz. Each row's Tag holds either an s3db path or a MacComputer, and
 * that chooses the merge path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SQLiteHelper;
using Ionic.Zip;
using NetworkDetectiveHelper.Merger.macos;


namespace NetworkDetectiveHelper.Merger
{
    public partial class MergerMainForm : Form
    {
        /// <summary>
        /// Assessment database opened by ExtractNdzFile from the s3db inside the NDF file; every
        /// merge step writes to it, and RebuildNdz packs it back into the archive.
        /// </summary>
        private SQLiteDatabase ndfDb;
        /// <summary>
        /// Database of the CDF that MergeCdfFile is merging right now. The secondary-table,
        /// firewall and share helpers read from this field, so they only work while MergeCdfFile
        /// has it open; it is closed in MergeCdfFile's finally block.
        /// </summary>
        private SQLiteDatabase cdfDb;
        /// <summary>
        /// Full path of the archive passed to the constructor; ExtractNdzFile reads it and
        /// RebuildNdz rewrites it in place.
        /// </summary>
        private string _ndzFile = "";
        private string _ndfFile = "";
        private string _ndfDbFile = "";
        /// <summary>
        /// Temp-directory paths of every top-level .cdf entry extracted from the archive;
        /// RebuildNdz copies the ones not in skipListFiles into the mergedCdfs folder.
        /// </summary>
        private List<string> _cdfFiles = new List<string>();
        /// <summary>
        /// Set by DoMerge when at least one row chose CUSTOM and the typed name is not already a
        /// domain key; the worker then inserts a new domains row.
        /// </summary>
        private bool _createCustomDomain = false;
        private string _customDomain = "";
        /// <summary>
        /// Progress counters: the worker increments _computersMerged, DoMerge sets the total, and
        /// timer1_Tick shows both.
        /// </summary>
        private int _computersMerged = 0;
        private int _totalComputersToMerge = 0;
        /// <summary>
        /// Cancel flag raised by the Close button; the worker checks it after each computer, and
        /// both merge methods check it on entry, so the computer being merged still finishes.
        /// </summary>
        private bool _stopNow = false;
        private string _tmpDir = "";

        public List<string> errorList = new List<string>();
        /// <summary>
        /// Maps a domain name, in its stored casing, to its id in the NDF domains table. Created
        /// workgroup and custom domains are added with the name as typed, and merge lookups compare
        /// names without regard to case.
        /// </summary>
        Dictionary<string, int> domains = new Dictionary<string, int>();

        /// <summary>
        /// skipList holds the upper-cased names of excluded computers for the confirmation prompt;
        /// skipListFiles holds the archive entry names that RebuildNdz leaves in place.
        /// </summary>
        public List<string> skipList = new List<string>();
        public List<string> skipListFiles = new List<string>();

        /// <summary>
        /// Extracts the archive while the form is being built, so the grid is already filled when
        /// the form is shown. Exceptions from extraction go into errorList instead of being thrown
        /// to the caller.
        /// </summary>
        public MergerMainForm(string ndzFile, string tmpDir)
        {
            InitializeComponent();
            _ndzFile = ndzFile;
            _tmpDir = tmpDir;
            skipList = new List<string>();
            skipListFiles = new List<string>();
            errorList = new List<string>();
            if (ParentForm != null) Icon = ParentForm.Icon;
            domains = new Dictionary<string, int>();
            try
            {
                ExtractNdzFile();
            }
            catch (Exception ex)
            {
                errorList.Add(ex.ToString());
            }
        }

        /// <summary>
        /// Reads an extracted Windows CDF database, which has a computers table, and adds one grid
        /// row for it. It returns without a row when the database does not open, when the table has
        /// no rows or when the name is empty. The database is always closed in finally, and the
        /// row's Tag keeps the s3db path for MergeCdfFile.
        /// </summary>
        private void AddCdfFile(string dbfile)
        {
            SQLiteDatabase db = null;
            try
            {
                //Open CDF
                db = SqliteHelper.OpenDatabase(dbfile);
                if (db == null) return;
                //Get computer name
                DataTable dt = new DataTable();
                string err = db.GetDataTable("select name, localDomain, workgroup, os, osVersionFromRegistry, caption from computers", ref dt);
                // Only the first computers row is used, because each CDF is treated as the scan of
                // a single computer.
                if (dt.Rows.Count < 1) return;
                //Computer Name
                string cn = SqliteHelper.GetStringFromDataRow(dt.Rows[0], 0);
                if (cn == "") return;
                //Domain
                string domain = SqliteHelper.GetStringFromDataRow(dt.Rows[0], 1);
                //Workgroup
                string workgroup = SqliteHelper.GetStringFromDataRow(dt.Rows[0], 2);
                //OS
                string os = SqliteHelper.GetStringFromDataRow(dt.Rows[0], 3);
                //OS From Registry
                string osReg = SqliteHelper.GetStringFromDataRow(dt.Rows[0], 4);
                //OS Caption
                string osCaption = SqliteHelper.GetStringFromDataRow(dt.Rows[0], 5);
                //Run Date
                string runDate = "";
                db.GetStringFromDatabase("collectionDetails", "value", "property = 'runDate'", ref runDate);

                // A workgroup takes the place of the domain shown in the grid. For example,
                // localDomain "corp.local" with workgroup "office" shows OFFICE. This column is
                // what SetControls matches against domain names and what [Use Workgroup] creates.
                if (workgroup != "") domain = workgroup;

                // Placeholder value for the Merge Into column; SetControls later replaces it with
                // a domain name or [Use Workgroup].
                DataGridViewComboBoxCell mergeCell = new DataGridViewComboBoxCell();
                mergeCell.Value = "";

                // The computer name and domain are stored upper-cased, so skipList and the
                // workgroup names created later are upper case. The OS column takes the first
                // non-empty value from GetBestComputerOs.
                int index = cdfDataGridView.Rows.Add(cn.ToUpper(), domain.ToUpper(),
                    GetBestComputerOs(os, osReg, osCaption), runDate, mergeCell);
                cdfDataGridView.Rows[index].Tag = dbfile;
            }
            catch (Exception ex)
            {
                errorList.Add(ex.ToString());
            }
            finally
            {
                if (db != null) db.Close();
            }
        }

        /// <summary>
        /// Stops the progress timer and raises _stopNow so a running worker stops after its current
        /// computer. It then closes the NDF database and the form with Cancel.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            timer1.Stop();
            _stopNow = true;
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            if (ndfDb != null) ndfDb.Close();
            Close();
        }

        private void mergeButton_Click(object sender, EventArgs e)
        {
            SetStatusLabel("", Color.Black);
            customTextBox.Text = customTextBox.Text.Trim();
            // A custom domain name is only required when some row has CUSTOM selected. The text is
            // trimmed first, so a box holding only spaces counts as empty.
            if (customTextBox.Text.Length < 1)
            {
                for (int i = 0; i < cdfDataGridView.Rows.Count; i++)
                {
                    string b = (string)cdfDataGridView.Rows[i].Cells["MergeColumn"].Value;
                    if (b == "CUSTOM")
                    {
                        SetStatusLabel("Please enter a Custom Domain.", Color.Red);
                        return;
                    }
                }
            }
            // _customDomain must be set before DoMerge, because DoMerge checks it against domains
            // and the worker inserts it and maps CUSTOM rows to it.
            _customDomain = customTextBox.Text;
            DoMerge();
        }

        /// <summary>
        /// Reruns SetControls, which resets every row's Merge Into choice to the matching domain or
        /// [Use Workgroup] and drops any manual choice.
        /// </summary>
        private void cdfListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            SetControls();
        }

        /// <summary>
        /// First pass on the UI thread. It counts the rows to merge, records the excluded ones,
        /// decides whether a custom domain row is needed, asks for confirmation when anything is
        /// excluded, then locks the controls and starts the worker.
        /// </summary>
        private void DoMerge()
        {
            _createCustomDomain = false;
            _totalComputersToMerge = 0;
            _computersMerged = 0;
            skipList.Clear();
            skipListFiles.Clear();
            for (int i = 0; i < cdfDataGridView.Rows.Count; i++)
            {
                // Starts as "exclude", so a Merge Into value that cannot be cast to string leaves
                // the row excluded.
                string action = "exclude";
                try
                {
                    action = (string)cdfDataGridView.Rows[i].Cells["MergeColumn"].Value;
                }
                catch
                {
                }
                if (action.StartsWith("exclude"))
                {
                    string cn = (string)cdfDataGridView.Rows[i].Cells["ComputerColumn"].Value;
                    // A computer name that appears on several rows is listed, and its file
                    // recorded, only once.
                    if (!skipList.Contains(cn))
                    {
                        skipList.Add(cn);
                        skipListFiles.Add(CdfEntryName(cdfDataGridView.Rows[i].Tag));
                    }
                }
                else
                {
                    _totalComputersToMerge++;
                    if (action == "CUSTOM") _createCustomDomain = true;
                }
            }
            // Names are compared without case, as the merge looks them up. For example, with a
            // stored domain "corp" and typed text "CORP", no new domain is created and CUSTOM rows
            // merge into corp.
            if (_createCustomDomain && new List<string>(domains.Keys).Exists(k => k.ToLower() == _customDomain.ToLower())) _createCustomDomain = false;
            // Confirmation only appears when some row is excluded. Answering No returns before the
            // worker starts, so nothing is written.
            if (skipList.Count > 0)
            {
                DialogResult dr = MessageBox.Show(this, "The following computers WILL NOT BE MERGED:" + Environment.NewLine +
                    string.Join(", ", skipList.ToArray()) + Environment.NewLine + Environment.NewLine + "Are you sure you want to merge now?", "Merge Confirmation",
                    MessageBoxButtons.YesNo);
                if (dr == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
            }
            // The timer (250 ms interval) refreshes the progress text. The grid, refresh link and
            // text box stay disabled until RunWorkerCompleted, so choices cannot change during the
            // merge.
            _stopNow = false;
            timer1.Start();
            mergeButton.Enabled = false;
            SetStatusLabel("Merging CDF files...", Color.Green);
            cdfDataGridView.Enabled = false;
            refreshLinkLabel.Enabled = false;
            customTextBox.Enabled = false;
            if (!backgroundWorker1.IsBusy) backgroundWorker1.RunWorkerAsync();
        }
        /// <summary>
        /// Cancels the menu on an empty grid. Domain and Exclude act on selected rows, so they are
        /// disabled when no row is selected.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            if (cdfDataGridView.RowCount == 0)
            {
                e.Cancel = true;
                return;
            }
            selectAllToolStripMenuItem.Enabled = true;
            domainToolStripMenuItem.Enabled = true;
            excludeToolStripMenuItem.Enabled = true;
            if (cdfDataGridView.SelectedRows.Count == 0)
            {
                domainToolStripMenuItem.Enabled = false;
                excludeToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// A click on empty grid space clears the selection. A right-click on a row selects only
        /// that row, unless it is already part of a selection of two or more rows; this keeps a
        /// multi-row selection for the bulk menu actions.
        /// </summary>
        private void cdfDataGridView_MouseDown(object sender, MouseEventArgs e)
        {
            SetStatusLabel("", Color.Black);
            try
            {
                DataGridView.HitTestInfo hit = cdfDataGridView.HitTest(e.X, e.Y);
                if (hit.Type == DataGridViewHitTestType.None)
                {
                    cdfDataGridView.ClearSelection();
                    cdfDataGridView.CurrentCell = null;
                    return;
                }
                if (e.Button == MouseButtons.Right)
                {
                    // A right-click on the column header gives a row index of -1; the exception
                    // that follows is caught below and added to errorList.
                    if (cdfDataGridView.SelectedRows.Count < 2 || !cdfDataGridView.Rows[hit.RowIndex].Selected)
                    {
                        cdfDataGridView.ClearSelection();
                        cdfDataGridView.Rows[hit.RowIndex].Selected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                errorList.Add(ex.ToString());
            }
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int index = 0; index < cdfDataGridView.Rows.Count; index++)
            {
                cdfDataGridView.Rows[index].Selected = true;
            }
        }

        /// <summary>
        /// Item 0 is always "exclude" because ExtractNdzFile adds it first to the column's items.
        /// </summary>
        private void excludeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                for (int i = 0; i < cdfDataGridView.Rows.Count; i++)
                {
                    if (!cdfDataGridView.Rows[i].Selected) continue;
                    DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)cdfDataGridView.Rows[i].Cells["MergeColumn"];
                    cell.Value = cell.Items[0];
                }
            }
            catch (Exception ex)
            {
                errorList.Add(ex.ToString());
            }
            cdfDataGridView.ClearSelection();
            cdfDataGridView.CurrentCell = null;
        }

        /// <summary>
        /// Shared handler for every domain, CUSTOM and [Use Workgroup] menu item.
        /// ToolStripItem.ToString returns the item's Text, which is the same string as the matching
        /// combo item, so each selected row gets that choice.
        /// </summary>
        private void genericToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem mi = (sender as ToolStripMenuItem);
                for (int i = 0; i < cdfDataGridView.Rows.Count; i++)
                {
                    if (!cdfDataGridView.Rows[i].Selected) continue;
                    DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)cdfDataGridView.Rows[i].Cells["MergeColumn"];
                    cell.Value = mi.ToString();
                }
                cdfDataGridView.ClearSelection();
                cdfDataGridView.CurrentCell = null;
            }
            catch (Exception ex)
            {
                errorList.Add(ex.ToString());
            }
        }

        /// <summary>
        /// Extracts the archive again and rebuilds the grid and menus, which drops every choice the
        /// user made.
        /// </summary>
        private void refreshLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExtractNdzFile();
            SetStatusLabel("", Color.Black);
        }

        /// <summary>
        /// Runs on the worker thread in three passes over the grid. The first two passes create the
        /// custom domain and workgroup domains, and both must finish before the third pass merges
        /// computers, because the merge methods return without writing when the target name has no
        /// id in domains.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (_createCustomDomain)
                {
                    //Create Custom Domain
                    var dictionary = new Dictionary<string, string>()
                    {
                        {"name", _customDomain ?? ""},
                        {"shortName", _customDomain ?? ""},
                        {"maxPwdAge", ""},
                        {"isWorkgroup", "False"}
                    };
                    int rows = -1;
                    // The new id is recorded only when the insert reports exactly one row; rows is
                    // then reused to receive the last inserted row id, and -1 means no id. The key
                    // is the custom name as typed, which the merge lookup still finds because it
                    // compares without case.
                    string errMsg = ndfDb.InsertRow("domains", dictionary, ref rows);
                    if (errMsg == "" && rows == 1)
                    {
                        try
                        {
                            ndfDb.GetLastInsertedRowId(ref rows);
                            if (rows != -1) domains.Add(_customDomain, rows);
                        }
                        catch
                        {
                        }
                    }
                }
                // Creates one workgroup domain for each distinct Local Domain/Workgroup value of
                // rows set to [Use Workgroup]. For example, three rows in OFFICE insert one
                // domains row, because later rows find the key added by the first.
                for (int i = 0; i < cdfDataGridView.Rows.Count; i++)
                {
                    string mergeInto = "exclude";
                    string userDomain = "";
                    try
                    {
                        mergeInto = (string)cdfDataGridView.Rows[i].Cells["MergeColumn"].Value;
                        userDomain = (string)cdfDataGridView.Rows[i].Cells["UserDomainColumn"].Value;
                    }
                    catch
                    {
                    }

                    // Workgroup domains are inserted with isWorkgroup "True"; the custom domain
                    // above uses "False".
                    if (mergeInto == "[Use Workgroup]")
                    {
                        //Create Workgroup (unless a domain of that name exists, in any case, as the
                        //merge looks names up without case)
                        if (!new List<string>(domains.Keys).Exists(k => k.ToLower() == userDomain.ToLower()))
                        {
                            var dictionary = new Dictionary<string, string>()
                            {
                                {"name", userDomain ?? ""},
                                {"shortName", userDomain ?? ""},
                                {"maxPwdAge", ""},
                                {"isWorkgroup", "True"}
                            };
                            int rows = -1;
                            string errMsg = ndfDb.InsertRow("domains", dictionary, ref rows);
                            if (errMsg == "" && rows == 1)
                            {
                                try
                                {
                                    ndfDb.GetLastInsertedRowId(ref rows);
                                    if (rows != -1) domains.Add(userDomain, rows);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                // Merge pass. CUSTOM rows become the typed custom name and [Use Workgroup] rows
                // become their own workgroup name, then the Tag type selects the Windows or Mac
                // merge path.
                for (int i = 0; i < cdfDataGridView.Rows.Count; i++)
                {
                    string mergeInto = "exclude";
                    string runDate = "";
                    string userDomain = "";
                    try
                    {
                        mergeInto = (string)cdfDataGridView.Rows[i].Cells["MergeColumn"].Value;
                        runDate = (string)cdfDataGridView.Rows[i].Cells["RunDateColumn"].Value;
                        userDomain = (string)cdfDataGridView.Rows[i].Cells["UserDomainColumn"].Value;
                    }
                    catch
                    {
                    }
                    // Rows whose choice starts with "exclude" are skipped here; RebuildNdz keeps
                    // their files in the archive through skipListFiles.
                    if (mergeInto.StartsWith("exclude"))
                    {
                        continue;
                    }
                    if (mergeInto == "CUSTOM") mergeInto = _customDomain;
                    else if (mergeInto == "[Use Workgroup]") mergeInto = userDomain;
                    string computerName = (string)cdfDataGridView.Rows[i].Cells["ComputerColumn"].Value;
                    int mergedBefore = _computersMerged;
                    if (cdfDataGridView.Rows[i].Tag is string)
                    {
                        string cdfFile = (string)cdfDataGridView.Rows[i].Tag;
                        MergeCdfFile(cdfFile, computerName, mergeInto, runDate);
                    }
                    else if (cdfDataGridView.Rows[i].Tag is MacComputer)
                    {
                        MacComputer mc = (MacComputer)cdfDataGridView.Rows[i].Tag;
                        MergeMacOsCdfFile(mc, computerName, mergeInto, runDate);
                    }
                    // A computer that was not merged (its domain has no id, its insert failed, or
                    // the merge was stopped) keeps its CDF at the archive root, as an excluded one.
                    if (_computersMerged == mergedBefore) skipListFiles.Add(CdfEntryName(cdfDataGridView.Rows[i].Tag));
                    // There is a 200 ms pause after each computer. _stopNow is checked only after
                    // a computer is done, so cancelling never stops partway through one computer's
                    // updates.
                    Thread.Sleep(200);
                    if (_stopNow)
                    {
                        for (int j = i + 1; j < cdfDataGridView.Rows.Count; j++) skipListFiles.Add(CdfEntryName(cdfDataGridView.Rows[j].Tag));
                        break;
                    }
                }
                // The archive is rebuilt even after a stop, so computers merged before the cancel
                // are still saved; the CDFs not merged stay at the root.
                RebuildNdz();
            }
            catch (Exception ex)
            {
                errorList.Add(ex.ToString());
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns. DoWork catches its own exceptions into
        /// errorList, so the form always reports completion and closes, with Cancel if a stop was
        /// requested and OK otherwise.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            timer1.Stop();
            SetStatusLabel("Merge Complete.", Color.Green);
            mergeButton.Enabled = true;
            cdfDataGridView.Enabled = true;
            refreshLinkLabel.Enabled = true;
            customTextBox.Enabled = true;
            ndfDb.Close();
            if (_stopNow) DialogResult = System.Windows.Forms.DialogResult.Cancel;
            else DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Chooses a default Merge Into value for every row. It uses the first domain whose name
        /// equals the row's domain without regard to case, and stores the key's own casing so it
        /// matches a combo item exactly; for example domain "Corp" with row value CORP selects
        /// "Corp". With no match it selects [Use Workgroup].
        /// </summary>
        private void SetControls()
        {
            for (int i = 0; i < cdfDataGridView.Rows.Count; i++)
            {
                try
                {
                    string domain = (string)cdfDataGridView.Rows[i].Cells["UserDomainColumn"].Value;
                    DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)cdfDataGridView.Rows[i].Cells["MergeColumn"];
                    bool b = false;
                    foreach (var kvp in domains)
                    {
                        if (kvp.Key.ToLower() == domain.ToLower())
                        {
                            cell.Value = kvp.Key;
                            b = true;
                            break;
                        }
                    }
                    try
                    {
                        // [Use Workgroup] is only set when the cell has items, so a row whose cell
                        // has none keeps its current value.
                        if (!b && cell.Items.Count > 0) cell.Value = "[Use Workgroup]";
                    }
                    catch (Exception ex)
                    {
                        errorList.Add(ex.ToString());
                    }

                }
                catch (Exception ex)
                {
                    errorList.Add(ex.ToString());
                }
            }
        }

        /// <summary>
        /// The comparison ignores case, so "Exclude" also counts as excluded; an empty grid returns
        /// true.
        /// </summary>
        private bool AllExcluded()
        {
            for (int i = 0; i < cdfDataGridView.Rows.Count; i++)
            {
                if (cdfDataGridView.Rows[i].Cells["MergeColumn"].Value.ToString().ToLower() != "exclude") return false;
            }
            return true;
        }

        /// <summary>
        /// Shows text such as "Merging Files (3 out of 10 complete)" from the counters the worker
        /// updates.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            string s = "Merging Files (" + _computersMerged + " out of " + _totalComputersToMerge + " complete)";
            SetStatusLabel(s, Color.DarkOrange);
        }

        /// <summary>
        /// Logging the error here stops the grid from showing its default error dialog, for example
        /// when a saved value is not among the combo items.
        /// </summary>
        private void cdfDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            errorList.Add(e.Exception.ToString());
        }

        private void SetStatusLabel(string msg, Color foreColor)
        {
            statusLabel.ForeColor = foreColor;
            statusLabel.Text = msg;
            // Processes pending messages so the label repaints even when called during long work
            // on the UI thread, such as extraction.
            Application.DoEvents();
        }

        private void ClearStatus_MouseDown(object sender, MouseEventArgs e)
        {
            SetStatusLabel("", Color.Black);
        }

        /// <summary>
        /// Rebuilds everything from the archive. It resets errorList, domains and the grid,
        /// extracts the NDF and CDF entries into the temp directory, opens the NDF database and
        /// loads its domains, builds the Merge Into items and Domain menu, loads each CDF as a
        /// SQLite database or as Mac text, and finally picks default choices through SetControls.
        /// </summary>
        private void ExtractNdzFile()
        {
            //create tmp dir
            errorList = new List<string>();
            if (!System.IO.Directory.Exists(_tmpDir))
            {
                System.IO.Directory.CreateDirectory(_tmpDir);
                System.Threading.Thread.Sleep(1000);
            }
            //Extract all NDF and CDF files from NDZ file
            domains.Clear();
            cdfDataGridView.Rows.Clear();
            // When the archive is missing, the grid stays empty and the error is recorded; the
            // caller is not told any other way.
            if (!System.IO.File.Exists(_ndzFile))
            {
                errorList.Add("Could not find NDZ file.");
                return;
            }
            _ndfFile = "";
            _cdfFiles = new List<string>();
            using (ZipFile zipFile = ZipFile.Read(_ndzFile))
            {
                foreach (ZipEntry e in zipFile)
                {
                    try
                    {
                        // Entries inside folders, such as CDFs merged on an earlier run under
                        // mergedCdfs, are not listed again. Only root entries are extracted,
                        // overwriting any files left in the temp directory.
                        if (e.FileName.Contains("/")) continue;
                        if (e.FileName.ToLower().EndsWith(".ndf") || e.FileName.ToLower().EndsWith(".cdf"))
                        {
                            e.Extract(_tmpDir, ExtractExistingFileAction.OverwriteSilently);
                            // If the archive holds more than one .ndf, the last one enumerated
                            // becomes _ndfFile.
                            if (e.FileName.ToLower().EndsWith(".ndf")) _ndfFile = _tmpDir + "\\" + e.FileName;
                            else _cdfFiles.Add(_tmpDir + "\\" + e.FileName);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            //Open NDF DB
            string s3dbFile = "";
            // The NDF file is itself an archive holding the s3db database; ExtractS3DB reports the
            // extracted file name through s3dbFile.
            string errmsg = SqliteHelper.ExtractS3DB(_ndfFile, _tmpDir, ref s3dbFile);
            _ndfDbFile = _tmpDir + "\\" + s3dbFile;
            ndfDb = SqliteHelper.OpenDatabase(_ndfDbFile);
            // When the NDF database does not open, the method ends here, before the Merge Into
            // items are built and before any CDF is loaded.
            if (ndfDb == null) return;
            DataTable dt = new DataTable();
            ndfDb.GetDataTable("select id, name from domains order by name", ref dt);
            foreach (DataRow dr in dt.Rows)
            {
                int domainId = SqliteHelper.GetIntFromDataRow(dr, 0);
                string domainName = SqliteHelper.GetStringFromDataRow(dr, 1);
                // A duplicate domain name throws from Dictionary.Add; the exception leaves this
                // method and goes to the caller's catch.
                domains.Add(domainName, domainId);
            }
            for (int index = 0; index < cdfDataGridView.Rows.Count; index++) cdfDataGridView.Rows[index].Cells["MergeColumn"].Value = "exclude";
            try
            {
                //setup menus and datagridview
                domainToolStripMenuItem.DropDownItems.Clear();
                // Item order matters: "exclude" first (the Exclude menu uses item 0), then the
                // domains sorted by name, then CUSTOM and [Use Workgroup]. The Domain menu is
                // built in the same order and shares genericToolStripMenuItem_Click.
                DataGridViewComboBoxColumn cb = (DataGridViewComboBoxColumn)cdfDataGridView.Columns["MergeColumn"];
                cb.Items.Clear();
                cb.Items.Add("exclude");
                foreach (var kvp in domains)
                {
                    string domain = kvp.Key;
                    cb.Items.Add(domain);
                    ToolStripMenuItem mi = new ToolStripMenuItem();
                    mi.Name = domain;
                    mi.Size = new System.Drawing.Size(122, 22);
                    mi.Text = domain;
                    mi.Click += new EventHandler(genericToolStripMenuItem_Click);
                    domainToolStripMenuItem.DropDownItems.Add(mi);
                }
                cb.Items.Add("CUSTOM");
                ToolStripMenuItem mi1 = new ToolStripMenuItem();
                mi1.Name = "CUSTOM";
                mi1.Size = new System.Drawing.Size(122, 22);
                mi1.Text = "CUSTOM";
                mi1.Click += new EventHandler(genericToolStripMenuItem_Click);
                domainToolStripMenuItem.DropDownItems.Add(mi1);
                cb.Items.Add("[Use Workgroup]");
                ToolStripMenuItem mi2 = new ToolStripMenuItem();
                mi2.Name = "[Use Workgroup]";
                mi2.Size = new System.Drawing.Size(122, 22);
                mi2.Text = "[Use Workgroup]";
                mi2.Click += new EventHandler(genericToolStripMenuItem_Click);
                domainToolStripMenuItem.DropDownItems.Add(mi2);
            }
            catch
            {
            }
            //Open CDF DB(s)
            foreach (string s in _cdfFiles)
            {
                // Each CDF is first tried as a SQLite-based file; a non-empty extracted name
                // counts as opened, and the row is added from the extracted database.
                string cdfFile = s;
                bool opened = false;
                try
                {
                    s3dbFile = "";
                    SqliteHelper.ExtractS3DB(cdfFile, _tmpDir, ref s3dbFile);
                    if (s3dbFile != "")
                    {
                        AddCdfFile(_tmpDir + "\\" + s3dbFile);
                        opened = true;
                    }
                }
                catch (Exception)
                {
                    // Any exception while extracting a CDF as SQLite is treated as a format
                    // mismatch. The dialog closes with Cancel and the remaining CDFs are not read.
                    MessageBox.Show("The CDF File named [" + Path.GetFileName(cdfFile) + "] is not in the same format as the NDF file.  The current assessment format is the latest format and all CDF's imported must also use the latest format.  This import will be terminated.", "Warning", MessageBoxButtons.OK);
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    Close();
                    return;
                }
                // A CDF that did not open as SQLite is tried as Mac text. Content beginning with
                // "Mac" is used as is; otherwise it is decoded from Base64 as ASCII and accepted
                // only if the result begins with "Mac". Files that fail both checks add no row and
                // no error.
                if (!opened)
                {
                    try
                    {
                        byte[] bytes = File.ReadAllBytes(cdfFile);
                        string contents = Encoding.ASCII.GetString(bytes);
                        string unBase64 = "";
                        if (contents.StartsWith("Mac"))
                        {
                            unBase64 = contents;
                        }
                        else
                        {
                            try
                            {
                                byte[] base64EncodedBytes = Convert.FromBase64String(contents);
                                Encoding encoding = Encoding.ASCII;
                                unBase64 = encoding.GetString(base64EncodedBytes);
                            }
                            catch
                            {
                            }
                        }
                        if (!string.IsNullOrEmpty(unBase64) && unBase64.StartsWith("Mac"))
                        {
                            MacComputer mc = MacParser.Parse(unBase64);
                            // Mac scans with an empty computer name are dropped. cdfFile is stored
                            // so DoMerge can put the file in the skip list.
                            if (mc.software.computerName != "")
                            {
                                mc.cdfFile = cdfFile;
                                AddCdfFile(mc);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            SetControls();
        }

        /// <summary>
        /// Adds a grid row from parsed Mac data: the domain comes from the resolv.conf domain and
        /// the OS from the system version. The Tag holds the MacComputer itself, and
        /// MergeMacOsCdfFile later reads its data from there.
        /// </summary>
        private void AddCdfFile(MacComputer mc)
        {
            try
            {
                DataGridViewComboBoxCell mergeCell = new DataGridViewComboBoxCell();
                mergeCell.Value = "";

                int index = cdfDataGridView.Rows.Add(mc.software.computerName.ToUpper(),
                    mc.resolvConf.domain.ToUpper(), mc.software.systemVersion, mc.runDate, mergeCell);
                cdfDataGridView.Rows[index].Tag = mc;
            }
            catch (Exception ex)
            {
                errorList.Add(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the first non-empty source in the order operatingSystems, registry version,
        /// caption. For example ("", "6.1", "Windows 7") gives "6.1", and all empty gives "".
        /// </summary>
        public static string GetBestComputerOs(string operatingSystems, string osFromRegistry, string osCaption)
        {
            try
            {
                if (!string.IsNullOrEmpty(operatingSystems)) return operatingSystems;
                if (!string.IsNullOrEmpty(osFromRegistry)) return osFromRegistry;
                if (!string.IsNullOrEmpty(osCaption)) return osCaption;
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Doubles single quotes so the value fits inside a single-quoted SQL literal; for example
        /// PC'1 becomes PC''1, and null becomes an empty string.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a column name in double quotes and doubles any inner quote; for example ab"c
        /// becomes "ab""c".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Merges one Windows CDF into the target domain and decides which NDF computer row
        /// receives it. Matches are tried in this order: the same name already in that domain, an
        /// unassigned row (domainId -1) with the same serviceTag, then an unassigned row with the
        /// same name. A matched unassigned row is moved into the domain with scanRecordId -1; with
        /// no match a new row is inserted.
        /// </summary>
        private void MergeCdfFile(string cdfFile, string computerName, string mergeIntoDomain, string runDate)
        {
            if (_stopNow) return;
            //Get domainId number
            int domainId = -1;
            foreach (var kvp in domains)
            {
                if (kvp.Key.ToLower() == mergeIntoDomain.ToLower())
                {
                    domainId = kvp.Value;
                    break;
                }
            }
            // An unknown domain name, such as a workgroup whose insert failed, returns here
            // without opening the CDF or counting the computer as merged.
            if (domainId == -1) return;
            cdfDb = null;
            //Open CDF DB
            cdfDb = SqliteHelper.OpenDatabase(cdfFile);
            // The CDF is opened into the shared cdfDb field because the helper methods called
            // below read from it.
            if (cdfDb == null) return;
            try
            {
                //Get first/only computer from cdfDb
                DataTable dt = new DataTable();
                string s = cdfDb.GetDataTable("select * from computers", ref dt);
                // A CDF with no computers row is counted as merged even though nothing is written.
                if (dt.Rows.Count < 1)
                {
                    _computersMerged++;
                    return;
                }
                //check for existing computer in ndfDb -- match computer name and domain
                int computerId = -1;
                string maxComputerId = "";
                bool computerFound = false;
                // SQLite LIKE ignores ASCII case, so pc1 matches PC1, and a % or _ in the name
                // acts as a wildcard. The match checks only that the returned id is not empty and
                // is an integer.
                ndfDb.GetStringFromDatabase("computers", "id", "domainId = " + domainId + " AND name like '" + SqlEscape(computerName) + "'", ref maxComputerId);
                if (maxComputerId != "")
                {
                    if (int.TryParse(maxComputerId, out computerId)) computerFound = true;
                }

                if (!computerFound)
                {
                    //no match
                    //check for row with matching serial number and domainId == -1
                    string serialNumber = dt.Rows[0]["serviceTag"].ToString();
                    // Reading row[\"serviceTag\"] throws when the CDF computers table lacks that
                    // column. The exception passes through the finally block to DoWork's catch,
                    // which ends the whole merge pass and skips RebuildNdz.
                    if (serialNumber != "")
                    {
                        ndfDb.GetStringFromDatabase("computers", "id", "serviceTag like '" + SqlEscape(serialNumber) + "' and domainId = -1", ref maxComputerId);
                        if (maxComputerId != "")
                        {
                            if (int.TryParse(maxComputerId, out computerId))
                            {
                                int rows = -1;
                                computerFound = true;
                                // Moves the unassigned row into the target domain, then the next
                                // statement sets its scanRecordId to -1, the same value a newly
                                // inserted row gets.
                                ndfDb.ExecuteNonQuery("update computers set domainId = " + domainId + " where id = " + computerId, ref rows);
                                ndfDb.ExecuteNonQuery("update computers set scanRecordId = -1 where id = " + computerId, ref rows);
                            }
                        }
                    }
                    if (!computerFound)
                    {
                        ndfDb.GetStringFromDatabase("computers", "id", "name like '" + SqlEscape(computerName) + "' and domainId = -1", ref maxComputerId);
                        if (maxComputerId != "")
                        {
                            if (int.TryParse(maxComputerId, out computerId))
                            {
                                int rows = -1;
                                computerFound = true;
                                ndfDb.ExecuteNonQuery("update computers set domainId = " + domainId + " where id = " + computerId, ref rows);
                                ndfDb.ExecuteNonQuery("update computers set scanRecordId = -1 where id = " + computerId, ref rows);
                            }
                        }
                    }
                }
                if (computerFound)
                {
                    //update all existing records
                    UpdateExistingComputerData(computerId, dt.Rows[0], runDate);
                }
                else
                {
                    //create new record
                    int rows = -1;
                    // The new row gets only domainId, scanRecordId and name;
                    // UpdateExistingComputerData fills the other columns right after.
                    var dictionary = new Dictionary<string, string>()
                        {
                            {"domainId", domainId + ""},
                            {"scanRecordId", "-1"},
                            {"name", computerName }
                        };
                    // A failed insert, or an unknown new id, returns early: the computer is not
                    // counted as merged, though finally still closes the CDF.
                    string errMsg = ndfDb.InsertRow("computers", dictionary, ref rows);
                    if (errMsg != "") { errorList.Add(errMsg); return; }
                    ndfDb.GetLastInsertedRowId(ref computerId);
                    if (computerId == -1) return;
                    UpdateExistingComputerData(computerId, dt.Rows[0], runDate);
                }
            }
            finally
            {
                // Closing here also runs on the early returns above. The counter below is reached
                // only on the normal path.
                cdfDb.Close();
            }
            _computersMerged++;
        }

        /// <summary>
        /// Copies one CDF computer into an existing NDF row. Scalar columns are updated one
        /// statement each, but only when the CDF value is non-empty and differs; for example an NDF
        /// os of "" is replaced, while an empty CDF ram keeps the stored value. Child tables,
        /// firewall settings and shares are copied next, and lastLogon falls back to the run date.
        /// </summary>
        private void UpdateExistingComputerData(int computerId, DataRow cdfRow, string runDate)
        {
            DataTable dt = new DataTable();
            ndfDb.GetDataTable("select * from computers where id = " + computerId, ref dt);
            if (dt.Rows.Count != 1) return;
            DataRow ndfRow = dt.Rows[0];
            int rows = -1;

            foreach (DataColumn dc in cdfRow.Table.Columns)
            {
                try
                {
                    // Identity and placement columns are never copied, so the row stays in the
                    // domain that MergeCdfFile chose.
                    if (dc.ColumnName == "id" || dc.ColumnName == "domainId" || dc.ColumnName == "scanRecordId") continue;
                    if (!ndfRow.Table.Columns.Contains(dc.ColumnName)) continue;
                    // DataColumnCollection lookups ignore case, so the UPDATE uses the NDF's
                    // spelling of the column name.
                    string ndfColumnName = ndfRow.Table.Columns[dc.ColumnName].ColumnName;
                    string s = SqliteHelper.GetStringFromDataRow(cdfRow, dc.ColumnName);
                    if (string.IsNullOrEmpty(s)) continue;
                    string existing = SqliteHelper.GetStringFromDataRow(ndfRow, dc.ColumnName);
                    if (s == existing) continue;
                    string err = ndfDb.ExecuteNonQuery("update computers set " + QuoteIdentifier(ndfColumnName) + " = '" + SqlEscape(s) + "' where id = " + computerId, ref rows);
                }
                catch (Exception ex)
                {
                    errorList.Add(ex.ToString());
                }
            }

            // Each child table is copied only when the NDF has no rows for this computer, so
            // merging the same computer again does not duplicate rows but also does not refresh
            // them.
            UpdateComputerSecondaryTable("apps", computerId);
            UpdateComputerSecondaryTable("cpus", computerId);
            UpdateComputerSecondaryTable("drivers", computerId);
            UpdateComputerSecondaryTable("disks", computerId);
            UpdateComputerSecondaryTable("memoryBanks", computerId);
            UpdateComputerSecondaryTable("nics", computerId);
            UpdateComputerSecondaryTable("systemSlots", computerId);
            UpdateComputerSecondaryTable("videoControllers", computerId);
            UpdateComputerSecondaryTable("physicalDisks", computerId);
            UpdateComputerSecondaryTable("services", computerId);
            UpdateComputerSecondaryTable("tcpIpPrinterPorts", computerId);
            UpdateComputerSecondaryTable("hypervGuests", computerId);
            UpdateComputerSecondaryTable("printers", computerId);
            UpdateComputerSecondaryTable("logonEvents", computerId);
            UpdateComputerSecondaryTable("antiVirusProducts", computerId);
            UpdateComputerSecondaryTable("antiSpywareProducts", computerId);
            UpdateComputerSecondaryTable("firewallProducts", computerId);
            UpdateComputerSecondaryTable("localProfiles", computerId);
            UpdateComputerSecondaryTable("encryptedFolders", computerId);
            UpdateComputerSecondaryTable("encryptedDrives", computerId);
            UpdateComputerSecondaryTable("hipaaMailFiles", computerId);
            UpdateComputerSecondaryTable("hipaaMedicalFiles", computerId);
            UpdateComputerSecondaryTable("hipaaUrls", computerId);
            UpdateComputerSecondaryTable("localAccounts", computerId);
            // These two helpers also read cdfDb, so the whole method must run while MergeCdfFile
            // still has the CDF open.
            UpdateComputerWindowsFirewallSettings(computerId);
            UpdateComputerShares(computerId);


            dt = new DataTable();
            ndfDb.GetDataTable("select lastLogon, lastLogonTimestamp from computers where id = " + computerId, ref dt);
            if (dt.Rows.Count != 1) return;
            string lastLogon = SqliteHelper.GetStringFromDataRow(dt.Rows[0], 0);
            string lastlogonStamp = SqliteHelper.GetStringFromDataRow(dt.Rows[0], 1);
            // The run date is written only when both lastLogon and lastLogonTimestamp are empty.
            // DateTime.TryParse leaves DateTime.MinValue when runDate does not parse, and that
            // value is what gets written.
            if (lastLogon == "" && lastlogonStamp == "")
            {
                DateTime date;
                DateTime.TryParse(runDate, out date);
                string err = ndfDb.ExecuteNonQuery("update computers set lastLogon = '" + SqliteHelper.SQLiteDateTime(date) + "' where id = " + computerId, ref rows);
            }
        }

        /// <summary>
        /// Copies shares only when the NDF has none for this computer, and carries each share's
        /// child rows along. Each share is inserted with the new computerId, and its new id is read
        /// back. sharesFolderSecurity and sharesTrustees rows that pointed at the old share id are
        /// then inserted pointing at the new one; for example CDF share 7 becomes NDF share 120,
        /// and its trustee rows move from shareId 7 to 120.
        /// </summary>
        private void UpdateComputerShares(int computerId)
        {
            try
            {
                string tableName = "shares";
                int rows = 0;
                ndfDb.GetCountFromTable(tableName, "computerId = " + computerId, ref rows);
                if (rows > 0) return;
                DataTable dt = new DataTable();
                cdfDb.GetDataTable("select * from " + tableName, ref dt);
                if (dt.Rows.Count < 1) return;
                // Columns come from the NDF schema. A column whose value lookup throws is left out
                // of the insert, and the database default applies.
                List<string> cols = ndfDb.GetColumnNamesForTable(tableName);
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (DataRow dr in dt.Rows)
                {
                    cols = ndfDb.GetColumnNamesForTable(tableName);
                    dictionary.Clear();
                    string oldShareId = "";
                    foreach (string col in cols)
                    {
                        try
                        {
                            if (col == "id")
                            {
                                oldShareId = SqliteHelper.GetStringFromDataRow(dr, col);
                                continue;
                            }
                            if (col == "computerId")
                            {
                                dictionary.Add(col, computerId + "");
                                continue;
                            }
                            string s = SqliteHelper.GetStringFromDataRow(dr, col);
                            dictionary.Add(col, s);
                        }
                        catch
                        {
                        }
                    }
                    int r = 0;
                    ndfDb.InsertRow(tableName, dictionary, ref r);
                    int lastId = -1;
                    ndfDb.GetLastInsertedRowId(ref lastId);
                    long oldShareNumber;
                    // Child rows are copied only when the new share id is known and the old id
                    // parses as a number.
                    if (lastId > -1 && long.TryParse(oldShareId, out oldShareNumber))
                    {
                        DataTable dtx = new DataTable();
                        cdfDb.GetDataTable("select * from sharesFolderSecurity where shareId = " + oldShareNumber, ref dtx);
                        dictionary = new Dictionary<string, string>();
                        cols = ndfDb.GetColumnNamesForTable("sharesFolderSecurity");
                        foreach (DataRow dr1 in dtx.Rows)
                        {
                            dictionary.Clear();
                            foreach (string col in cols)
                            {
                                try
                                {
                                    if (col == "id") continue;
                                    if (col == "shareId")
                                    {
                                        dictionary.Add(col, lastId + "");
                                        continue;
                                    }
                                    string s = SqliteHelper.GetStringFromDataRow(dr1, col);
                                    dictionary.Add(col, s);
                                }
                                catch
                                {
                                }
                            }
                            ndfDb.InsertRow("sharesFolderSecurity", dictionary, ref r);
                        }
                        dtx.Clear();
                        cdfDb.GetDataTable("select * from sharesTrustees where shareId = " + oldShareNumber, ref dtx);
                        dictionary.Clear();
                        cols.Clear();
                        cols = ndfDb.GetColumnNamesForTable("sharesTrustees");
                        foreach (DataRow dr1 in dtx.Rows)
                        {
                            dictionary.Clear();
                            foreach (string col in cols)
                            {
                                try
                                {
                                    if (col == "id") continue;
                                    if (col == "shareId")
                                    {
                                        dictionary.Add(col, lastId + "");
                                        continue;
                                    }
                                    string s = SqliteHelper.GetStringFromDataRow(dr1, col);
                                    dictionary.Add(col, s);
                                }
                                catch
                                {
                                }
                            }
                            ndfDb.InsertRow("sharesTrustees", dictionary, ref r);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds one field set from the CDF firewall rows, with id dropped and computerId
        /// replaced. The dictionary is cleared for each CDF row, so the values written are those of
        /// the last row. It then updates the NDF rows for this computer if any exist, otherwise
        /// inserts one.
        /// </summary>
        private void UpdateComputerWindowsFirewallSettings(int computerId)
        {
            try
            {
                string tableName = "windowsFirewallSettings";
                DataTable dt = new DataTable();
                cdfDb.GetDataTable("select * from " + tableName, ref dt);
                if (dt.Rows.Count < 1) return;
                List<string> cols = ndfDb.GetColumnNamesForTable(tableName);
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (DataRow dr in dt.Rows)
                {
                    dictionary.Clear();
                    foreach (string col in cols)
                    {
                        try
                        {
                            if (col == "id") continue;
                            if (col == "computerId")
                            {
                                dictionary.Add(col, computerId + "");
                                continue;
                            }
                            string s = SqliteHelper.GetStringFromDataRow(dr, col);
                            dictionary.Add(col, s);
                        }
                        catch
                        {
                        }
                    }
                }
                int rows = 0;
                int existingRows = 0;
                ndfDb.GetCountFromTable(tableName, "computerId = " + computerId, ref existingRows);
                if (existingRows > 0)
                {
                    ndfDb.UpdateRows(tableName, dictionary, "computerId = " + computerId, ref rows);
                }
                else
                {
                    ndfDb.InsertRow(tableName, dictionary, ref rows);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Generic one-way copy of a per-computer table from the CDF into the NDF. It runs only
        /// when the NDF has no rows for this computer, drops each row's id so the NDF assigns new
        /// ones, and points every row at the NDF computer id. Only columns in the NDF schema are
        /// copied, so extra CDF columns are ignored.
        /// </summary>
        private void UpdateComputerSecondaryTable(string tableName, int computerId)
        {
            try
            {
                int i = 0;
                ndfDb.GetCountFromTable(tableName, "computerId = " + computerId, ref i);
                if (i > 0) return;
                DataTable dt = new DataTable();
                cdfDb.GetDataTable("select * from " + tableName, ref dt);
                if (dt.Rows.Count < 1) return;
                List<string> cols = ndfDb.GetColumnNamesForTable(tableName);
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (DataRow dr in dt.Rows)
                {
                    dictionary.Clear();
                    foreach (string col in cols)
                    {
                        try
                        {
                            if (col == "id") continue;
                            if (col == "computerId")
                            {
                                dictionary.Add(col, computerId + "");
                                continue;
                            }
                            string s = SqliteHelper.GetStringFromDataRow(dr, col);
                            dictionary.Add(col, s);
                        }
                        catch
                        {
                        }
                    }
                    int rows = 0;
                    ndfDb.InsertRow(tableName, dictionary, ref rows);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the NDF file as a zip and removes its first .s3db entry. It then adds the updated
        /// database file and saves. The loop breaks right after RemoveEntry because the entry
        /// collection has changed and enumeration cannot safely continue.
        /// </summary>
        private void ReplaceS3dbFile(string zipFile, string s3dbFile)
        {
            using (ZipFile zip = new ZipFile(zipFile))
            {
                foreach (ZipEntry e in zip)
                {
                    try
                    {
                        if (e.FileName.ToLower().EndsWith(".s3db"))
                        {
                            zip.RemoveEntry(e);
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
                zip.AddFile(s3dbFile, ".");
                zip.Save();
            }
        }
        /// <summary>
        /// Gives the database a new guid, writes it into the NDF, and rewrites the archive. Root
        /// .ndf entries and the .cdf entries not in skipListFiles are removed, along with any
        /// same-named earlier copy under mergedcdfs. The updated NDF is added and each merged CDF
        /// goes under mergedCdfs, so excluded CDFs stay at the root and appear again the next time
        /// the archive is opened.
        /// </summary>
        private void RebuildNdz()
        {
            //create new guid for ndf file
            string guid = Guid.NewGuid().ToString();
            int rows = -1;
            // The guid is updated before ReplaceS3dbFile, so the packed database file already
            // contains it.
            string err = ndfDb.ExecuteNonQuery("update collectionDetails set value = '" + guid + "' where property = 'guid'", ref rows);
            //update ndf file
            ReplaceS3dbFile(_ndfFile, _ndfDbFile);
            using (ZipFile zip = new ZipFile(_ndzFile))
            {
                //remove all CDF files
                List<ZipEntry> removeList = new List<ZipEntry>();
                foreach (ZipEntry e in zip)
                {
                    try
                    {
                        string s = e.FileName.ToLower();
                        // Earlier merged copies are kept, except those replaced by a CDF of the
                        // same name below.
                        if (s.StartsWith("mergedcdfs/")) continue;
                        if (!skipListFiles.Contains(e.FileName) && (s.EndsWith(".ndf") || s.EndsWith(".cdf")))
                        {
                            removeList.Add(e);
                            ZipEntry s3db = zip["mergedcdfs/" + e.FileName];
                            if (s3db != null) removeList.Add(s3db);
                        }
                    }
                    catch
                    {
                    }
                }
                // Entries are collected first and removed after enumeration, because removing
                // while enumerating the zip would change the collection.
                zip.RemoveEntries(removeList);
                //add updated ndf
                zip.AddFile(_ndfFile, ".");
                //add all merged CDF files
                foreach (string s1 in _cdfFiles)
                {
                    string s = Path.GetFileName(s1);
                    if (!skipListFiles.Contains(s)) zip.AddFile(s1, "mergedCdfs");
                }
                zip.Save();
            }
        }

        /// <summary>
        /// The archive entry name of a grid row's CDF, as RebuildNdz matches it: a Windows row holds
        /// the database extracted from it, whose name is turned back into the .cdf name (PC1.s3db
        /// becomes PC1.cdf); a Mac row keeps the original CDF path, whose name is the entry's.
        /// </summary>
        private static string CdfEntryName(object tag)
        {
            if (tag is MacComputer) return Path.GetFileName(((MacComputer)tag).cdfFile);
            return Path.GetFileName((string)tag).Replace(".s3db", ".cdf");
        }

        /// <summary>
        /// Mac merge: it matches only by name within the target domain and has no serviceTag or
        /// unassigned-row fallback. Exceptions are swallowed and the computer is still counted as
        /// merged; an unknown domain returns without counting.
        /// </summary>
        private void MergeMacOsCdfFile(MacComputer mc, string computerName, string mergeIntoDomain, string runDate)
        {
            if (_stopNow) return;
            //Get domainId number
            int domainId = -1;
            foreach (var kvp in domains)
            {
                if (kvp.Key.ToLower() == mergeIntoDomain.ToLower())
                {
                    domainId = kvp.Value;
                    break;
                }
            }
            if (domainId == -1) return;
            try
            {
                //Check if computer exist
                int computerId = -1;
                string maxComputerId = "";
                bool computerFound = false;
                ndfDb.GetStringFromDatabase("computers", "id", "domainId = " + domainId + " AND name like '" + SqlEscape(computerName) + "'", ref maxComputerId);
                if (maxComputerId != "")
                {
                    if (int.TryParse(maxComputerId, out computerId)) computerFound = true;
                }
                if (computerFound)
                {
                    //update all existing records if computer exist
                    UpdateExistingMacOsComputerData(computerId, mc, runDate);
                }
                else
                {
                    //Computer not found create new record
                    int rows = -1;
                    var dictionary = new Dictionary<string, string>()
                        {
                            {"domainId", domainId + ""},
                            {"scanRecordId", "-1"},
                            {"name", computerName }
                        };
                    string errMsg = ndfDb.InsertRow("computers", dictionary, ref rows);
                    if (errMsg != "") { errorList.Add(errMsg); return; }
                    ndfDb.GetLastInsertedRowId(ref computerId);
                    if (computerId == -1) return;
                    UpdateExistingMacOsComputerData(computerId, mc, runDate);
                }

            }
            catch
            {
            }
            _computersMerged++;
        }

        /// <summary>
        /// Writes a fixed set of computers columns from Mac data without checking their current
        /// values. It then deletes all of this computer's rows in the macOs tables and inserts
        /// fresh ones, so merging again replaces Mac data. The Windows path, by contrast, only
        /// fills tables that are empty.
        /// </summary>
        private void UpdateExistingMacOsComputerData(int computerId, MacComputer mc, string runDate)
        {
            int rows = -1;
            DataTable dt = new DataTable();
            ndfDb.GetDataTable("select * from computers where id = " + computerId, ref dt);
            if (dt.Rows.Count != 1) return;
            // The run flags are written as the strings 'True' and 'False'.
            string err = ndfDb.ExecuteNonQuery("update computers set localrun = 'True' where id = " + computerId, ref rows);
            err = ndfDb.ExecuteNonQuery("update computers set cdfrun = 'True' where id = " + computerId, ref rows);
            err = ndfDb.ExecuteNonQuery("update computers set hipaarun = 'False' where id = " + computerId, ref rows);
            err = ndfDb.ExecuteNonQuery("update computers set localDomain = '" + SqlEscape(mc.resolvConf.domain) + "' where id = " + computerId, ref rows);
            err = ndfDb.ExecuteNonQuery("update computers set osVersion = '" + SqlEscape(mc.software.kernelVersion) + "' where id = " + computerId, ref rows);
            err = ndfDb.ExecuteNonQuery("update computers set os = '" + SqlEscape(mc.software.kernelVersion) + "' where id = " + computerId, ref rows);
            err = ndfDb.ExecuteNonQuery("update computers set caption = '" + SqlEscape(mc.software.systemVersion) + "' where id = " + computerId, ref rows);
            //ip address
            List<string> ips = new List<string>();
            // Networks with an empty IPv4 string are skipped, and the rest are joined with ", ";
            // no networks leaves ipAddresses unchanged.
            foreach (MacNetwork mn in mc.networkList)
            {
                if (mn.ipV4Addresses != "") ips.Add(mn.ipV4Addresses);
            }
            if (ips.Count > 0)
            {
                err = ndfDb.ExecuteNonQuery("update computers set ipAddresses = '" + SqlEscape(string.Join(", ", ips.ToArray())) + "' where id = " + computerId, ref rows);
            }

            // The processor text combines name and speed; for example "Intel Core i5" and "2.3
            // GHz" become "Intel Core i5 @ 2.3 GHz", stored in both processorName and cpu.
            err = ndfDb.ExecuteNonQuery("update computers set manufacturer = 'Apple' where id = " + computerId, ref rows);
            err = ndfDb.ExecuteNonQuery("update computers set makeModel = '" + SqlEscape(mc.hardware.modelName) + "' where id = " + computerId, ref rows);
            err = ndfDb.ExecuteNonQuery("update computers set processorName = '" + SqlEscape(mc.hardware.processorName + " @ " + mc.hardware.processorSpeed) + "' where id = " + computerId, ref rows);
            err = ndfDb.ExecuteNonQuery("update computers set cpu = '" + SqlEscape(mc.hardware.processorName + " @ " + mc.hardware.processorSpeed) + "' where id = " + computerId, ref rows);
            err = ndfDb.ExecuteNonQuery("update computers set cpuCount = '" + mc.hardware.numberOfProcessors + "' where id = " + computerId, ref rows);
            //ram in MB -- "8 GB" -> 8*1024 -> 8192 MB
            if (mc.hardware.memory.Contains("GB"))
            {
                // Only whole numbers of GB are converted. Values such as "1.5 GB" fail the integer
                // parse and leave ram unchanged, and values without "GB" skip the conversion
                // entirely.
                string s = mc.hardware.memory.Replace("GB", "").Trim();
                int mb = 0;
                if (int.TryParse(s, out mb))
                {
                    mb = mb * 1024;
                    err = ndfDb.ExecuteNonQuery("update computers set ram = '" + mb + "' where id = " + computerId, ref rows);
                }
            }
            //delete all records
            ndfDb.DeleteRows("macOsApps", "computerId = " + computerId, ref rows);
            ndfDb.DeleteRows("macOsMemoryBanks", "computerId = " + computerId, ref rows);
            ndfDb.DeleteRows("macOsNics", "computerId = " + computerId, ref rows);
            ndfDb.DeleteRows("macOsMountPoints", "computerId = " + computerId, ref rows);
            ndfDb.DeleteRows("macOsDiagnostics", "computerId = " + computerId, ref rows);
            ndfDb.DeleteRows("macOsFirewall", "computerId = " + computerId, ref rows);
            ndfDb.DeleteRows("macOsHardware", "computerId = " + computerId, ref rows);
            ndfDb.DeleteRows("macOsLastLogin", "computerId = " + computerId, ref rows);
            ndfDb.DeleteRows("macOsResolvConf", "computerId = " + computerId, ref rows);
            ndfDb.DeleteRows("macOsSoftware", "computerId = " + computerId, ref rows);

            //insert all records in lists
            foreach (MacApp ma in mc.appList) SqliteHelper.ObjectToDatabase(ndfDb, "macOsApps", ma, "computerId", computerId);
            // Each list item becomes one row tagged with computerId; the deletes just above keep
            // these tables from gathering duplicates.
            foreach (MacMemoryBank mmb in mc.memoryBankList) SqliteHelper.ObjectToDatabase(ndfDb, "macOsMemoryBanks", mmb, "computerId", computerId);
            foreach (MacNetwork mn in mc.networkList) SqliteHelper.ObjectToDatabase(ndfDb, "macOsNics", mn, "computerId", computerId);
            foreach (MacMountPoint mmp in mc.mountPointList) SqliteHelper.ObjectToDatabase(ndfDb, "macOsMountPoints", mmp, "computerId", computerId);

            // Single objects get one row each per merge.
            SqliteHelper.ObjectToDatabase(ndfDb, "macOsDiagnostics", mc.diagnostics, "computerId", computerId);
            SqliteHelper.ObjectToDatabase(ndfDb, "macOsFirewall", mc.firewall, "computerId", computerId);
            SqliteHelper.ObjectToDatabase(ndfDb, "macOsHardware", mc.hardware, "computerId", computerId);
            SqliteHelper.ObjectToDatabase(ndfDb, "macOsLastLogin", mc.lastLogin, "computerId", computerId);
            SqliteHelper.ObjectToDatabase(ndfDb, "macOsSoftware", mc.software, "computerId", computerId);

            // resolv.conf is written from a dictionary because its DNS server list is stored as
            // one comma-separated string.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("computerId", computerId + "");
            dictionary.Add("domain", mc.resolvConf.domain ?? "");
            dictionary.Add("dnsServers", string.Join(", ", mc.resolvConf.dnsServers.ToArray()) ?? "");
            SqliteHelper.FieldsToDatabase(ndfDb, "macOsResolvConf", dictionary);

            dt = new DataTable();
            ndfDb.GetDataTable("select lastLogon, lastLogonTimestamp from computers where id = " + computerId, ref dt);
            if (dt.Rows.Count != 1) return;
            string lastLogon = SqliteHelper.GetStringFromDataRow(dt.Rows[0], 0);
            string lastlogonStamp = SqliteHelper.GetStringFromDataRow(dt.Rows[0], 1);
            // Same fallback as the Windows path: with both logon fields empty, the parsed run
            // date, or DateTime.MinValue when it does not parse, becomes lastLogon.
            if (lastLogon == "" && lastlogonStamp == "")
            {
                DateTime date;
                DateTime.TryParse(runDate, out date);
                err = ndfDb.ExecuteNonQuery("update computers set lastLogon = '" + SqliteHelper.SQLiteDateTime(date) + "' where id = " + computerId, ref rows);
            }
        }
    }
}
