/*
 * Shown at Finish after a canceled run; Restart takes the wizard back to its first step.
 */
using System;
using System.Windows.Forms;

namespace DataCollector.Screens
{
    public partial class CanceledScreen : UserControl
    {
        private MainForm _mainForm;

        public CanceledScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;
        }

        private void restartButton_Click(object sender, EventArgs e)
        {
            _mainForm.Restart();
        }
    }
}
