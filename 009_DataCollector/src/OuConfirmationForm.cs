/*
 * Modal confirmation of the domains and OUs the scan is limited to; Cancel keeps the wizard on the
 * Local Domains step.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DataCollector
{
    public partial class OuConfirmationForm : Form
    {
        public OuConfirmationForm()
        {
            InitializeComponent();
        }

        public void LoadValues(List<string> ous)
        {
            ouListBox.Items.Clear();
            foreach (string ou in ous) ouListBox.Items.Add(ou);
        }
    }
}
