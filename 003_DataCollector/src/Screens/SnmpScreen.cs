/*
 * Keeps the SNMP community strings in a one-column grid, which starts with public when the screen
 * is created and again on reset. Rows can come from typed entries, from a text file import, or
 * from saved flags read by LoadSettings, and AddFlags turns the grid back into a -snmp flag pair
 * for the run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DataCollector.Screens
{
    public partial class SnmpScreen : UserControl
    {
        private MainForm _mainForm;
        public SnmpScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;

            //load defaults
            dgv.Rows.Add("public");
        }
        /// <summary>
        /// Joins the non-empty cells with commas; the grid's blank new-entry row has a null value
        /// and is skipped. Example: rows public and private give the pair -snmp, public,private,
        /// and a grid with no values adds nothing.
        /// </summary>
        public void AddFlags(List<string> flags)
        {
            string strings = "";
            foreach (DataGridViewRow row in dgv.Rows)
            {
                //ignore blanks
                if (row.Cells[0].Value != null)
                {
                    if (strings != "") strings += ",";

                    strings += row.Cells[0].Value.ToString();
                }
            }
            if (strings != "")
            {
                flags.Add("-snmp");
                flags.Add(strings);
            }
        }
        /// <summary>
        /// A comma would split one community string into two in the -snmp list that AddFlags
        /// writes, so such an entry is refused.
        /// </summary>
        public bool ValidateControls()
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.Cells[0].Value != null && row.Cells[0].Value.ToString().Contains(","))
                {
                    _mainForm.ShowError("Invalid Input", "A community string cannot contain a comma: " + row.Cells[0].Value);
                    return false;
                }
            }
            return true;
        }
        public void LoadSettings(List<string> flags)
        {
            //load user configurations
            dgv.Rows.Clear();
            // Because the grid is cleared first, a missing or unreadable -snmp value, whose
            // exception the catch swallows, leaves the grid empty rather than holding the default.
            try
            {
                string strings = MainForm.GetFlagValue(flags, "-snmp");
                foreach (var s in strings.Split(','))
                {
                    dgv.Rows.Add(s);
                }
            }
            catch { }
        }

        public void ImportSnmp()
        {
            OpenFileDialog o = new OpenFileDialog();
            o.Filter = "TXT|*.txt";
            o.Title = "Import File";
            o.RestoreDirectory = true;
            o.ShowDialog();

            // A cancelled dialog leaves FileName empty, so nothing is imported.
            if (o.FileName != "") ImportSnmpFromFile(o.FileName);
        }
        /**
         * Import lines of text into SNMP box, throwing away all duplicates
         */
        public void ImportSnmpFromFile(string filename)
        {
            try
            {
                // Lines are trimmed before the duplicate check, so ' public' and 'public' count
                // once. The check covers only this file, not rows already in the grid, and the new
                // rows are appended after them. If the file can't be read, the exception is
                // swallowed and no rows are added.
                List<string> entries = new List<string>();
                string[] lines = System.IO.File.ReadAllLines(filename);
                foreach (var l in lines)
                {
                    string t = l.Trim();
                    if (t != "" && !entries.Contains(t)) entries.Add(t);
                }
                foreach (var e in entries)
                {
                    dgv.Rows.Add(e);
                }
            }
            catch { }
        }

        private void importButton_Click(object sender, EventArgs e)
        {
            ImportSnmp();
        }

        private void defaultButton_Click(object sender, EventArgs e)
        {
            dgv.Rows.Clear();

            //load defaults
            dgv.Rows.Add("public");
        }
    }
}
