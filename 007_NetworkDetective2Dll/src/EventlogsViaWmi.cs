/*
 * Runs WMI queries against Win32_NTLogEvent over a caller-supplied ManagementScope to read event
 * log entries from the last 30 days, and also runs text domain registration lookups over TCP.
 * GetEventLogLogonEntries folds security-log logon events into a caller-owned dictionary keyed by
 * event id, logon type, domain and account. It keeps a total plus one-day and one-week counts for
 * each key. GetEventLogEntriesLastErrors returns a flat text of up to a given number of error
 * entries. GetEventLogEntriesLastDays clears a pwEventLog and refills it through
 * EventLogs.AddEntry. WhoIs shares its result and success state across calls: GetData resets them,
 * then calls DoLookup repeatedly, following referral lines and falling back to a suffix-to-server
 * table that the constructor builds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
namespace NetworkDetective2Dll
{
    /// <summary>
    /// Collects eventlog data, uses WMI version
    /// </summary>
    static class EventlogsViaWmi
    {
        /// <summary>
        /// Negative day offset added to DateTime.Now to set the earliest TimeWritten that every
        /// query here accepts; all three log readers share it, so changing it widens or narrows all
        /// of them at once.
        /// </summary>
        private static int daysBack = -30;
        /// <summary>
        /// Get logon information from the security log -
        ///  (event id 528, 540, and 4624) responsible for successful logon messages and 529, 530, 531, 532, 533, 534, 535, 536, 537, 539, 548, 549, 4625 and 4648 for unsuccesful logon messages
        /// Consolidate the results and produce a list of Event IDs, countLogons, Logon Type, Domain, Account, and Message
        /// Note: Description of Logon Ids       http://www.ultimatewindowssecurity.com/securitylog/encyclopedia/event.aspx?eventID=528&eventtype=any
        ///       Description of logontypes      http://www.microsoft.com/technet/support/ee/kb/10/en-us/260881.mspx
        ///       Windows Security Log Events    http://www.microsoft.com/technet/support/ee/transform.aspx?ProdName=Windows%20Operating%20System&ProdVer=2003&EvtID=529&EvtSrc=Microsoft-Windows-Security-Auditing&LCID=1033
        /// </summary>
        public static void GetEventLogLogonEntries(ManagementScope wmiScopeCimv2, ref System.Collections.Generic.Dictionary<string, EventlogLogon> eventlogLogons)
        {
            // The whole query is wrapped so that any failure returns quietly, whether it comes
            // from the connection, access rights or the query. Entries already added to
            // eventlogLogons are kept, and callers can't tell an empty log from a failed read.
            try
            {
                string q = "Select EventIdentifier,TimeWritten,Message from Win32_NTLogEvent Where Logfile = 'Security' and ";
                // The cutoff is the current local time minus 30 days, written into the WQL
                // comparison in the DateTime's default string form.
                q += "TimeWritten >= '" + DateTime.Now.AddDays(daysBack) + "' and (";
                // Any id added to this list also needs handling below: 4624, 4648 and 4625 take
                // the newer-format parsing branch, and every other id falls to the older-format
                // branch.
                q += "EventIdentifier = '528' or EventIdentifier = '540' or EventIdentifier = '4624' or ";
                q += "EventIdentifier = '529' or EventIdentifier = '530' or EventIdentifier = '531' or ";
                q += "EventIdentifier = '532' or EventIdentifier = '533' or EventIdentifier = '534' or ";
                q += "EventIdentifier = '535' or EventIdentifier = '536' or EventIdentifier = '537' or ";
                q += "EventIdentifier = '539' or EventIdentifier = '548' or EventIdentifier = '549' or ";
                q += "EventIdentifier = '4625' or EventIdentifier = '4648'";
                q += ")";

                ObjectQuery query = new ObjectQuery(q);
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiScopeCimv2, query);
                // A 20-minute timeout lets a slow remote machine return a large security log
                // before the enumeration gives up.
                searcher.Options.Timeout = new System.TimeSpan(0, 20, 0);
                ManagementObjectCollection results = searcher.Get();

                // Both limits start at midnight, so the last-day count takes events after midnight
                // yesterday, which is up to about 48 hours when run late in the day. The last-week
                // count takes events after midnight seven days ago. The comparisons below are
                // strict, so an event stamped exactly at midnight is not counted.
                DateTime oneDayAgo = DateTime.Today.AddDays(-1);
                DateTime oneWeekAgo = DateTime.Today.AddDays(-7);

                foreach (ManagementObject item in results)
                {
                    // Per-entry guard: an entry whose message or time can't be read or parsed is
                    // skipped, and enumeration goes on with the next one.
                    try
                    {
                        string message = Utility.MyUtility.GetProperty(item, "Message", "").Trim();
                        string eventId = Utility.MyUtility.GetProperty(item, "EventIdentifier", "").Trim();
                        string dmtfTime = Utility.MyUtility.GetProperty(item, "TimeWritten", "").Trim();
                        // TimeWritten comes back as a DMTF datetime string; converting it gives
                        // the local DateTime used for the day and week windows and for the stored
                        // times.
                        DateTime localTime = ManagementDateTimeConverter.ToDateTime(dmtfTime);

                        // These three ids use the newer message layout with labeled account
                        // fields, so they get their own parsing; the remaining ids use the older
                        // Domain: and User Name: labels.
                        if (eventId == "4624" || eventId == "4648" || eventId == "4625")
                        {
                            // Parsing starts after the first 'Logon ID:' label, so the Account
                            // Name and Account Domain labels matched below are the ones that
                            // follow it, not any earlier in the message.
                            string stripped = Utility.MyUtility.GetStringAfter(message, "Logon ID:").Trim();

                            string logonType = Utility.MyUtility.GetStringBetween(stripped, "Logon Type:", "\n").Trim();
                            string accountDomain = Utility.MyUtility.GetStringBetween(stripped, "Account Domain:", "\n").Trim();
                            string accountName = Utility.MyUtility.GetStringBetween(stripped, "Account Name:", "\n").Trim();
                            string sourceAddress = Utility.MyUtility.GetStringBetween(stripped, "Network Address:", "\n").Trim();

                            // A missing logon type becomes the literal 'empty', so it still forms
                            // a distinct, readable part of the key.
                            if (logonType == "")
                                logonType = "empty";

                            // The key is the id and logon type run together, then domain and
                            // account, lowercased so that case differences merge. For example, id
                            // 4624, type 3, domain LAB and account Admin give '46243-lab-admin',
                            // and a later 4624 type 3 event for lab\admin adds to that same entry.
                            string key = eventId + logonType + "-" + accountDomain + "-" + accountName;
                            key = key.ToLower();
                            EventlogLogon li = new EventlogLogon();
                            // The first event for a key stores the full details taken from this
                            // event: authentication package, process, source address and message.
                            // Later events with the same key only change the counters and
                            // oldestTime.
                            if (!eventlogLogons.ContainsKey(key))
                            {
                                li.eventId = eventId;
                                li.count = 1;
                                li.accountDomain = accountDomain;
                                li.accountName = accountName;
                                li.logonType = logonType;
                                li.authPackage = Utility.MyUtility.GetStringBetween(stripped, "Authentication Package:", "\n").Trim();
                                li.logonProcess = Utility.MyUtility.GetStringBetween(stripped, "Logon Process:", "\n").Trim();
                                li.processName = Utility.MyUtility.GetStringBetween(stripped, "Process Name:", "\n").Trim();
                                li.sourceAddress = sourceAddress;
                                // Both times start as this event's time in string form. newestTime
                                // is never changed afterwards, so it keeps the time of the first
                                // event enumerated for the key.
                                li.newestTime = "" + localTime;
                                li.oldestTime = "" + localTime;
                                li.message = message;
                                if (localTime > oneDayAgo)
                                    li.countLastDay++;
                                if (localTime > oneWeekAgo)
                                    li.countLastWeek++;
                                eventlogLogons.Add(key, li);
                            }
                            else
                            {
                                // Each repeat overwrites oldestTime, so it ends as the time of the
                                // last event enumerated for this key; it is the oldest only if the
                                // results arrive newest first.
                                eventlogLogons[key].count += 1;
                                eventlogLogons[key].oldestTime = "" + localTime;
                                if (localTime > oneDayAgo)
                                    eventlogLogons[key].countLastDay += 1;
                                if (localTime > oneWeekAgo)
                                    eventlogLogons[key].countLastWeek += 1;
                            }
                        }
                        else
                        {
                            // eventiD 529,530,etc. need more parsing for logon types
                            string stripped = message;

                            // Older layout: domain and account come from 'Domain:' and 'User
                            // Name:', and the source address from 'Source Network Address:'. All
                            // of them are read from the whole message, since this branch makes no
                            // 'Logon ID:' cut.
                            string logonType = Utility.MyUtility.GetStringBetween(stripped, "Logon Type:", "\n").Trim();
                            string accountDomain = Utility.MyUtility.GetStringBetween(stripped, "Domain:", "\n").Trim();
                            string accountName = Utility.MyUtility.GetStringBetween(stripped, "User Name:", "\n").Trim();

                            if (logonType == "")
                                logonType = "empty";

                            // Same key shape as the newer branch; the event id leads the key and
                            // the two branches handle disjoint ids, so their entries never merge.
                            string key = eventId + logonType + "-" + accountDomain + "-" + accountName;
                            key = key.ToLower();
                            EventlogLogon li = new EventlogLogon();
                            if (!eventlogLogons.ContainsKey(key))
                            {
                                li.eventId = eventId;
                                li.count = 1;
                                li.accountDomain = accountDomain;
                                li.accountName = accountName;
                                li.logonType = logonType;
                                li.authPackage = Utility.MyUtility.GetStringBetween(stripped, "Authentication Package:", "\n").Trim();
                                li.logonProcess = Utility.MyUtility.GetStringBetween(stripped, "Logon Process:", "\n").Trim();
                                li.processName = Utility.MyUtility.GetStringBetween(stripped, "Process Name:", "\n").Trim();
                                li.sourceAddress = Utility.MyUtility.GetStringBetween(stripped, "Source Network Address:", "\n").Trim();
                                li.newestTime = "" + localTime;
                                li.oldestTime = "" + localTime;
                                li.message = message;
                                if (localTime > oneDayAgo)
                                    li.countLastDay++;
                                if (localTime > oneWeekAgo)
                                    li.countLastWeek++;
                                eventlogLogons.Add(key, li);
                            }
                            else
                            {
                                // Merging mirrors the newer-format branch: it updates the total,
                                // oldestTime, and the day and week counters.
                                eventlogLogons[key].count += 1;
                                eventlogLogons[key].oldestTime = "" + localTime;
                                if (localTime > oneDayAgo)
                                    eventlogLogons[key].countLastDay += 1;
                                if (localTime > oneWeekAgo)
                                    eventlogLogons[key].countLastWeek += 1;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Prepares a value for a single-quoted WQL string literal. Backslashes are doubled first,
        /// then each quote gets a backslash, so the backslashes added for quotes are not doubled
        /// again. For example, it's becomes it\'s and a\b becomes a\\b, and null becomes an empty
        /// string.
        /// </summary>
        private static string EscapeWql(string value)
        {
            if (value == null)
                return "";
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Quick version that doesn't produce an xml file, just a string of up to howMany errors
        /// </summary>
        public static string GetEventLogEntriesLastErrors(ManagementScope wmiScopeCimv2, string logname, int howMany)
        {
            // Accumulates one text line per entry. It is returned empty when nothing matches, when
            // howMany is zero or less, or when the query fails before any entry.
            string lines = "";
            string q = "Select EventType,EventIdentifier,TimeWritten,Type,SourceName,Message from Win32_NTLogEvent Where Logfile = '";
            // The log name is escaped before it goes between the quotes, so a name containing a
            // quote or backslash still forms a single literal.
            q += EscapeWql(logname) + "' and ";
            q += "TimeWritten >= '" + DateTime.Now.AddDays(daysBack) + "' and ";
            // Only entries with EventType 1 are kept, which is the set this method reports as
            // errors.
            q += "EventType = '1' ";
            ObjectQuery query = new ObjectQuery(q);
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiScopeCimv2, query);
            searcher.Options.Timeout = new System.TimeSpan(0, 20, 0);
            try
            {
                ManagementObjectCollection results = searcher.Get();
                int count = 0;
                foreach (ManagementObject item in results)
                {
                    try
                    {
                        // The limit is checked before each entry is read, and count grows only
                        // after a line is added, so a skipped bad entry doesn't use up one of the
                        // howMany slots.
                        if (count >= howMany)
                            break;
                        string eventMessage = Utility.MyUtility.GetProperty(item, "Message", "").Trim();
                        string eventId = Utility.MyUtility.GetProperty(item, "EventIdentifier", "").Trim();
                        string dmtfTime = Utility.MyUtility.GetProperty(item, "TimeWritten", "");
                        DateTime localTime = ManagementDateTimeConverter.ToDateTime(dmtfTime);
                        string date = localTime.ToShortDateString();
                        // Slashes in the short date become dashes, and carriage returns and line
                        // feeds in the message become spaces. This keeps each entry on exactly one
                        // output line of the form date, time, id, message.
                        date = date.Replace('/', '-');
                        string time = localTime.ToLongTimeString();
                        string msg = eventMessage;
                        msg = msg.Replace('\r', ' ');
                        msg = msg.Replace('\n', ' ');
                        lines += date + " " + time + " " + eventId + " " + msg + "\n";
                        count++;
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception e)
            {
                // Query or enumeration failures are written only to the console, and the lines
                // gathered before the failure are still returned.
                System.Console.WriteLine(e.Message);
            }
            return lines;
        }
        /// <summary>
        /// Gets the entries of the given log, adds them to the current object
        /// Note: The object is created here when passed in as null
        /// </summary>
        public static void GetEventLogEntriesLastDays(ManagementScope wmiScopeCimv2, ref pwEventLog eventLog, string logname, int minusDays)
        {
            // Delegates with an empty extra clause, so only the log name and the time cutoff
            // filter the query.
            GetEventLogEntriesLastDays(wmiScopeCimv2, ref eventLog, logname, minusDays, "");
        }

        public static void GetEventLogEntriesLastDays(ManagementScope wmiScopeCimv2, ref pwEventLog eventLog, string logname, int minusDays, string extraWhereClause)
        {
            // A null reference is replaced by a new pwEventLog, which the caller receives through
            // ref. An existing one is cleared first, so repeated calls replace its entries instead
            // of adding to them.
            if (eventLog == null)
                eventLog = new pwEventLog();
            eventLog.entriesDictionary.Clear();
            eventLog.logName = logname;

            string q = "Select EventType,EventIdentifier,TimeWritten,Type,SourceName,Message from Win32_NTLogEvent Where Logfile = '";
            q += EscapeWql(logname) + "' and ";
            // Entries are limited to those written since now plus minusDays (callers pass -30).
            q += "TimeWritten >= '" + DateTime.Now.AddDays(minusDays) + "'";
            // extraWhereClause is appended as raw WQL after 'and', so it must already be a
            // complete, correctly quoted condition; an empty string adds nothing.
            if (extraWhereClause != "")
                q += " and " + extraWhereClause;
            ObjectQuery query = new ObjectQuery(q);
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiScopeCimv2, query);
            searcher.Options.Timeout = new System.TimeSpan(0, 20, 0);
            try
            {
                ManagementObjectCollection results = searcher.Get();
                foreach (ManagementObject item in results)
                {
                    try
                    {
                        string eventMessage = Utility.MyUtility.GetProperty(item, "Message", "").Trim();
                        string eventId = Utility.MyUtility.GetProperty(item, "EventIdentifier", "").Trim();
                        string dmtfTime = Utility.MyUtility.GetProperty(item, "TimeWritten", "");
                        string type = Utility.MyUtility.GetProperty(item, "Type", "");
                        string sourceName = Utility.MyUtility.GetProperty(item, "SourceName", "");
                        DateTime localTime = ManagementDateTimeConverter.ToDateTime(dmtfTime);
                        string date = localTime.ToShortDateString();
                        date = date.Replace('/', '-');
                        string time = localTime.ToLongTimeString();
                        string msg = eventMessage;
                        msg = msg.Replace('\r', ' ');
                        msg = msg.Replace('\n', ' ');
                        // Each entry goes to the shared pwEventLog through EventLogs.AddEntry.
                        // AddEntry gets the type, source name, dashed date and time, and the
                        // trimmed message on one line, as the local reader EventLogs gives it.
                        EventLogs.AddEntry(eventLog, type, date, time, sourceName, eventId, msg);
                    }
                    catch
                    {
                    } // just skip on down
                }
            }
            catch (Exception e)
            {
                // Failures go to the main log as errors; entries already added stay in eventLog.
                NetworkDetective.WriteToMainLog("GetEventLogEntriesLastDays (wmi): " + e.ToString(), LogEntryType.Error, true, true);
            }
        }
    } // EventlogsViaWmi
    /// <summary>
    /// Holds the outcome of a domain registration lookup. result gathers the text of every server
    /// answer in the referral chain, success is cleared by any failed connect, send or read, and
    /// domainAskedFor records the last domain passed to GetData.
    /// </summary>
    public class WhoIs
    {
        public string result;

        public bool success;

        public string domainAskedFor;

        /// <summary>
        /// Maps a domain's final label, lowercase such as 'org', to a registration server host.
        /// BuildWhoIsList fills it, and GetData reads it when the first answer is empty or says 'No
        /// match for '.
        /// </summary>
        public Dictionary<string, string> whoisServerList;

        public WhoIs()
        {
            // Building the table here means GetData's fallback lookup works on any new instance
            // without a separate setup call.
            BuildWhoIsList();
        }
        public void ResetResults()
        {
            // Called at the start of GetData so that a reused instance doesn't carry text or
            // failure state from an earlier lookup.
            success = false;
            result = "";
        }

        /// <summary>
        /// Sends one query line, the domain, to host:port over TCP and reads the reply until the
        /// server closes the connection. The reply comes back in buf, with lines joined by single
        /// line feeds and no trailing one. success starts true, and any stage that throws logs to
        /// the main log and sets it false; the later stages still run.
        /// </summary>
        public void DoLookup(string host, int port, string domain, ref string buf)
        {
            buf = "";
            success = true;
            System.Net.Sockets.TcpClient tcpc = null;
            System.Net.Sockets.NetworkStream ns = null;
            BufferedStream bfStream = null;
            StreamReader srRead = null;
            StreamWriter swWrite = null;
            try
            {
                tcpc = new System.Net.Sockets.TcpClient(host, port);
                // Send and receive timeouts of 10000 ms (10 seconds) make a silent server end the
                // read loop with an exception instead of blocking it.
                tcpc.SendTimeout = 10000;
                tcpc.ReceiveTimeout = 10000;
                ns = tcpc.GetStream();
                bfStream = new BufferedStream(ns);
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("Exception caught attempting to open connection to " + host, LogEntryType.Error, true, true);
                NetworkDetective.WriteToMainLog("Exception details : " + e.Message, LogEntryType.Error, true, true);
                success = false;
            }
            try
            {
                swWrite = new StreamWriter(bfStream);

                // This is the whois string that specifies the domain name
                swWrite.WriteLine(domain);
                // Flush pushes the query line through the buffered stream to the socket before
                // reading begins; without it the server would wait for input that is still held in
                // the buffer.
                swWrite.Flush();
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("Exception caught attempting to send data to host: " + host, LogEntryType.Error, true, true);
                NetworkDetective.WriteToMainLog("Exception details: " + e.Message, LogEntryType.Error, true, true);

                success = false;
            }


            try
            {
                // Use a StreamReader to consume the server output
                srRead = new StreamReader(bfStream);
                String strReadLine;
                while ((strReadLine = (srRead.ReadLine())) != null)
                {
                    // The first non-empty line starts buf, and later lines are appended after a
                    // line feed; for example, lines 'A' and 'B' give 'A\nB'. While buf is still
                    // empty, each line replaces it, so leading blank lines are dropped.
                    if (buf.Length < 1)
                        buf = strReadLine;
                    else
                        buf = buf + "\n" + strReadLine;
                }
            }
            catch (Exception e)
            {
                NetworkDetective.WriteToMainLog("Exception caught attempting to read data from host: " + host, LogEntryType.Error, true, true);
                NetworkDetective.WriteToMainLog("Exception details: " + e.Message, LogEntryType.Error, true, true);
                success = false;
            }
            try
            {
                // Errors on close are ignored; the reply is already in buf, and success reflects
                // the earlier stages.
                tcpc.Close();
            }
            catch
            { }
        }
        /// <summary>
        /// Queries host for domain, then follows referrals. Each answer is appended to result, and
        /// its 'Whois Server: ' line, if any, names the next host to ask. The loop ends on
        /// cancellation, on a failed lookup, or when no next host of at least three characters is
        /// found that has not been asked already. Returns whether any answer was added to result.
        /// </summary>
        public bool GetData(string host, int port, string domain)
        {
            ResetResults();
            bool gotAnswer = false;
            HashSet<string> queried = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            string theHost = host;
            domainAskedFor = domain;
            while (true)
            {
                // The shared cancel flag is checked before every query, so a cancelled collection
                // stops between referral hops.
                if (NetworkDetective.cancelCollection)
                    break;
                string buf = "";
                queried.Add(theHost.Trim());
                DoLookup(theHost, port, domain, ref buf);
                if (!success)
                {
                    break;
                }
                // An empty answer, or one containing 'No match for ', triggers a second query to
                // the table's server for the domain's last label; for example, 'example.org'
                // splits to 'org'. If that label isn't in the table, the original answer is kept.
                if (string.IsNullOrEmpty(buf) || buf.Contains("No match for "))
                {
                    string[] split = domain.Split(new char[] { '.' });
                    string tldServer;
                    whoisServerList.TryGetValue(split[split.Length - 1], out tldServer);
                    if (!string.IsNullOrEmpty(tldServer))
                    {
                        // The fallback answer replaces buf, so it, not the first answer, is what
                        // gets appended to result.
                        queried.Add(tldServer.Trim());
                        DoLookup(tldServer, port, domain, ref buf);
                        if (!success)
                        {
                            break;
                        }
                    }
                }
                result += buf;
                gotAnswer = true;
                // The next host is the text between 'Whois Server: ' and the following line feed.
                // The length check below ends the chain when that label is absent or the value is
                // blank.
                theHost = Utility.MyUtility.GetStringBetween(buf, "Whois Server: ", "\n");
                if (theHost.Length < 3 || queried.Contains(theHost.Trim()))
                {
                    break;
                }
            }
            return gotAnswer;
        }

        public void BuildWhoIsList()
        {
            // A fresh dictionary replaces any earlier one, since Add throws on a key that is
            // already present. Keys use the default case-sensitive comparer, so GetData's lookup
            // matches only lowercase labels.
            whoisServerList = new Dictionary<string, string>();
            whoisServerList.Add("ac","whois.nic.ac");
			whoisServerList.Add("ae", "whois.nic.ae");
			whoisServerList.Add("af", "whois.nic.af");
			whoisServerList.Add("ag", "whois.nic.ag");
			whoisServerList.Add("al", "whois.ripe.net");
			whoisServerList.Add("am", "whois.amnic.net");
			whoisServerList.Add("as", "whois.nic.as");
			whoisServerList.Add("at", "whois.nic.at");
			whoisServerList.Add("au", "whois.aunic.net");
			whoisServerList.Add("az", "whois.ripe.net");
			whoisServerList.Add("ba", "whois.ripe.net");
			whoisServerList.Add("be", "whois.dns.be");
			whoisServerList.Add("bg", "whois.register.bg");
			whoisServerList.Add("bi", "whois.nic.bi");
			whoisServerList.Add("biz", "whois.neulevel.biz");
			whoisServerList.Add("bj", "www.nic.bj");
			whoisServerList.Add("br", "whois.nic.br");
			whoisServerList.Add("bt", "whois.netnames.net");
			whoisServerList.Add("by", "whois.ripe.net");
			whoisServerList.Add("bz", "whois.belizenic.bz");
			whoisServerList.Add("ca", "whois.cira.ca");
			whoisServerList.Add("cc", "whois.nic.cc");
			whoisServerList.Add("cd", "whois.nic.cd");
			whoisServerList.Add("ch", "whois.nic.ch");
			whoisServerList.Add("ck", "whois.nic.ck");
			whoisServerList.Add("cl", "nic.cl");
			whoisServerList.Add("cn", "whois.cnnic.net.cn");
			whoisServerList.Add("co.nl", "whois.co.nl");
			whoisServerList.Add("com", "whois.verisign-grs.com");
			whoisServerList.Add("coop", "whois.nic.coop");
			whoisServerList.Add("cx", "whois.nic.cx");
			whoisServerList.Add("cy", "whois.ripe.net");
			whoisServerList.Add("cz", "whois.nic.cz");
			whoisServerList.Add("de", "whois.denic.de");
			whoisServerList.Add("dk", "whois.dk-hostmaster.dk");
			whoisServerList.Add("dm", "whois.nic.cx");
			whoisServerList.Add("dz", "whois.ripe.net");
			whoisServerList.Add("edu", "whois.educause.net");
			whoisServerList.Add("ee", "whois.eenet.ee");
			whoisServerList.Add("eg", "whois.ripe.net");
			whoisServerList.Add("es", "whois.ripe.net");
			whoisServerList.Add("eu", "whois.eu");
			whoisServerList.Add("fi", "whois.ficora.fi");
			whoisServerList.Add("fo", "whois.ripe.net");
			whoisServerList.Add("fr", "whois.nic.fr");
			whoisServerList.Add("gb", "whois.ripe.net");
			whoisServerList.Add("ge", "whois.ripe.net");
			whoisServerList.Add("gl", "whois.ripe.net");
			whoisServerList.Add("gm", "whois.ripe.net");
			whoisServerList.Add("gov", "whois.nic.gov");
			whoisServerList.Add("gr", "whois.ripe.net");
			whoisServerList.Add("gs", "whois.adamsnames.tc");
			whoisServerList.Add("hk", "whois.hknic.net.hk");
			whoisServerList.Add("hm", "whois.registry.hm");
			whoisServerList.Add("hn", "whois2.afilias-grs.net");
			whoisServerList.Add("hr", "whois.ripe.net");
			whoisServerList.Add("hu", "whois.ripe.net");
			whoisServerList.Add("ie", "whois.domainregistry.ie");
			whoisServerList.Add("il", "whois.isoc.org.il");
			whoisServerList.Add("in", "whois.inregistry.net");
			whoisServerList.Add("info", "whois.afilias.info");
			whoisServerList.Add("int", "whois.isi.edu");
			whoisServerList.Add("iq", "vrx.net");
			whoisServerList.Add("ir", "whois.nic.ir");
			whoisServerList.Add("is", "whois.isnic.is");
			whoisServerList.Add("it", "whois.nic.it");
			whoisServerList.Add("je", "whois.je");
			whoisServerList.Add("jp", "whois.jprs.jp");
			whoisServerList.Add("kg", "whois.domain.kg");
			whoisServerList.Add("kr", "whois.nic.or.kr");
			whoisServerList.Add("la", "whois2.afilias-grs.net");
			whoisServerList.Add("li", "whois.nic.li");
			whoisServerList.Add("lt", "whois.domreg.lt");
			whoisServerList.Add("lu", "whois.restena.lu");
			whoisServerList.Add("lv", "whois.nic.lv");
			whoisServerList.Add("ly", "whois.lydomains.com");
			whoisServerList.Add("ma", "whois.iam.net.ma");
			whoisServerList.Add("mc", "whois.ripe.net");
			whoisServerList.Add("md", "whois.nic.md");
			whoisServerList.Add("me", "whois.nic.me");
			whoisServerList.Add("mil", "whois.nic.mil");
			whoisServerList.Add("mk", "whois.ripe.net");
			whoisServerList.Add("mobi", "whois.dotmobiregistry.net");
			whoisServerList.Add("ms", "whois.nic.ms");
			whoisServerList.Add("mt", "whois.ripe.net");
			whoisServerList.Add("mu", "whois.nic.mu");
			whoisServerList.Add("mx", "whois.nic.mx");
			whoisServerList.Add("my", "whois.mynic.net.my");
			whoisServerList.Add("name", "whois.nic.name");
			whoisServerList.Add("net", "whois.verisign-grs.com");
			whoisServerList.Add("nf", "whois.nic.cx");
			whoisServerList.Add("nl", "whois.domain-registry.nl");
			whoisServerList.Add("no", "whois.norid.no");
			whoisServerList.Add("nu", "whois.nic.nu");
			whoisServerList.Add("nz", "whois.srs.net.nz");
			whoisServerList.Add("org", "whois.pir.org");
			whoisServerList.Add("pl", "whois.dns.pl");
			whoisServerList.Add("pr", "whois.nic.pr");
			whoisServerList.Add("pro", "whois.registrypro.pro");
			whoisServerList.Add("pt", "whois.dns.pt");
			whoisServerList.Add("ro", "whois.rotld.ro");
			whoisServerList.Add("ru", "whois.ripn.ru");
			whoisServerList.Add("sa", "saudinic.net.sa");
			whoisServerList.Add("sb", "whois.nic.net.sb");
			whoisServerList.Add("sc", "whois2.afilias-grs.net");
			whoisServerList.Add("se", "whois.nic-se.se");
			whoisServerList.Add("sg", "whois.nic.net.sg");
			whoisServerList.Add("sh", "whois.nic.sh");
			whoisServerList.Add("si", "whois.arnes.si");
			whoisServerList.Add("sk", "whois.sk-nic.sk");
			whoisServerList.Add("sm", "whois.ripe.net");
			whoisServerList.Add("st", "whois.nic.st");
			whoisServerList.Add("su", "whois.ripn.net");
			whoisServerList.Add("tc", "whois.adamsnames.tc");
			whoisServerList.Add("tel", "whois.nic.tel");
			whoisServerList.Add("tf", "whois.nic.tf");
			whoisServerList.Add("th", "whois.thnic.net");
			whoisServerList.Add("tj", "whois.nic.tj");
			whoisServerList.Add("tk", "whois.nic.tk");
			whoisServerList.Add("tl", "whois.domains.tl");
			whoisServerList.Add("tm", "whois.nic.tm");
			whoisServerList.Add("tn", "whois.ripe.net");
			whoisServerList.Add("to", "whois.tonic.to");
			whoisServerList.Add("tp", "whois.domains.tl");
			whoisServerList.Add("tr", "whois.nic.tr");
			whoisServerList.Add("travel", "whois.nic.travel");
			whoisServerList.Add("tw", "whois.apnic.net");
			whoisServerList.Add("tv", "whois.nic.tv");
			whoisServerList.Add("ua", "whois.ripe.net");
			whoisServerList.Add("uk", "whois.nic.uk");
			whoisServerList.Add("gov.uk", "whois.ja.net");
			whoisServerList.Add("us", "whois.nic.us");
			whoisServerList.Add("uy", "nic.uy");
			whoisServerList.Add("uz", "whois.cctld.uz");
			whoisServerList.Add("va", "whois.ripe.net");
            whoisServerList.Add("vc", "whois2.afilias-grs.net");
            whoisServerList.Add("ve", "whois.nic.ve");
			whoisServerList.Add("vg", "whois.adamsnames.tc");
			whoisServerList.Add("ws", "www.nic.ws");
			whoisServerList.Add("yu", "whois.ripe.net");
        }

    } // whois
} // ns
