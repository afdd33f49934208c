/*
 * Describes event log entries and the logs that group them. Each pwEventLogEntry carries type,
 * date, time, source, event id and message as strings, plus a separate integer Count. A pwEventLog
 * names a log and holds its entries in a dictionary keyed by string, so each key maps to exactly
 * one entry.
 */
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class pwEventLogEntry
    {
        private string type;
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        private string date;
        public string Date
        {
            get { return date; }
            set { date = value; }
        }
        private string time;
        public string Time
        {
            get { return time; }
            set { time = value; }
        }
        private string source;
        public string Source
        {
            get { return source; }
            set { source = value; }
        }
        private string eventid;
        public string Eventid
        {
            get { return eventid; }
            set { eventid = value; }
        }
        private string msg;
        public string Msg
        {
            get { return msg; }
            set { msg = value; }
        }
        /// <summary>
        /// The only non-string field, so it defaults to zero rather than null.
        /// </summary>
        private int count;
        public int Count
        {
            get { return count; }
            set { count = value; }
        }
    }

    public class pwEventLog
    {
        public string logName = "";
        /// <summary>
        /// Calling Add with a key that is already present throws, so callers must check first or
        /// use the indexer to replace an entry.
        /// </summary>
        public Dictionary<string, pwEventLogEntry> entriesDictionary = new Dictionary<string, pwEventLogEntry>();
    }
}
