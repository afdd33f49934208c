/*
 * Shown while a run that the user asked to wrap up finishes and its output is generated.
 */
using System.Windows.Forms;

namespace DataCollector.Screens
{
    public partial class WrapItUpScreen : UserControl
    {
        private MainForm _mainForm;

        public WrapItUpScreen(MainForm mainForm)
        {
            InitializeComponent();
            _mainForm = mainForm;
            BackColor = System.Drawing.SystemColors.Window;
        }
    }
}
