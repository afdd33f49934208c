/*
 * Reads Windows event logs through System.Diagnostics.EventLog, always walking entries from the
 * last index backward so the newest come first and a loop can stop at the first entry older than
 * its cutoff. GetEventLogEntriesLastDays and GetLastForSrc pass entries through AddEntry into a
 * pwEventLog, whose entriesDictionary merges repeats of one source and event id into a single
 * counted record. EventLogXmlToDisk then writes that dictionary out as XML.
 * GetEventLogEntriesLastErrors returns plain text instead, and GetEventLogLogonEntries fills its
 * own dictionary of logon tallies from the Security log. Each reader first checks that the log
 * exists and returns early, leaving its result empty, when it does not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace NetworkDetective2Dll {
    public static class EventLogs {
        /// <summary>
        /// Rebuilds eventLog from scratch with entries written since DateTime.Now plus minusDays,
        /// so callers pass a negative count; with -7 the cutoff is seven days before now. Because
        /// of ref, a null argument is replaced by a new pwEventLog and the caller sees it.
        /// </summary>
        public static void GetEventLogEntriesLastDays(string logname, ref pwEventLog eventLog, int minusDays) {
            if (eventLog == null) eventLog = new pwEventLog();
            // Clearing before the existence check means a missing log still leaves an empty
            // dictionary with logName set, not entries from an earlier call.
            eventLog.entriesDictionary.Clear();
            eventLog.logName = logname;
            if (!pxEventLogExists(logname)) return;
            EventLog el = new EventLog(logname);
            // Walks from the last entry toward index 0, so the first entry reaching AddEntry for a
            // given key is the newest one.
            for (int i = el.Entries.Count - 1; i >= 0; i--) {
                EventLogEntry e = el.Entries[i];
                // Stops at the first entry older than the cutoff instead of skipping it, so only
                // the unbroken run of recent entries at the end of the log is read.
                if (e.TimeGenerated < DateTime.Now.AddDays(minusDays)) break;
                string mydate = e.TimeGenerated.ToShortDateString();
                // Only slashes are replaced, so a culture whose short date uses another separator
                // keeps it unchanged.
                mydate = mydate.Replace('/', '-');
                string mytime = e.TimeGenerated.ToLongTimeString();
                // Entries are grouped by the trimmed id from pxGetEventID, not by the raw
                // InstanceId.
                int eid = pxGetEventID(e.InstanceId);
                // Carriage returns and line feeds become spaces, so each message stays on one line
                // in the XML text or the returned string.
                string msgWide = e.Message.Trim();
                msgWide = msgWide.Replace('\r', ' ');
                msgWide = msgWide.Replace('\n', ' ');
                AddEntry(eventLog, e.EntryType.ToString().ToLower(), mydate, mytime, e.Source, eid.ToString(), msgWide);
            }
            el.Close();
        } 

        /// <summary>
        /// Merges an entry into el.entriesDictionary under the key source + "-" + eid, such as
        /// "Service Control Manager-7036". Only the first call for a key stores type, date, time
        /// and message; later calls only raise Count. Because callers walk the log newest first,
        /// the stored fields belong to the newest occurrence.
        /// </summary>
        public static void AddEntry(pwEventLog el, string type, string mydate, string mytime, string src, string eid, string msg) {
            string eventKey = src + "-" + eid;
            pwEventLogEntry e;
            if (el.entriesDictionary.ContainsKey(eventKey)) {
                e = el.entriesDictionary[eventKey];
                e.Count++;
            }
            else {
                e = new pwEventLogEntry();
                e.Type = type;
                e.Date = mydate;
                e.Time = mytime;
                e.Source = src;
                e.Eventid = eid;
                e.Msg = msg;
                e.Count = 1;
                el.entriesDictionary.Add(eventKey, e);
            }
        }

        /// <summary>
        /// Keeps the low 30 bits of the absolute value and puts the sign back. For example,
        /// 0x40001234 becomes 0x1234 (4660), and -5 stays -5.
        /// </summary>
        static int pxGetEventID(long instanceID) {
            long absVal = instanceID < 0 ? -instanceID : instanceID;
            int eid = (int)(absVal & 0x3fffffff);
            return instanceID < 0 ? -eid : eid;
        }

        private static bool pxEventLogExists(string logname) {
            return pxEventLogExists(logname, Environment.MachineName);
        }

        /// <summary>
        /// Compares logname case-sensitively against the Log name of every log on the given
        /// computer, so "security" does not match "Security".
        /// </summary>
        private static bool pxEventLogExists(string logname, string computer) {
            EventLog[] eventlogs = EventLog.GetEventLogs(computer);
            for (int i = 0; i < eventlogs.Length; i++)
                if (logname == eventlogs[i].Log) return true;
            return false;
        }

        /// <summary>
        /// Builds a log element holding a name element and an entries element with one entry per
        /// dictionary record, each with type, date, time, source, eventid, message and count
        /// children. Only the OuterXml string of that element is passed to
        /// NetworkDetective.WriteData. Entry order is the dictionary's enumeration order, not time
        /// order.
        /// </summary>
        public static void EventLogXmlToDisk(pwEventLog eventLog) {
            XmlDocument xmlDoc = new XmlDocument();
            IDictionaryEnumerator iEnum = eventLog.entriesDictionary.GetEnumerator();

            XmlElement topXmlElement = xmlDoc.CreateElement("log"); //outer

            XmlElement xmlElement = xmlDoc.CreateElement("name"); //inner
            topXmlElement.AppendChild(xmlElement);
            XmlText xmlText = xmlDoc.CreateTextNode(eventLog.logName);
            xmlElement.AppendChild(xmlText);

            XmlElement outer = xmlDoc.CreateElement("entries");
            topXmlElement.AppendChild(outer);

            while (iEnum.MoveNext()) {
                pwEventLogEntry e = (pwEventLogEntry)iEnum.Value;

                XmlElement inner = xmlDoc.CreateElement("entry");
                outer.AppendChild(inner);

                xmlElement = xmlDoc.CreateElement("type");
                inner.AppendChild(xmlElement);
                xmlText = xmlDoc.CreateTextNode(e.Type);
                xmlElement.AppendChild(xmlText);

                xmlElement = xmlDoc.CreateElement("date");
                inner.AppendChild(xmlElement);
                xmlText = xmlDoc.CreateTextNode(e.Date);
                xmlElement.AppendChild(xmlText);

                xmlElement = xmlDoc.CreateElement("time");
                inner.AppendChild(xmlElement);
                xmlText = xmlDoc.CreateTextNode(e.Time);
                xmlElement.AppendChild(xmlText);

                xmlElement = xmlDoc.CreateElement("source");
                inner.AppendChild(xmlElement);
                xmlText = xmlDoc.CreateTextNode(e.Source);
                xmlElement.AppendChild(xmlText);

                xmlElement = xmlDoc.CreateElement("eventid");
                inner.AppendChild(xmlElement);
                xmlText = xmlDoc.CreateTextNode(e.Eventid);
                xmlElement.AppendChild(xmlText);

                xmlElement = xmlDoc.CreateElement("message");
                inner.AppendChild(xmlElement);
                xmlText = xmlDoc.CreateTextNode(e.Msg);
                xmlElement.AppendChild(xmlText);

                xmlElement = xmlDoc.CreateElement("count");
                inner.AppendChild(xmlElement);
                xmlText = xmlDoc.CreateTextNode(e.Count.ToString());
                xmlElement.AppendChild(xmlText);
            }

            // The file name is logName plus ".dat" under ndf\eventlog, so each log gets its own
            // file.
            NetworkDetective.WriteData(@"ndf\eventlog\" + eventLog.logName + ".dat", topXmlElement.OuterXml);
        }

        /// <summary>
        /// Returns up to howMany Error entries from the named log on computer, newest first, one
        /// per line as "date time eventid message" ending in "\n". It returns an empty string when
        /// the log is missing or howMany is zero or less.
        /// </summary>
        public static string GetEventLogEntriesLastErrors(string computer, string logname, int howMany) {
            string returnString = "";
            if (!pxEventLogExists(logname, computer)) return returnString;
            pwEventLog eventLog = new pwEventLog();
            EventLog el = new EventLog(logname, computer);
            int eventCounter = 0;
            for (int i = el.Entries.Count - 1; i >= 0; i--) {
                EventLogEntry e = el.Entries[i];
                // The limit is checked before the type test, so non-Error entries never count
                // toward howMany.
                if (eventCounter >= howMany) break;
                // The type is matched by the exact enum name "Error", case included.
                if (!e.EntryType.ToString().Equals("Error")) continue;
                string mydate = e.TimeGenerated.ToShortDateString();
                mydate = mydate.Replace('/', '-');
                string mytime = e.TimeGenerated.ToLongTimeString();
                int eid = pxGetEventID(e.InstanceId);
                string msgWide = e.Message.Trim();
                msgWide = msgWide.Replace('\r', ' ');
                msgWide = msgWide.Replace('\n', ' ');
                returnString = returnString + mydate + " " + mytime + " " + eid + " " + msgWide + "\n";
                eventCounter++;
            }
            el.Close();
            return returnString;
        }

        /// <summary>
        /// Adds to elog without clearing it, so repeated calls for different sources or types
        /// accumulate in one pwEventLog and merge through AddEntry. Entries must match both etype
        /// and src, and must be no older than now plus minusDays.
        /// </summary>
        public static void GetLastForSrc(pwEventLog elog, string logname, int minusDays, string etype, string src) {
            try {
                if (!pxEventLogExists(logname)) return;
                EventLog el = new EventLog(logname);
                for (int i = el.Entries.Count - 1; i >= 0; i--) {
                    EventLogEntry e = el.Entries[i];
                    if (e.TimeGenerated < DateTime.Now.AddDays(minusDays)) break;
                    // The source is lowercased but src is not, so src must be given in lowercase
                    // to match; it matches any source that contains it.
                    if (e.Source.ToLower().Contains(src)) {
                        string t = e.EntryType.ToString().ToLower();
                        // The entry type is compared case-insensitively, so "Warning" and
                        // "warning" both work.
                        if (etype.ToLower() == t) {
                            string mydate = e.TimeGenerated.ToShortDateString();
                            mydate = mydate.Replace('/', '-');
                            string mytime = e.TimeGenerated.ToLongTimeString();
                            int eid = pxGetEventID(e.InstanceId);
                            string msgWide = e.Message.Trim();
                            msgWide = msgWide.Replace('\r', ' ');
                            msgWide = msgWide.Replace('\n', ' ');
                            AddEntry(elog, t, mydate, mytime, e.Source, eid.ToString(), msgWide);
                        }
                    }
                }
                el.Close();
            }
            catch (Exception e1) {
                NetworkDetective.WriteToMainLog("GetLastForSrc: " + e1.ToString(), 0, true, true); 
            }
        }

        #region eventlog logon code

        /// <summary>
        /// Replaces the contents of eventlogLogons with tallies of the listed Security-log event
        /// ids from computer over the last 30 days, keyed by event id, logon type, domain and
        /// account. A missing Security log or any exception leaves whatever was collected so far,
        /// which is an empty dictionary when the log is missing.
        /// </summary>
        public static void GetEventLogLogonEntries(string computer, ref Dictionary<string, EventlogLogon> eventlogLogons) {
            if (eventlogLogons == null) eventlogLogons = new Dictionary<string, EventlogLogon>();
            eventlogLogons.Clear();

            try {
                if (!pxEventLogExists("Security", computer)) return;

                EventLog el = new EventLog("Security", computer);
                // Only entries whose EventID is in this list are counted. Every other entry in the
                // window is skipped.
                List<int> loginLogoffEvents = new List<int>();
                loginLogoffEvents.Add(528);
                loginLogoffEvents.Add(540);
                loginLogoffEvents.Add(4624);
                loginLogoffEvents.Add(529);
                loginLogoffEvents.Add(530);
                loginLogoffEvents.Add(531);
                loginLogoffEvents.Add(532);
                loginLogoffEvents.Add(533);
                loginLogoffEvents.Add(534);
                loginLogoffEvents.Add(535);
                loginLogoffEvents.Add(536);
                loginLogoffEvents.Add(537);

                loginLogoffEvents.Add(539);

                loginLogoffEvents.Add(548);
                loginLogoffEvents.Add(549);
                loginLogoffEvents.Add(4625);
                loginLogoffEvents.Add(4648);

                try {
                    // All three cutoffs are midnight-based, counted from DateTime.Today. lastDay
                    // is the start of yesterday, so countLastDay covers yesterday plus today so
                    // far, and not just the past 24 hours.
                    DateTime startTime = DateTime.Today.AddDays(-30);
                    DateTime lastDay = DateTime.Today.AddDays(-1);
                    DateTime lastWeek = DateTime.Today.AddDays(-7);
                    for (int i = el.Entries.Count - 1; i >= 0; i--) {
                        // A failure while reading or parsing one entry is swallowed here, and the
                        // loop moves on to the next index.
                        try {
                            EventLogEntry e = el.Entries[i];
                            // Uses TimeWritten rather than TimeGenerated and stops at the first
                            // entry older than 30 days, the same stopping rule as the other
                            // readers.
                            if (e.TimeWritten < startTime) break;

                            if (loginLogoffEvents.Contains(e.EventID)) {

                                // These three ids are read with the "Account Name:" and "Network
                                // Address:" labels. All other listed ids use the "User Name:",
                                // "Domain:" and "Source Network Address:" labels in the else
                                // branch.
                                if (e.EventID == 4624 || e.EventID == 4648 || e.EventID == 4625) {
                                    // Fields are searched in the text GetStringAfter returns for
                                    // the "Logon ID:" label rather than in the whole message, so
                                    // labels are matched in that part. The full message is still
                                    // what gets stored.
                                    string msg = Utility.MyUtility.GetStringAfter(e.Message, "Logon ID:").Trim();

                                    string logonType = Utility.MyUtility.GetStringBetween(msg, "Logon Type:", "\n").Trim(); // get count of each login type
                                    string accountDomain = Utility.MyUtility.GetStringBetween(msg, "Account Domain:", "\n").Trim(); //  get any new accounts
                                    string accountName = Utility.MyUtility.GetStringBetween(msg, "Account Name:", "\n").Trim(); // get any new accounts
                                    string sourceAddress = Utility.MyUtility.GetStringBetween(msg, "Network Address:", "\n").Trim();

                                    // A missing logon type becomes "empty" so the key still has
                                    // four parts.
                                    if (logonType == "") logonType = "empty"; //service?
                                    string key = e.EventID + "-" + logonType + "-" + accountDomain + "-" + accountName; // dictionary key

                                    // Lowercasing merges case variants; id 4624, type 3, domain
                                    // "CORP" and account "Svc" give the key "4624-3-corp-svc".
                                    key = key.ToLower();
                                    EventlogLogon mylog = new EventlogLogon();
                                    if (!eventlogLogons.ContainsKey(key)) {
                                        mylog.eventId = "" + e.EventID;
                                        mylog.count = 1;
                                        mylog.accountDomain = accountDomain;

                                        mylog.accountName = accountName;
                                        mylog.logonType = logonType;
                                        mylog.authPackage = Utility.MyUtility.GetStringBetween(msg, "Authentication Package:", "\n").Trim();
                                        mylog.logonProcess = Utility.MyUtility.GetStringBetween(msg, "Logon Process:", "\n").Trim();
                                        mylog.processName = Utility.MyUtility.GetStringBetween(msg, "Process Name:", "\n").Trim();
                                        mylog.sourceAddress = sourceAddress;
                                        // The first occurrence seen is the newest, so newestTime
                                        // is set once here. Times are kept as default DateTime
                                        // strings.
                                        mylog.newestTime = "" + e.TimeWritten;
                                        mylog.oldestTime = "" + e.TimeWritten;
                                        mylog.message = e.Message;
                                        // Strict comparisons: an entry written exactly at midnight
                                        // yesterday is not counted for the last day.
                                        if (e.TimeWritten > lastDay) mylog.countLastDay++;
                                        if (e.TimeWritten > lastWeek) mylog.countLastWeek++;

                                        eventlogLogons.Add(key, mylog);
                                    }
                                    else {
                                        eventlogLogons[key].count++;
                                        // Overwritten on each later match, so after the backward
                                        // walk oldestTime holds the oldest matching entry in the
                                        // window.
                                        eventlogLogons[key].oldestTime = "" + e.TimeWritten;
                                        if (e.TimeWritten > lastDay) eventlogLogons[key].countLastDay++;
                                        if (e.TimeWritten > lastWeek) eventlogLogons[key].countLastWeek++;
                                    }
                                }
                                else {
                                    // The full message is parsed here, with no "Logon ID:" cut as
                                    // in the branch above.
                                    string msg = e.Message;
                                    string logonType = Utility.MyUtility.GetStringBetween(msg, "Logon Type:", "\n").Trim(); // get count of each login type
                                    string accountDomain = Utility.MyUtility.GetStringBetween(msg, "Domain:", "\n").Trim(); //  get any new accounts
                                    string accountName = Utility.MyUtility.GetStringBetween(msg, "User Name:", "\n").Trim(); // get any new accounts
                                    if (logonType == "") logonType = "empty"; //service?
                                    string key = e.EventID + "-" + logonType + "-" + accountDomain + "-" + accountName; // dictionary key

                                    key = key.ToLower();
                                    EventlogLogon mylog = new EventlogLogon();
                                    if (!eventlogLogons.ContainsKey(key)) {
                                        mylog.eventId = "" + e.EventID;
                                        mylog.count = 1;
                                        mylog.accountDomain = accountDomain;

                                        mylog.accountName = accountName;
                                        mylog.logonType = logonType;
                                        mylog.authPackage = Utility.MyUtility.GetStringBetween(msg, "Authentication Package:", "\n").Trim();
                                        mylog.logonProcess = Utility.MyUtility.GetStringBetween(msg, "Logon Process:", "\n").Trim();
                                        mylog.processName = Utility.MyUtility.GetStringBetween(msg, "Process Name:", "\n").Trim();
                                        // Unlike the branch above, the source address comes from
                                        // the "Source Network Address:" label and is read only
                                        // when the key is first added.
                                        mylog.sourceAddress = Utility.MyUtility.GetStringBetween(msg, "Source Network Address:", "\n").Trim();
                                        mylog.newestTime = "" + e.TimeWritten;
                                        mylog.oldestTime = "" + e.TimeWritten;
                                        mylog.message = e.Message;
                                        if (e.TimeWritten > lastDay) mylog.countLastDay++;
                                        if (e.TimeWritten > lastWeek) mylog.countLastWeek++;

                                        eventlogLogons.Add(key, mylog);
                                    }
                                    else {
                                        eventlogLogons[key].count++;
                                        eventlogLogons[key].oldestTime = "" + e.TimeWritten;
                                        if (e.TimeWritten > lastDay) eventlogLogons[key].countLastDay++;
                                        if (e.TimeWritten > lastWeek) eventlogLogons[key].countLastWeek++;
                                    }

                                }
                            }
                        }
                        catch {
                        }
                    }
                }
                catch {
                }
            }
            catch {
            }
        }
        #endregion


    }
}
