/*
 * Describes one directory container: its name, linked group policies and the number of computers,
 * groups, users and contacts it holds. GetCountDescription turns the counts into a bracketed
 * suffix for display, CompareTo sorts containers by name, and GetMatchProperties makes Name the
 * key for matching against another assessment.
 */
using System;
using System.Collections.Generic;

namespace NetworkAssessmentParser
{
    public class Ou : Diffable, IComparable
    {
        #region Private Class Members

        private string name;
        private List<GroupPolicy> groupPolicies = new List<GroupPolicy>();
        /// <summary>
        /// Counts default to zero, and GetCountDescription leaves out any count that is zero or
        /// negative.
        /// </summary>
        private int numComputers;
        private int numGroups;
        private int numUsers;
        private int numContacts;

        #endregion

        #region Properties
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public List<GroupPolicy> GroupPolicies
        {
            get { return groupPolicies; }
            set { groupPolicies = value; }
        }
        public int NumComputers
        {
            get { return numComputers; }
            set { numComputers = value; }
        }
        public int NumGroups
        {
            get { return numGroups; }
            set { numGroups = value; }
        }
        public int NumUsers
        {
            get { return numUsers; }
            set { numUsers = value; }
        }
        public int NumContacts
        {
            get { return numContacts; }
            set { numContacts = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Lists only positive counts, in the fixed order contacts, groups, users, computers, with
        /// hasCounts deciding whether a comma is needed. For example, 0 contacts, 2 groups, 5 users
        /// and 0 computers give " (2 Security Groups, 5 Users)", with a leading space so it can
        /// follow the name directly; all zero counts give the empty string.
        /// </summary>
        public string GetCountDescription()
        {
            string DisplayCount = string.Empty;
            bool hasCounts = false;

            if (NumComputers > 0 || numUsers > 0 || numGroups > 0 || numContacts > 0)
            {
                DisplayCount += " (";

                if (numContacts > 0)
                {
                    DisplayCount += numContacts + " Contacts";
                    hasCounts = true;
                }
                if (numGroups > 0)
                {
                    if (hasCounts) DisplayCount += ", ";
                    DisplayCount += numGroups + " Security Groups";
                    hasCounts = true;
                }
                if (numUsers > 0)
                {
                    if (hasCounts) DisplayCount += ", ";
                    DisplayCount += numUsers + " Users";
                    hasCounts = true;
                }
                if (NumComputers > 0)
                {
                    if (hasCounts) DisplayCount += ", ";
                    // Computers come last, so hasCounts need not be updated here.
                    DisplayCount += NumComputers + " Computers";

                }

                DisplayCount += ")";
            }
            return DisplayCount;
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Culture-sensitive name ordering; obj must be an Ou or the cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            Ou ou = (Ou)obj;
            return name.CompareTo(ou.name);
        }
        #endregion

        #region Diffable Members

        public override string[] GetMatchProperties()
        {
            string[] properties = new string[1];
            properties[0] = "Name";
            return properties;
        }
        #endregion
    }
}
