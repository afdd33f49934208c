/*
 * Modal report, at Finish, of the collectors whose output was missing or unreadable.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DataCollector
{
    public partial class ValidationErrorForm : Form
    {
        /// <summary>
        /// Builds the message from the three flags. Each flag that is set adds one clause, in the
        /// order network, local, security, and the clauses are joined with "; ". For example,
        /// network and security failing give "...found no computers; the Security Data Collector
        /// produced no readable output."
        /// </summary>
        public ValidationErrorForm(MainForm owner, bool ndcError, bool ldcError, bool sdcError)
        {
            InitializeComponent();
            // Takes the owner's icon so the dialog shows the main window's icon.
            Icon = owner.Icon;
            List<string> failed = new List<string>();
            if (ndcError) failed.Add("the Network Data Collector found no computers");
            if (ldcError) failed.Add("the Local Computer Data Collector found no data for this computer");
            if (sdcError) failed.Add("the Security Data Collector produced no readable output");
            msgLabel.Text = "The collection finished with errors: " + string.Join("; ", failed.ToArray()) + ". Check the log files in the working folder.";
        }
    }
}
