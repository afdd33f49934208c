/*
 * Holds one security product entry, with the public Name stored in the caption field.
 */
using System;

namespace NetworkAssessmentParser
{
    /* Data structure to describe the information about a SecurityCenter entry */
    public class SecurityCenter : Diffable
    {
        private string caption;
        private string type;
        private string isEnabled;
        private string upToDate;
        private string exePath;

        public string Name
        {
            get { return caption; }
            set { caption = value; }
        }
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        public string IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }
        public string UpToDate
        {
            get { return upToDate; }
            set { upToDate = value; }
        }
        public string ExePath
        {
            get { return exePath; }
            set { exePath = value; }
        }
        /// <summary>
        /// Starts every field as empty rather than null. There is no GetMatchProperties override
        /// here, so under the base Equals any two non-null SecurityCenter entries compare equal
        /// whatever their values.
        /// </summary>
        public SecurityCenter()
        {
            this.Name = "";
            this.Type = "";
            this.ExePath = "";
            this.IsEnabled = "";
            this.UpToDate = "";
        }
    }  // end class SecurityCenter : Diffable
}
