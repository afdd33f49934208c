/*
 * Describes a database server instance and pairs entries by the combination of server and
 * instance.
 */
using System;

namespace NetworkAssessmentParser
{
    public class SqlServer : Diffable
    {
        /// <summary>
        /// Processed is a plain flag set by callers; it is not a key.
        /// </summary>
        private bool processed;
        private string server;
        private string instance;
        private string version;
        private string isClustered;
        private string databaseCount;
        private string enabledJobsCount;

        public bool Processed
        {
            get { return processed; }
            set { processed = value; }
        }
        public string Server
        {
            get { return server; }
            set { server = value; }
        }
        public string Instance
        {
            get { return instance; }
            set { instance = value; }
        }
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public string IsClustered
        {
            get { return isClustered; }
            set { isClustered = value; }
        }
        public string DatabaseCount
        {
            get { return databaseCount; }
            set { databaseCount = value; }
        }
        public string EnabledJobsCount
        {
            get { return enabledJobsCount; }
            set { enabledJobsCount = value; }
        }
        public override string[] GetMatchProperties()
        {
            // Both keys must match. For Server "DB1", an Instance of "SQL1" against "SQL2" gives
            // unequal entries. If Instance is null on both sides, Server alone decides. Version
            // and counts never affect equality.
            string[] matchProps = new string[] { "Server", "Instance" };
            return matchProps;
        }
    }
}
