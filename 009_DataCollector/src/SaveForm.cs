/*
 * Modal options dialog for saving a grid. It lists the grid's column headers so the user can
 * select columns to exclude, and it offers auto-spacing or a typed delimiter plus toggles for
 * headers and general information. DialogResult stays Cancel unless Save passes validation, so
 * callers should read the getters only after an OK result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DataCollector
{
    public partial class SaveForm : Form
    {
        DataGridView dgv;
        bool _forResults;

        public SaveForm(System.Windows.Forms.DataGridView grid, bool forResults)
        {
            InitializeComponent();

            dgv = grid;
            _forResults = forResults;

            // The loop starts at 1, so the first column is never offered for exclusion.
            for (int i = 1; i < dgv.Columns.Count; i++)
            {
                excludeListBox.Items.Add(dgv.Columns[i].HeaderText);
            }

            SetStatusLabel("", Color.Black);

            SetControls();

            // When the dialog is not for results, it shrinks and hides the general option, and
            // GetGeneral returns the designer default, which is checked.
            if (!forResults)
            {
                Size = new Size(219, 390);
                generalCheckBox.Visible = false;
            }

            // Preset so that closing the dialog any way other than Save reports Cancel.
            DialogResult = DialogResult.Cancel;
        }

        public void SetStatusLabel(string msg, System.Drawing.Color foreColor)
        {
            statusLabel.Text = msg;
            statusLabel.ForeColor = foreColor;
        }

        private void SetControls()
        {
            delimitedTextBox.Enabled = delmititedRadioButton.Checked;
        }
        private void saveButton_Click(object sender, EventArgs e)
        {
            SetStatusLabel("", Color.Black);
            delmititedRadioButton.ForeColor = Color.Black;
            // A delimited save with an empty delimiter is refused: the radio button turns red and
            // the dialog stays open.
            if (delmititedRadioButton.Checked && delimitedTextBox.Text == "")
            {
                delmititedRadioButton.ForeColor = Color.Red;
                SetStatusLabel("Fields in RED cannot be blank.", Color.Red);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void autoRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
        }

        private void delmititedRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
        }

        public List<string> GetExcludedColumns()
        {
            List<string> excludedColumns = new List<string>();

            // Names are lowercased, so callers must compare them with lowercased headers.
            foreach (string colName in excludeListBox.SelectedItems)
            {
                excludedColumns.Add(colName.ToLower());
            }

            return excludedColumns;
        }

        public bool IncludeHeaders()
        {
            return headersCheckBox.Checked;
        }

        public string GetDelimiter()
        {
            // Returns the marker "<auto>" for auto-spacing; otherwise it returns the typed
            // delimiter text.
            if (autoRadioButton.Checked)
                return "<auto>";
            else
                return delimitedTextBox.Text;
        }

        public bool GetGeneral()
        {
            return generalCheckBox.Checked;
        }

    }
}
