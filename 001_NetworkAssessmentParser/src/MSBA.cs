/*
 * Models scan results per computer. Each Msba computer owns a list of MbsaIssue results and is
 * matched by Computer name. Each issue is matched by its Issue text, so Score and Result changes
 * are not seen by equality. The nested list is not a key, so an Msba whose issues differ still
 * equals its counterpart, and any issue-level diff has to compare the lists separately.
 */
using System.Collections.Generic;

namespace NetworkAssessmentParser
{
    /* There can be many MbsaIssues per "Msba" computer.
     * This MbsaIssue data structure describes a single result for a Msba computer */
    public class MbsaIssue : Diffable
    {
        private string issue;
        private string score;
        private string result;

        public string Issue
        {
            get { return issue; }
            set { issue = value; }
        }
        public string Score
        {
            get { return score; }
            set { score = value; }
        }
        public string Result
        {
            get { return result; }
            set { result = value; }
        }
        /// <summary>
        /// Two results with the same Issue text but different Score or Result are equal.
        /// </summary>
        public override string[] GetMatchProperties()
        {
            string[] matchProps = new string[] { "Issue" };
            return matchProps;
        }
    }  // end class MbsaIssue

    /* Data structure to describe the information about a Msba entry */
    public class Msba : Diffable
    {
        private string computer;
        private string ip;
        private string assessment;
        /// <summary>
        /// Starts non-null through the constructor, but the public setter can still replace it,
        /// including with null.
        /// </summary>
        private List<MbsaIssue> issueList;

        public string Computer
        {
            get { return computer; }
            set { computer = value; }
        }
        public string Ip
        {
            get { return ip; }
            set { ip = value; }
        }
        public string Assessment
        {
            get { return assessment; }
            set { assessment = value; }
        }
        public List<MbsaIssue> IssueList
        {
            get { return issueList; }
            set { issueList = value; }
        }

        /// <summary>
        /// Gives each computer an empty, ready-to-add issue list.
        /// </summary>
        public Msba()
        {
            this.issueList = new List<MbsaIssue>();
        }

        /// <summary>
        /// Ip and Assessment are ignored, so a computer that changed address still pairs with its
        /// earlier entry.
        /// </summary>
        public override string[] GetMatchProperties()
        {
            string[] matchProps = new string[] { "Computer" };
            return matchProps;
        }
    }  // end class Msba : Diffable
}
