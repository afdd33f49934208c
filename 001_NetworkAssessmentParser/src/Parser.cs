/*
 * Turns a scan result XML document into a NetworkAssessment object graph for reporting. The public
 * entry points take a file name, an XmlDocument or a byte array, and all of them lead into
 * ParseXmlDocument. That method switches the thread culture to the document's own culture, walks
 * the children of the single Root element, and hands each known element name to a Process method
 * that fills one part of the shared assessment. Domain parsing fans out into per-domain lists such
 * as users, groups and computers, and network rows can embed a computer or printer read by the
 * same helpers. After the walk, SetNonAD checks every scanned address against the parsed domains,
 * and then the original culture is restored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace NetworkAssessmentParser
{
    /// <summary>
    /// Holds only static methods. All state travels through the NetworkAssessment or Domain object
    /// passed to each method, so nothing is kept between calls and one document never affects the
    /// next.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// This method opens a file and passes it off to be processed by ParseXmlDocument().
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static NetworkAssessment ParseFile(string fileName)
        {
            //Load the file
            XmlDocument assessment = new XmlDocument();
            // With the resolver cleared, the loader does not fetch external DTDs or entities named
            // in the document, so loading reads only the given file.
            assessment.XmlResolver = null;
            // Load throws on a missing file or malformed XML. Nothing here catches it, so the
            // exception reaches the caller before any parsing or culture change happens.
            assessment.Load(fileName);

            //Pass the document off to be processed.
            return ParseXmlDocument(assessment, "MeldeTo", "FenreLin");  
        }

        /// <summary>
        /// This method passes an xml document object off to be processed by ParseXmlDocument().
        /// </summary>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        public static NetworkAssessment ParseDoc(XmlDocument xDoc)
        {
            //Pass the document off to be processed.
            return ParseXmlDocument(xDoc, "MeldeTo", "FenreLin");
        }

        /// <summary>
        /// This method opens a byte stream with a read stream and passes the resulting document off to
        /// ParseXmlDocument() to be processed.
        /// </summary>
        /// <param name="xmlString"></param>
        /// <param name="preparedBy"></param>
        /// <param name="preparedFor"></param>
        /// <returns></returns>
        public static NetworkAssessment ParseXml(byte[] xmlString, string preparedBy, string preparedFor)
        {
            //Open a read stream on the byte array
            MemoryStream sr = new MemoryStream();
            // The whole array is copied into a new stream, and writing leaves the stream position
            // at the end of the data.
            sr.Write(xmlString, 0, xmlString.Length);
            // The stream must be rewound to the start. A reader starting at the end would find no
            // content, and Load would fail on an empty document.
            sr.Seek(0, SeekOrigin.Begin);
            // XmlTextReader works out the encoding from a byte order mark or the XML declaration,
            // so the bytes need no decoding beforehand.
            XmlTextReader reader = new XmlTextReader(sr);
            // As in ParseFile, a null resolver stops external DTDs and entities from being fetched
            // while the bytes are read.
            reader.XmlResolver = null;

            //Build the xml document
            XmlDocument assessment = new XmlDocument();
            // Malformed bytes throw here. Unlike ParseFile and ParseDoc, this path passes the
            // caller's own preparedBy and preparedFor values into the result.
            assessment.Load(reader);

            //Pass the document off to be processed.
            return ParseXmlDocument(assessment, preparedBy, preparedFor); 
        }

        /// <summary>
        /// This method opens a byte stream with a read stream and retrieves the assessment id
        /// from the resulting document.
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns>The assessment id from the document, if any exists.
        /// Empty string, if no assessment Id node is found.
        /// </returns>
        public static string GetAssessmentId(byte[] xmlString)
        {
            // Starts empty and stays empty unless a guid child of Root is found. That empty string
            // is the documented result for a document without an id.
            string aid = string.Empty;

            //Open a read stream on the byte array
            MemoryStream sr = new MemoryStream();
            // These are the same loading steps as ParseXml: copy the bytes, rewind, then read
            // without resolving external resources. The whole document is built only to read one
            // value.
            sr.Write(xmlString, 0, xmlString.Length);
            sr.Seek(0, SeekOrigin.Begin);
            XmlTextReader reader = new XmlTextReader(sr);
            // A null resolver keeps the reader from fetching DTDs or entities named in the bytes.
            reader.XmlResolver = null;

            //Build the xml document
            XmlDocument assessment = new XmlDocument();
            // Load throws on malformed XML, so this method fails rather than returning an empty id
            // when the bytes are not well formed.
            assessment.Load(reader);

            //Now get the aid out of the document
            XmlNodeList parentNode;
            // GetElementsByTagName searches the whole tree, not only the top level, so a Root
            // element nested anywhere also counts toward the total.
            parentNode = assessment.GetElementsByTagName("Root");
            // Exactly one Root element is required. With none, or with several, the id is never
            // looked for and the empty string is returned.
            if (parentNode.Count == 1)
            {
                // process the assesment records
                XmlNode parent = parentNode[0];
                // Only direct children of Root are checked, so a guid element nested deeper in the
                // tree is ignored.
                foreach (XmlNode node in parent.ChildNodes)
                {
                    // Element names are compared case-sensitively, so an element spelled Guid or
                    // GUID would not match.
                    if (node.Name == "guid")
                    {
                        // There is no break, so when Root has several guid children, the text of
                        // the last one is what gets returned.
                        aid = node.InnerText;
                    }
                }
            }
            return aid;
        }

        /// <summary>
        /// This method retrieves the assessment id from an xml document object.
        /// </summary>
        /// <param name="xDoc"></param>
        /// <returns>The assessment id from the document, if any exists.
        /// Empty string, if no assessment Id node is found.
        /// </returns>
        public static string GetAssessmentId(XmlDocument xDoc)
        {
            // Works like the byte-array overload but skips the loading step. The result is empty
            // when no single Root with a guid child exists.
            string aid = string.Empty;

            //Now get the aid out of the document
            XmlNodeList parentNode = xDoc.GetElementsByTagName("Root");
            // With zero or several Root elements anywhere in the document, the search is skipped
            // and the empty string comes back.
            if (parentNode.Count == 1)
            {
                // process the assesment records
                XmlNode parent = parentNode[0];
                foreach (XmlNode node in parent.ChildNodes)
                {
                    if (node.Name == "guid")
                    {
                        // The loop keeps going after a match, so the last guid child of Root wins
                        // here as well.
                        aid = node.InnerText;
                    }
                }
            }
            return aid;
        }

        /// <summary>
        /// This method takes an XmlDocument, finds all of the nodes in the document and processes them accordingly.
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="preparedBy"></param>
        /// <param name="preparedFor"></param>
        /// <returns>A NetowrkAssessment object representing the processed document.</returns>
        public static NetworkAssessment ParseXmlDocument(XmlDocument xDoc, string preparedBy, string preparedFor)
        {
            // The caller's culture is captured first because the document's culture may replace it
            // below. The method puts it back before returning or throwing.
            System.Globalization.CultureInfo originalThreadCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            //store off the current culture
            // create a return value for the parse method
            NetworkAssessment assessment = new NetworkAssessment();
            try
            {

            // get the culture string out of the doc and load it.
            XmlNodeList parentNode = xDoc.GetElementsByTagName("Root");
            // The culture is read by path before the main loop. That way it is already in force
            // when Run_date and the numeric fields are parsed, whichever position the culture
            // element holds among Root's children.
            XmlNode node = xDoc.SelectSingleNode("/Root/culture");
            string culture="";
            // When the element is missing, culture stays empty and the thread's culture is left as
            // it was.
            if (node != null) culture = node.InnerText;
            if (!string.IsNullOrEmpty(culture))
            {
                // Dates and numbers written in the scanning machine's format now parse the same
                // way here. An unknown culture name makes the CultureInfo constructor throw at
                // this point, before any section is parsed.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
            }
                        
            // process the assesment records
            if (parentNode.Count == 1)
            {
                // process the assesment records
                XmlNode parent = parentNode[0];
                // Children are handled in document order. Each handler writes only its own part of
                // the assessment, so order matters only between run-options and log, and where a
                // section appears more than once.
                foreach (XmlNode node2 in parent.ChildNodes)
                {
                    // Now figure out what kind of node we're dealing with
                    if (node2.Name == "domains")
                    {
                        // Domains only need to be complete before SetNonAD runs. That always
                        // holds, because SetNonAD is called after the whole loop, even when the
                        // network element comes before domains.
                        ProcessDomains(node2, assessment);
                    }
                    else if (node2.Name == "arpTable")
                    {
                        // ARP rows are merged into the existing assessment.ArpTable rather than a
                        // fresh one. Several arpTable elements therefore add up, with the first
                        // MAC seen for an address kept.
                        ProcessArpTable(node2, assessment);
                    }
                    else if (node2.Name == "sqlservers")
                    {
                        // ProcessSqlServers replaces the SqlServers list, so a later sqlservers
                        // element discards the rows of an earlier one.
                        ProcessSqlServers(node2, assessment);
                    }
                    else if (node2.Name == "network")
                    {
                        // ProcessNetwork creates a new ScanRecords list. Only the rows of the last
                        // network element survive, and those are the records SetNonAD later marks.
                        ProcessNetwork(node2, assessment);
                    }
                    else if (node2.Name == "whois")
                    {
                        // The whois output is plain text. With several whois elements, the last
                        // output read is kept.
                        ProcessWhois(node2, assessment);
                    }
                    else if (node2.Name == "ExternalDomains")
                    {
                        // External domains carry their own whois text and MX lists, separate from
                        // the top-level mxrecords handled next.
                        ProcessExternalDomain(node2, assessment);
                    }
                    else if (node2.Name == "mxrecords")
                    {
                        // The top-level MX records go into assessment.MxRecords, apart from the MX
                        // lists kept inside each external domain.
                        ProcessMx(node2, assessment);
                    }
                    else if (node2.Name == "eventlogs")
                    {
                        // Event logs are replaced as a whole, so only the last eventlogs element's
                        // logs and entries are kept.
                        ProcessEventLogs(node2, assessment);
                    }
                    else if (node2.Name == "internetAccess")
                    {
                        // A new InternetAccess object is built each time, so a repeated
                        // internetAccess element discards the earlier values.
                        ProcessInternetAccess(node2, assessment);
                    }
                    else if (node2.Name == "mbsa")
                    {
                        // The mbsa element holds a flat list of results. The mbsas element holds
                        // results grouped by scanned range. Each fills its own list, and both can
                        // be present.
                        ProcessMsba(node2, assessment);
                    }
                    else if (node2.Name == "mbsas")
                    {
                        // Range-grouped results also carry per-machine issue lists, which the flat
                        // mbsa list does not read.
                        ProcessMbsaRanges(node2, assessment);
                    }
                    else if (node2.Name == "run-options")
                    {
                        // Run options may set MbsaUpdatesOptionFound. Once it is set, the log
                        // branch below stops inspecting log text.
                        ProcessOptions(node2, assessment);
                    }
                    else if (node2.Name == "guid")
                    {
                        // This is the same guid that GetAssessmentId returns. Here a repeated guid
                        // element simply overwrites the earlier one.
                        assessment.Guid = node2.InnerText;
                    }
                    else if (node2.Name == "protocol")
                    {
                        // Convert.ToInt32 throws FormatException on empty or non-numeric text.
                        // Nothing catches it, so a bad protocol value aborts the whole parse.
                        assessment.Protocol = Convert.ToInt32(node2.InnerText);
                    }
                    else if (node2.Name == "culture")
                    {
                        // Stores the culture name that was already applied before the loop.
                        // Reading it here has no effect on parsing.
                        assessment.Culture = node2.InnerText;
                    }
                    else if (node2.Name == "Run_date")
                    {
                        // A bad date must not abort the parse, so only this conversion is guarded.
                        try
                        {
                            // DateTime.Parse reads the text using the document culture applied
                            // above, so the day and month order follows the scanning machine's
                            // settings.
                            DateTime dt = DateTime.Parse(node2.InnerText); ;
                            assessment.RunDate = dt;
                        }
                        catch (Exception e)
                        {
                            // Any parse failure, including empty text, falls back to the current
                            // local time. RunDate is therefore always set whenever a Run_date
                            // element exists.
                            assessment.RunDate = DateTime.Now;
                        }
                    }
                    else if (node2.Name == "log")
                    {
                        // Log text is consulted only while no mbsaUpdates run option has been
                        // read. If run-options comes first, every later log element is ignored for
                        // this purpose.
                        if (!assessment.MbsaUpdatesOptionFound) // we want the first log entry
                        {
                            // Matching is an exact, case-sensitive substring test. A match can
                            // only set the option to true; log text never sets it back to false.
                            if (node2.InnerText.Contains("-mbsa -updates")) assessment.MbsaUpdatesOption = true;
                        }
                    }          
                    // set these in all cases 
                    assessment.PreparedBy = preparedBy;
                    // These two values are reassigned for every child of Root rather than once.
                    // The result is the same whatever the element order.
                    assessment.PreparedFor = preparedFor;
                }
            }

            // Runs after every section has been read, so both ScanRecords and Domains are final.
            // It also overwrites any non-ad value taken from the network rows.
            SetNonAD(assessment);
            }
            finally
            {
            // Restores the culture captured on entry, also when parsing throws, so callers on this
            // thread keep their own date and number formatting after the parse.
            System.Threading.Thread.CurrentThread.CurrentCulture = originalThreadCulture;
            }
            return assessment;
        }
        
        /// <summary>
        /// Decides for each scan record whether a parsed domain knows its address. The answer is
        /// stored as the strings "True" and "False" in NonAd, not as a bool.
        /// </summary>
        public static void SetNonAD(NetworkAssessment data)
        {
            // Every record is revisited even if it already had a NonAd value from the XML, so the
            // result depends only on the domains.
            foreach (ScanRecord sr in data.ScanRecords)
            {
                // first assume all records are on the domain, we'll change this below
                // once we detemine otherwise
                sr.NonAd = "True";
                // Each domain is asked in list order through Domain.HaveIpOrHostname, which is
                // given both the record's IP and its hostname.
                foreach (Domain dom in data.Domains)
                {
                    if (dom.HaveIpOrHostname(sr.Ip, sr.Hostname))
                    {
                        // For example, a record whose address the second of three domains
                        // recognises becomes "False", and the third domain is never asked. A
                        // record that no domain recognises keeps "True".
                        sr.NonAd = "False";
                        // The first matching domain settles the answer, so the remaining domains
                        // are skipped.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces assessment.InternetAccess with a new object. Fields whose elements are absent
        /// keep that new object's defaults instead of any earlier values.
        /// </summary>
        public static void ProcessInternetAccess(XmlNode internetAccessNode, NetworkAssessment assessment)
        {
            assessment.InternetAccess = new InternetAccess();

            // Unknown children are skipped, so adding new elements to the XML does not break this
            // loop.
            foreach (XmlNode node in internetAccessNode.ChildNodes)
            {
                // The Microsoft and Yahoo latency, traceroute and speed values are all kept as raw
                // text, with no number or unit conversion.
                if (node.Name == "msToGoogle")
                {
                    assessment.InternetAccess.MsToGoogle = node.InnerText;
                }
                else if (node.Name == "msToYahoo")
                {
                    assessment.InternetAccess.MsToYahoo = node.InnerText;
                }
                else if (node.Name == "tracerouteToGoogle")
                {
                    assessment.InternetAccess.TracerouteToGoogle = node.InnerText;
                }
                else if (node.Name == "downloadSpeed")
                {
                    // The download and upload speeds are stored exactly as written, so any unit in
                    // the text passes through unchanged to reports.
                    assessment.InternetAccess.DownloadSpeed = node.InnerText;
                }
                else if (node.Name == "uploadSpeed")
                {
                    assessment.InternetAccess.UploadSpeed = node.InnerText;
                }
            }
        }

        /// <summary>
        /// Builds the flat list of security scan results from row elements and ignores all other
        /// children. The list is replaced, not appended to.
        /// </summary>
        public static void ProcessMsba(XmlNode msbaNode, NetworkAssessment assessment)
        {
            assessment.Msbas = new List<Msba>();

            foreach (XmlNode node in msbaNode.ChildNodes)
            {
                if (node.Name == "row")
                {
                    // One Msba is made per row, so the list order matches the document order.
                    Msba curMbsa = new Msba();
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        // Only computer, ip and assessment are read here. Issue lists are read
                        // only for range-grouped results.
                        if (childNode.Name == "computer")
                        {
                            curMbsa.Computer = childNode.InnerText;
                        }
                        else if (childNode.Name == "ip")
                        {
                            curMbsa.Ip = childNode.InnerText;
                        }
                        else if (childNode.Name == "assessment")
                        {
                            curMbsa.Assessment = childNode.InnerText;
                        }
                    }
                    // A row with no recognised children still adds an Msba whose fields are all
                    // unset.
                    assessment.Msbas.Add(curMbsa);
                }
            }
        }

        /// <summary>
        /// MsbaRanges gets one entry per mbsa child. Each entry keeps its range text plus the Msba
        /// rows scanned in that range, including their issues.
        /// </summary>
        public static void ProcessMbsaRanges(XmlNode mbsaRangesNode, NetworkAssessment assessment)
        {
            // The list is replaced, so a second mbsas element discards earlier ranges.
            assessment.MsbaRanges = new List<MsbaRange>();
            // Get the range

            // get the mbsa
            foreach (XmlNode mbsaNode in mbsaRangesNode.ChildNodes)
            {
                // Only mbsa children form ranges. Other children of mbsas are skipped.
                if (mbsaNode.Name == "mbsa")
                {
                    // Each range starts with its own empty result list, so rows from one range
                    // never leak into the next.
                    MsbaRange curRange = new MsbaRange();
                    curRange.Msbas = new List<Msba>();
                    foreach (XmlNode node in mbsaNode.ChildNodes)
                    {
                        if (node.Name == "range")
                        {
                            // If an mbsa element holds several range elements, the last one's text
                            // is kept.
                            curRange.Range = node.InnerText;
                        }
                        else if (node.Name == "row")
                        {
                            // Each row becomes one Msba. Its issues are added to IssueList, which
                            // is not created here, so the Msba type must supply it.
                            Msba curMsba = new Msba();
                            // get the sub records
                            foreach (XmlNode childNode in node.ChildNodes)
                            {
                                {
                                    if (childNode.Name == "computer")
                                    {
                                        curMsba.Computer = childNode.InnerText;
                                    }
                                    else if (childNode.Name == "ip")
                                    {
                                        curMsba.Ip = childNode.InnerText;
                                    }
                                    else if (childNode.Name == "assessment")
                                    {
                                        curMsba.Assessment = childNode.InnerText;
                                    }
                                    else if (childNode.Name == "issues")
                                    { // process issues
                                        // get the issues
                                        foreach (XmlNode issuesNode in childNode.ChildNodes)
                                        {
                                            // Only row children of issues become issues. Each
                                            // issue keeps its issue text, score and result as
                                            // strings without conversion.
                                            if (issuesNode.Name == "row")
                                            {
                                                // A row missing any of the three elements still
                                                // yields an issue with those fields left unset.
                                                MbsaIssue issue = new MbsaIssue();
                                                // parse the issue 
                                                foreach (XmlNode issueNode in issuesNode.ChildNodes)
                                                {
                                                    if (issueNode.Name == "issue")
                                                    {
                                                        issue.Issue = issueNode.InnerText;
                                                    }
                                                    else if (issueNode.Name == "score")
                                                    {
                                                        issue.Score = issueNode.InnerText;
                                                    }
                                                    else if (issueNode.Name == "result")
                                                    {
                                                        issue.Result = issueNode.InnerText;
                                                    }
                                                }
                                                // add the issue to the msba
                                                curMsba.IssueList.Add(issue);
                                            }
                                        }
                                    }
                                }
                            }
                            // The Msba is added only after all its children, including issues,
                            // have been read, so the range holds complete results.
                            curRange.Msbas.Add(curMsba);
                        }
                    }
                    // The range is added even when it has no rows or no range text.
                    assessment.MsbaRanges.Add(curRange);
                }
            }
        }

        /// <summary>
        /// Each option is true only when its text is exactly "yes". Case matters, so "Yes" or
        /// "true" read as false. Options whose elements are missing keep their earlier value.
        /// </summary>
        public static void ProcessOptions(XmlNode optionNode, NetworkAssessment assessment)
        {
            foreach (XmlNode node in optionNode.ChildNodes)
            {
                if (node.Name == "dc")
                {
                    // Controls whether domain controller data was collected in the run. Any text
                    // other than "yes" turns it off.
                    assessment.DcOption = (node.InnerText == "yes");
                }
                else if (node.Name == "eventlogs")
                {
                    assessment.EventlogOption = (node.InnerText == "yes");
                }
                else if (node.Name == "network")
                {
                    assessment.NetworkOption = (node.InnerText == "yes");
                }
                else if (node.Name == "sql")
                {
                    // The sql flag reports whether SQL server collection was requested, apart from
                    // whether any sqlservers element is present.
                    assessment.SqlOption = (node.InnerText == "yes");
                }
                else if (node.Name == "whois")
                {
                    assessment.WhoisOption = (node.InnerText == "yes");
                }
                else if (node.Name == "mbsa")
                {
                    assessment.MbsaOption = (node.InnerText == "yes");
                }
                else if (node.Name == "mbsaUpdates")
                {
                    assessment.MbsaUpdatesOption = (node.InnerText == "yes");
                    // Records that the updates option came from run-options. From then on,
                    // ParseXmlDocument stops reading log text to guess it.
                    assessment.MbsaUpdatesOptionFound = true;
                }
            }
        }

        /// <summary>
        /// Replaces EventLogs. Each log element gives one EventLog with a name and a list of entry
        /// records.
        /// </summary>
        public static void ProcessEventLogs(XmlNode eventlogNode, NetworkAssessment assessment)
        {
            assessment.EventLogs = new List<EventLog>();

            foreach (XmlNode eventBookNode in eventlogNode.ChildNodes)
            {
                // Only log children are read. Other children of eventlogs are ignored.
                if (eventBookNode.Name == "log")
                {
                    EventLog curLog = new EventLog();
                    // The event list is created up front, so a log without entries still has an
                    // empty, non-null list.
                    curLog.Events = new List<Event>();
                    foreach (XmlNode node in eventBookNode.ChildNodes)
                    {
                        // If a log has several name elements, the last one's text is kept.
                        if (node.Name == "name")
                        {
                            curLog.Name = node.InnerText;
                        }
                        else if (node.Name == "entry")
                        {
                            // create a new event record
                            Event curEvent = new Event();

                            // get the event records
                            foreach (XmlNode eventNode in node.ChildNodes)
                            {
                                // Type, date, time, source, event id, message and count are all
                                // kept as text. Date and time are not parsed, so the document
                                // culture does not affect them.
                                if (eventNode.Name == "type")
                                {
                                    curEvent.Type = eventNode.InnerText;
                                }
                                else if (eventNode.Name == "date")
                                {
                                    curEvent.Date = eventNode.InnerText;
                                }
                                else if (eventNode.Name == "time")
                                {
                                    curEvent.Time = eventNode.InnerText;
                                }
                                else if (eventNode.Name == "source")
                                {
                                    curEvent.Source = eventNode.InnerText;
                                }
                                else if (eventNode.Name == "eventid")
                                {
                                    curEvent.Eventid = eventNode.InnerText;
                                }
                                else if (eventNode.Name == "message")
                                {
                                    curEvent.Message = eventNode.InnerText;
                                }
                                else if (eventNode.Name == "count")
                                {
                                    // Count stays a string. Reports that need a number must
                                    // convert it themselves.
                                    curEvent.Count = eventNode.InnerText;
                                }
                            }

                            // add the event record
                            curLog.Events.Add(curEvent);
                        }
                    }

                    // add the event log
                    assessment.EventLogs.Add(curLog);
                }
            }
        }

        /// <summary>
        /// Only output children are read, and with several the last wins. Without any output
        /// element, the existing Whois value stays as it was.
        /// </summary>
        public static void ProcessWhois(XmlNode whoisNode, NetworkAssessment assessment)
        {
            foreach (XmlNode node in whoisNode.ChildNodes)
            {
                // The whole text content is stored, including any line breaks in the output.
                if (node.Name == "output")
                {
                    // Process the who record
                    assessment.Whois = node.InnerText;
                }
            }
        }

        /// <summary>
        /// Builds the external domain list. Each entry holds a name, whois text and its own MX
        /// records, apart from the top-level MX list.
        /// </summary>
        public static void ProcessExternalDomain(XmlNode externalDomainsNode, NetworkAssessment assessment)
        {
            // create the ExternalDomains table
            assessment.ExternalDomains = new List<ExternalDomain>();

            // process one externalDomain node at a time
            foreach (XmlNode external_domain_node in externalDomainsNode.ChildNodes)
            {
                // Only ExternalDomain children are read. The comparison is case-sensitive and
                // keeps the capitalised spelling used in the XML.
                if (external_domain_node.Name == "ExternalDomain")
                {
                    // create the new ExternalDomain record
                    ExternalDomain externalDomain = new ExternalDomain();
                    // process the external domain node
                    foreach (XmlNode exnode in external_domain_node.ChildNodes)
                    {
                        // The domain element supplies the Name shown for the external domain.
                        if (exnode.Name == "domain")
                        {
                            externalDomain.Name = exnode.InnerText;
                        }
                        else if (exnode.Name == "whois")
                        {
                            // Whois text for this external domain is stored raw, just like the
                            // top-level whois output.
                            externalDomain.Whois = exnode.InnerText;
                        }
                        else if (exnode.Name == "mxrecords")
                        {
                            // create a new mx table for this external domain
                            externalDomain.MxRecords = new List<DnsRecord>();
                            // process mx record
                            foreach (XmlNode mxrecordNode in exnode.ChildNodes)
                            {
                                // create a new mx record 
                                DnsRecord mxRecord = new DnsRecord();
                                // process the mx node
                                foreach (XmlNode mxrecordNode_node in mxrecordNode.ChildNodes)
                                {
                                    // Every child of mxrecords is read as one record, and within
                                    // it only name, preference and ttl are picked up.
                                    if (mxrecordNode_node.Name == "name")
                                    {
                                        mxRecord.Hostname = mxrecordNode_node.InnerText;
                                    }
                                    else if (mxrecordNode_node.Name == "preference")
                                    {
                                        // Preference and TTL stay as text, so sorting by
                                        // preference needs a numeric conversion elsewhere.
                                        mxRecord.Preference = mxrecordNode_node.InnerText;
                                    }
                                    else if (mxrecordNode_node.Name == "ttl")
                                    {
                                        mxRecord.Ttl = mxrecordNode_node.InnerText;
                                    }
                                }
                                // save the mx record
                                externalDomain.MxRecords.Add(mxRecord);
                            }
                        }
                    }
                    // save the external domain in the list
                    assessment.ExternalDomains.Add(externalDomain);
                }
            }
        }

        /// <summary>
        /// Reads the top-level MX list. Only children named mx become records, and the list is
        /// replaced each call.
        /// </summary>
        public static void ProcessMx(XmlNode mxrecordNode, NetworkAssessment assessment)
        {
            assessment.MxRecords = new List<DnsRecord>();

            foreach (XmlNode node in mxrecordNode.ChildNodes)
            {
                if (node.Name == "mx")
                {
                    // DnsRecord is shared with A-records. For MX entries only Hostname, Preference
                    // and Ttl are set, while Ip and Cname stay unset.
                    DnsRecord curRecord = new DnsRecord();

                    foreach (XmlNode recordNode in node.ChildNodes)
                    {
                        if (recordNode.Name == "name")
                        {
                            curRecord.Hostname = recordNode.InnerText;
                        }
                        else if (recordNode.Name == "preference")
                        {
                            curRecord.Preference = recordNode.InnerText;
                        }
                        else if (recordNode.Name == "ttl")
                        {
                            curRecord.Ttl = recordNode.InnerText;
                        }
                    }

                    // Records are kept in document order, not sorted by preference.
                    assessment.MxRecords.Add(curRecord);
                }
            }
        }

        /// <summary>
        /// Builds one ScanRecord per row of the network scan. A row can carry web port flags, open
        /// ports, SNMP data, an embedded Windows computer or printer, and the MIB tables used for
        /// router data.
        /// </summary>
        public static void ProcessNetwork(XmlNode networkNode, NetworkAssessment assessment)
        {
            // Replaces ScanRecords. SetNonAD later walks this list, so it holds exactly the rows
            // of the last network element.
            assessment.ScanRecords = new List<ScanRecord>();
            foreach (XmlNode node in networkNode.ChildNodes)
            { // process a single record
                if (node.Name == "row")
                {
                    // Each row gets its own record and port list, so ports from one row are never
                    // attached to another.
                    ScanRecord curRecord = new ScanRecord();
                    curRecord.Ports = new List<Port>();
                    // The three web port flags default to the string "False", so a row without
                    // those elements reads as down. When an element is present, its text replaces
                    // the default as is.
                    curRecord.Port443up = "False";
                    curRecord.Port8080up = "False";
                    curRecord.Port80up = "False";

                    // process a single record's children
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (childNode.Name == "hostname")
                        {
                            curRecord.Hostname = childNode.InnerText;
                        }
                        else if (childNode.Name == "ip")
                        {
                            // The IP, together with the hostname, is what SetNonAD uses to match
                            // this record against the domains.
                            curRecord.Ip = childNode.InnerText;
                        }
                        else if (childNode.Name == "ms")
                        {
                            curRecord.Ms = childNode.InnerText;
                        }
                        else if (childNode.Name == "port80up")
                        {
                            curRecord.Port80up = childNode.InnerText;
                        }
                        else if (childNode.Name == "port8080up")
                        {
                            curRecord.Port8080up = childNode.InnerText;
                        }
                        else if (childNode.Name == "port443up")
                        {
                            curRecord.Port443up = childNode.InnerText;
                        }
                        else if (childNode.Name == "webservertype")
                        {
                            curRecord.WebServerType = childNode.InnerText;
                        }
                        else if (childNode.Name == "non-ad")
                        {
                            // This value lasts only until SetNonAD recomputes NonAd for every
                            // record after the whole document is parsed.
                            curRecord.NonAd = childNode.InnerText;
                        }
                        else if (childNode.Name == "sysObjectID")
                        {
                            // The SNMP system object id and description are stored as raw text.
                            curRecord.SysObjectId = childNode.InnerText;
                        }
                        else if (childNode.Name == "sysDescr")
                        {
                            curRecord.SysDescr = childNode.InnerText;
                        }
                        else if (childNode.Name == "port")
                        {
                            // Each port element yields one Port with number and status strings. A
                            // port element without them still adds an empty Port.
                            Port port = new Port();
                            // get the port records
                            foreach (XmlNode portNode in childNode.ChildNodes)
                            {
                                if (portNode.Name == "number")
                                {
                                    port.Number = portNode.InnerText;
                                }
                                else if (portNode.Name == "status")
                                {
                                    port.Status = portNode.InnerText;
                                }
                            }
                            // add the port record
                            curRecord.Ports.Add(port);
                        }
                        else if (childNode.Name == "windowsComputer")
                        {
                            // The embedded computer is parsed by the same routine as domain
                            // computers. Security centre elements inside it therefore also set the
                            // assessment-wide flag.
                            Computer curComputer = ParseComputerNode(childNode, assessment);
                            if (curComputer != null) curRecord.WindowsComputer = curComputer;
                        }
                        else if (childNode.Name == "printer")
                        {
                            // Uses the same printer parser as domain and computer printer lists,
                            // so all printers share one shape.
                            Printer curPrinter = ParsePrinterNode(childNode);
                            if (curPrinter != null) curRecord.Printer = curPrinter;
                        }
                        else if (childNode.Name == "portToIndex")
                        {
                            // The key and value holders are declared per table, so each table
                            // starts from empty strings.
                            string port = "";
                            string index = "";
                            //Process the rows
                            foreach (XmlNode indexNode in childNode.ChildNodes)
                            {
                                // process the columns
                                if (indexNode.Name == "row")
                                {
                                    //Process the indexes
                                    foreach (XmlNode indexChildNode in indexNode.ChildNodes)
                                    {
                                        // Values are trimmed so that padding in the XML cannot
                                        // create separate keys for the same port.
                                        if (indexChildNode.Name == "port") port = indexChildNode.InnerText.Trim();
                                        else if (indexChildNode.Name == "index") index = indexChildNode.InnerText.Trim();
                                    }

                                    // Any portToIndex row, even one with empty values, marks the
                                    // assessment as having router data.
                                    assessment.HaveRouters = true;
                                    // The MIB dictionaries are not created here, so ScanRecord
                                    // must provide them. AddToDictionary drops empty and repeated
                                    // keys.
                                    AddToDictionary(curRecord.MibPortToIndex, port, index);
                                }
                            }
                        }
                        else if (childNode.Name == "macToPort")
                        {
                            string mac = "";
                            string port = "";
                            //Process the rows
                            foreach (XmlNode macToPortNode in childNode.ChildNodes)
                            {
                                // process the columns
                                if (macToPortNode.Name == "row")
                                {
                                    //Process the indexes
                                    foreach (XmlNode macToPortChildNode in macToPortNode.ChildNodes)
                                    {
                                        if (macToPortChildNode.Name == "mac") mac = macToPortChildNode.InnerText.Trim();
                                        else if (macToPortChildNode.Name == "port") port = macToPortChildNode.InnerText.Trim();
                                    }

                                    // Maps MAC address to port. The first port seen for a MAC is
                                    // kept, and rows with an empty MAC are skipped.
                                    AddToDictionary(curRecord.MibMacToPort, mac, port);
                                }
                            }
                        }
                        else if (childNode.Name == "indexToName")
                        {
                            string index = "";
                            string name = "";
                            //Process the rows
                            foreach (XmlNode indexNode in childNode.ChildNodes)
                            {
                                // process the columns
                                if (indexNode.Name == "row")
                                {
                                    //Process the indexes
                                    foreach (XmlNode indexChildNode in indexNode.ChildNodes)
                                    {
                                        if (indexChildNode.Name == "index") index = indexChildNode.InnerText.Trim();
                                        else if (indexChildNode.Name == "name") name = indexChildNode.InnerText.Trim();
                                    }

                                    // Maps interface index to name, trimmed like the other tables.
                                    // Repeated indexes keep their first name.
                                    AddToDictionary(curRecord.MibIndexToName, index, name);
                                }
                            }
                        }
                        else if (childNode.Name == "ipToMac")
                        {
                            string ip = "";
                            string mac = "";
                            //Process the rows
                            foreach (XmlNode ipToMacNode in childNode.ChildNodes)
                            {
                                // process the columns
                                if (ipToMacNode.Name == "row")
                                {
                                    //Process the indexes
                                    foreach (XmlNode ipToMacChildNode in ipToMacNode.ChildNodes)
                                    {
                                        if (ipToMacChildNode.Name == "ip") ip = ipToMacChildNode.InnerText.Trim();
                                        else if (ipToMacChildNode.Name == "mac") mac = ipToMacChildNode.InnerText.Trim();
                                    }

                                    // Maps IP to MAC for this device. The first MAC per IP wins,
                                    // as in the assessment-wide ARP table.
                                    AddToDictionary(curRecord.MibIpToMac, ip, mac);
                                }
                            }
                        }
                        else if (childNode.Name == "indexToPortMac")
                        {
                            string index = "";
                            string mac = "";
                            //Process the rows
                            foreach (XmlNode indexToPortMacNode in childNode.ChildNodes)
                            {
                                // process the columns
                                if (indexToPortMacNode.Name == "row")
                                {
                                    //Process the indexes
                                    foreach (XmlNode indexToPortMacChildNode in indexToPortMacNode.ChildNodes)
                                    {
                                        if (indexToPortMacChildNode.Name == "index") index = indexToPortMacChildNode.InnerText.Trim();
                                        else if (indexToPortMacChildNode.Name == "portMac") mac = indexToPortMacChildNode.InnerText.Trim();
                                    }

                                    // The value is read from portMac rather than mac, and it is
                                    // stored under its index with the same first-wins rule.
                                    AddToDictionary(curRecord.MibIndexToPortMac, index, mac);
                                }
                            }
                        }
                    }

                    // add the record
                    assessment.ScanRecords.Add(curRecord);
                }
            }
        }

        /// <summary>
        /// Adds an entry only when the key is non-empty and not yet present, so the first value for
        /// a key wins. For example, rows ("1","5") then ("1","7") leave "1" mapped to "5", and a
        /// row with key "" is skipped. Callers always pass strings built from "" or Trim.
        /// </summary>
        public static void AddToDictionary(Dictionary<string, string> data, string key, string value)
        {
            if (key != "" && !data.ContainsKey(key)) data.Add(key, value);
        }

        /// <summary>
        /// Builds the SQL server list from row elements. All values, including counts and the
        /// clustered flag, are kept as text.
        /// </summary>
        public static void ProcessSqlServers(XmlNode sqlserversNode, NetworkAssessment assessment)
        {
            assessment.SqlServers = new List<SqlServer>();
            // Enumerating the node itself walks its child nodes, the same as ChildNodes.
            foreach (XmlNode node in sqlserversNode)
            { // process a single record
                if (node.Name == "row")
                {
                    SqlServer curRecord = new SqlServer();

                    // process a single record's children
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (childNode.Name == "server")
                        {
                            // Server and instance are stored separately, so a named instance shows
                            // up as the same server with a different instance.
                            curRecord.Server = childNode.InnerText;
                        }
                        else if (childNode.Name == "instance")
                        {
                            curRecord.Instance = childNode.InnerText;
                        }
                        else if (childNode.Name == "version")
                        {
                            curRecord.Version = childNode.InnerText;
                        }
                        else if (childNode.Name == "isclustered")
                        {
                            curRecord.IsClustered = childNode.InnerText;
                        }
                        else if (childNode.Name == "databaseCount")
                        {
                            // The database and enabled-job counts stay strings and are not checked
                            // as numbers.
                            curRecord.DatabaseCount = childNode.InnerText;
                        }
                        else if (childNode.Name == "enabledJobsCount")
                        {
                            curRecord.EnabledJobsCount = childNode.InnerText;
                        }
                    }

                    // add the record
                    assessment.SqlServers.Add(curRecord);
                }
            }
            
        }
 
        /// <summary>
        /// Builds one Domain per domain element, reading scalar fields directly and handing each
        /// list element to its own Process method.
        /// </summary>
        public static void ProcessDomains(XmlNode domainsNode, NetworkAssessment assessment)
        {
            // add all domain records 
            assessment.Domains = new List<Domain>();
            
            // for each domain record
            foreach (XmlNode node in domainsNode.ChildNodes)
            {
                // starting with the first domain record        
                if (node.Name != "domain")
                {
                }
                else
                {
                    // create the new domain record
                    Domain newDomain = new Domain();
                    // MinValue marks a domain with no readable maximum password age. It stays when
                    // the element is missing or its text fails to parse.
                    newDomain.MaxPwdAge = TimeSpan.MinValue;

                    // process the new domain record
                    // for each field in the domain record        
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        //  most of these records should be a single value
                        if (childNode.Name == "name")
                        {
                            // save the record name
                            newDomain.Name = childNode.InnerText;
                        }
                        else if (childNode.Name == "maxpwdage")
                        {
                            // A bad value must not stop the domain from being read, so the parse
                            // failure is caught and the MinValue marker is kept.
                            try
                            {
                                // TimeSpan.Parse accepts forms such as "42.00:00:00" for 42 days,
                                // and the current culture, here the document culture, applies.
                                newDomain.MaxPwdAge = TimeSpan.Parse(childNode.InnerText);
                            }
                            catch
                            {
                            }
                        }
                        //  or a list of records
                        else if (childNode.Name == "computers")
                        {
                            // ok we found a list of computer records, find the 'computer' relation
                            ProcessComputers(childNode, newDomain, assessment);
                        }
                        else if (childNode.Name == "users")
                        {
                            // Users also update the assessment's PwdLastSet flag, which is why
                            // this handler gets the assessment as well as the domain.
                            ProcessUsers(childNode, newDomain, assessment);
                        }
                        else if (childNode.Name == "groups")
                        {
                            // Most list handlers get only the domain and fill one of its lists,
                            // replacing it if the element repeats.
                            ProcessGroups(childNode, newDomain);
                        }
                        else if (childNode.Name == "fsmo_roles")
                        {
                            ProcessFsmoRoles(childNode, newDomain);
                        }
                        else if (childNode.Name == "serviceaccounts")
                        {
                            ProcessServiceAccounts(childNode, newDomain);

                        }
                        else if (childNode.Name == "ous")
                        {
                            ProcessOus(childNode, newDomain);
                        }
                        else if (childNode.Name == "dnsArecords")
                        {
                            ProcessDnsRecords(childNode, newDomain);
                        }
                        else if (childNode.Name == "dcs")
                        {
                            ProcessDcRecords(childNode, newDomain);
                        }
                        else if (childNode.Name == "dhcpservers")
                        {
                            ProcessDhcp(childNode, newDomain);
                        }
                        else if (childNode.Name == "printers")
                        {
                            ProcessPrinters(childNode, newDomain);
                        }
                        else if (childNode.Name == "exchangeservers")
                        {
                            ProcessExchangeServers(childNode, newDomain);
                        }
                        else if (childNode.Name == "timeservers")
                        {
                            // Each of these handlers creates a new list, so a repeated element of
                            // the same name keeps only the last element's entries.
                            ProcessTimeServers(childNode, newDomain);
                        }
                    }
                    // save the domain record in the assessment object
                    assessment.Domains.Add(newDomain);
                }
            }

        }

        /// <summary>
        /// Fills the domain's Exchange server list from exchangeserver children, reading name and
        /// version as text.
        /// </summary>
        public static void ProcessExchangeServers(XmlNode domainNode, Domain d)
        {
            // The list is created even when no exchangeserver children exist, so the domain ends
            // up with an empty list rather than none.
            d.ExchangeServers = new List<ExchangeServer>();
            
            // loop through the exchangeserver nodes 
            // parse each node
            foreach (XmlNode exchangeserver_node in domainNode.ChildNodes)
            {
                if (exchangeserver_node.Name == "exchangeserver")
                {
                    // create the exchangeserver object
                    ExchangeServer exch_svr = new ExchangeServer();
                    // loop through the children of this node looking valid data
                    foreach (XmlNode node in exchangeserver_node.ChildNodes)
                    {                        
                        if (node.Name == "name")
                        {
                            exch_svr.Name = node.InnerText;
                        }
                        else if (node.Name == "version")
                        {
                            exch_svr.Version = node.InnerText;
                        }
                    }
                    // save the exchange server in the list
                    d.ExchangeServers.Add(exch_svr);
                }
            }
            
        }
        
        /// <summary>
        /// Fills the domain's time server list from timeserver children, each with a name and an IP
        /// address string.
        /// </summary>
        public static void ProcessTimeServers(XmlNode domainNode, Domain d)
        {
            // The list is replaced, so only the last timeservers element of a domain counts.
            d.TimeServers = new List<TimeServer>();
            // loop through the timeserver nodes 
            // parse each node
            foreach (XmlNode timeserver_node in domainNode.ChildNodes)
            {
                if (timeserver_node.Name == "timeserver")
                {
                    // create the timeserver object
                    TimeServer time_server = new TimeServer();
                    // loop through the children of this node looking valid data
                    foreach (XmlNode node in timeserver_node.ChildNodes)
                    {
                        if (node.Name == "name")
                        {
                            time_server.Name = node.InnerText;
                        }
                        else if (node.Name == "ipaddress")
                        {
                            time_server.Ipaddress = node.InnerText;
                        }
                    }
                    // save the time server in the list
                    d.TimeServers.Add(time_server);
                }
            }
        }

        /// <summary>
        /// get all of the dhcp records for the domain
        /// </summary>
        /// <param name="domainNode"></param>
        /// <param name="d"></param>
        public static void ProcessDhcp(XmlNode domainNode, Domain d)
        {
            // Replaces the DHCP list. Each dhcpserver child gives name, IP and an event log entry
            // value, all kept as text.
            d.Dhcps = new List<Dhcp>();

            foreach (XmlNode dhcpserver_node in domainNode.ChildNodes)
            {
                if (dhcpserver_node.Name == "dhcpserver")
                {
                    Dhcp newDhcp = new Dhcp();
                    foreach (XmlNode node in dhcpserver_node.ChildNodes)
                    {
                        if (node.Name == "name")
                        {
                            newDhcp.Name = node.InnerText;
                        }
                        else if (node.Name == "ip")
                        {
                            newDhcp.Ip = node.InnerText;
                        }
                        else if (node.Name == "eventlogentries")
                        {  
                            // The event log entries value is stored exactly as written and is not
                            // counted or split.
                            newDhcp.Eventlogentries = node.InnerText;
                        }
                    }

                    d.Dhcps.Add(newDhcp);
                }
            }
        }

        /// <summary>
        /// process all printer records that exist under the given dnode in the document node tree
        /// </summary>
        /// <param name="domainNode"></param>
        /// <param name="d"></param>
        public static void ProcessPrinters(XmlNode domainNode, Domain d)
        {
            // Replaces the domain's printer list. Only printer children are parsed, through the
            // shared ParsePrinterNode.
            d.Printers = new List<Printer>();

            foreach (XmlNode printerNode in domainNode.ChildNodes)
            {
                // only do this for printer records
                if (printerNode.Name == "printer")
                {
                    // parse the printer node
                    Printer curPrinter = ParsePrinterNode(printerNode);

                    // if we got it back, save it
                    if (curPrinter != null) d.Printers.Add(curPrinter);
                }
            }
        }

        /// <summary>
        /// get all of the dcs under this parent node
        /// </summary>
        /// <param name="domainNode"></param>
        /// <param name="d"></param>
        public static void ProcessDcRecords(XmlNode domainNode, Domain d)
        {
            // Domain controllers are stored as Computer objects that carry only a name and a
            // status. The other computer fields stay at their defaults.
            d.Controllers = new List<Computer>();

            foreach (XmlNode dcNode in domainNode.ChildNodes)
            {
                if (dcNode.Name == "dc")
                {
                    Computer curComputer = new Computer();
                    foreach (XmlNode node in dcNode.ChildNodes)
                    {
                        if (node.Name == "name")
                        {
                            curComputer.Name = node.InnerText;
                        }
                        else if (node.Name == "status")
                        {
                            curComputer.Status = node.InnerText;
                        }
                    }

                    // Controllers are added in document order, and a dc element without children
                    // still adds an empty Computer.
                    d.Controllers.Add(curComputer);
                }
            }
        }

         /// <summary>
        /// get all the DNs records that exist in this node
        /// </summary>
        /// <param name="domainNode"></param>
        /// <param name="d"></param>
        public static void ProcessDnsRecords(XmlNode domainNode, Domain d)
        {
            // Replaces the domain's DNS record list. Each row can give hostname, IP and CNAME, and
            // missing parts stay unset.
            d.DnsRecords = new List<DnsRecord>();

            foreach (XmlNode node in domainNode.ChildNodes)
            {
                // only do this for dnodes of the right type
                if (node.Name == "row")
                {
                    // The same DnsRecord type holds MX data elsewhere, but here only hostname, IP
                    // and CNAME are filled.
                    DnsRecord curRecord = new DnsRecord();
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (childNode.Name == "hostname")
                        {
                            curRecord.Hostname = childNode.InnerText;
                        }
                        else if (childNode.Name == "ip")
                        {
                            curRecord.Ip = childNode.InnerText;
                        }
                        else if (childNode.Name == "cname")
                        {
                            curRecord.Cname = childNode.InnerText;
                        }
                    }

                    d.DnsRecords.Add(curRecord);
                }
            }
        }

        public static void ProcessOus(XmlNode domainNode, Domain d)
        {
            // Replaces the OU list. Each OU holds counts of computers, groups, users and contacts
            // plus its linked group policies.
            d.Ous = new List<Ou>();

            foreach (XmlNode node in domainNode.ChildNodes)
            {
                Ou curOu = new Ou();
                // The policy list is created per OU, so an OU without grouppolicies still has an
                // empty list.
                curOu.GroupPolicies = new List<GroupPolicy>();

                // each ou node
                foreach (XmlNode ouNode in node.ChildNodes)
                {
                    if (ouNode.Name == "name")
                    {
                        curOu.Name = ouNode.InnerText;
                    }
                    else if (ouNode.Name == "numComputer")
                    {
                        // Convert.ToInt32 throws FormatException on empty or non-numeric text.
                        // Nothing here catches it, so a bad count ends the whole parse.
                        curOu.NumComputers = Convert.ToInt32(ouNode.InnerText);
                    }
                    else if (ouNode.Name == "numGroup")
                    {
                        curOu.NumGroups = Convert.ToInt32(ouNode.InnerText);
                    }
                    else if (ouNode.Name == "numUser")
                    {
                        curOu.NumUsers = Convert.ToInt32(ouNode.InnerText);
                    }
                    else if (ouNode.Name == "numContact")
                    {
                        curOu.NumContacts = Convert.ToInt32(ouNode.InnerText);
                    }
                    else if (ouNode.Name == "grouppolicies")
                    {
                        // Only grouppolicy children become policies. Their fields, including
                        // creation time and the enabled state, stay as text.
                        foreach (XmlNode gpNode in ouNode.ChildNodes)
                        {
                            if (gpNode.Name == "grouppolicy")
                            {
                                GroupPolicy curGroupPolicy = new GroupPolicy();

                                foreach (XmlNode gpChildNode in gpNode.ChildNodes)
                                {
                                    if (gpChildNode.Name == "displayname")
                                    {
                                        curGroupPolicy.DisplayName = gpChildNode.InnerText;
                                    }
                                    else if (gpChildNode.Name == "adspath")
                                    {
                                        curGroupPolicy.Adspath = gpChildNode.InnerText;
                                    }
                                    else if (gpChildNode.Name == "whencreated")
                                    {
                                        // whencreated is kept as text, so the document culture has
                                        // no effect on it.
                                        curGroupPolicy.WhenCreated = gpChildNode.InnerText;
                                    }
                                    else if (gpChildNode.Name == "gpcfilesyspath")
                                    {
                                        curGroupPolicy.GpcFilesysPath = gpChildNode.InnerText;
                                    }
                                    else if (gpChildNode.Name == "enabled")
                                    {
                                        curGroupPolicy.Enabled = gpChildNode.InnerText;
                                    }
                                }

                                //Add the group policy
                                curOu.GroupPolicies.Add(curGroupPolicy);
                            }
                        }
                    }
                }

                // save the ou record
                d.Ous.Add(curOu);
            }
        }

        public static void ProcessServiceAccounts(XmlNode domainNode, Domain d)
        {
            // Service accounts reuse the User type. Only name, display name and the access value
            // are set.
            d.ServiceAccounts = new List<User>();

            // loop through this nodes children
            foreach (XmlNode node in domainNode.ChildNodes)
            {
                if (node.Name == "row")
                {
                    User curUser = new User();

                    foreach (XmlNode accountNode in node.ChildNodes)
                    {
                        if (accountNode.Name == "name")
                        {
                            curUser.UserName = accountNode.InnerText;
                        }
                        else if (accountNode.Name == "displayname")
                        {
                            curUser.DisplayName = accountNode.InnerText;
                        }
                        else if (accountNode.Name == "access")
                        {
                            // The access element is stored in Enabled, so reports read it as the
                            // account's enabled state.
                            curUser.Enabled = accountNode.InnerText;
                        }
                    }

                    d.ServiceAccounts.Add(curUser);
                }
            }
        }

        /// <summary>
        /// Maps each FSMO role element to a display name and a best-practice category. Schema and
        /// naming roles are forest-wide; infrastructure, RID and PDC roles are domain-specific.
        /// </summary>
        public static void ProcessFsmoRoles(XmlNode domainNode, Domain d)
        {
            // The list is replaced, so only the last fsmo_roles element of a domain is kept.
            d.FsmoRoles = new List<FsmoRole>();

            foreach (XmlNode node in domainNode.ChildNodes)
            {
                // A new role object is made for each child before its name is checked.
                FsmoRole curRole = new FsmoRole();

                if (node.Name == "SchemaRole")
                {
                    curRole.Role = "Schema Master";
                    // The element text is the name of the domain controller holding the role.
                    curRole.DomainController = node.InnerText;
                    curRole.BestPractice = FsmoBestPractice.ForestWide;
                }
                else if (node.Name == "NamingRole")
                {
                    curRole.Role = "Domain Naming Master";
                    curRole.DomainController = node.InnerText;
                    curRole.BestPractice = FsmoBestPractice.ForestWide;
                }
                else if (node.Name == "InfrastructureRole")
                {
                    curRole.Role = "Infrastructure Master";
                    curRole.DomainController = node.InnerText;
                    curRole.BestPractice = FsmoBestPractice.DomainSpecific;
                }
                else if (node.Name == "RidRole")
                {
                    curRole.Role = "Relative ID (RID) Master";
                    curRole.DomainController = node.InnerText;
                    curRole.BestPractice = FsmoBestPractice.DomainSpecific;
                }
                else if (node.Name == "PdcRole")
                {
                    curRole.Role = "PDC Emulator";
                    curRole.DomainController = node.InnerText;
                    curRole.BestPractice = FsmoBestPractice.DomainSpecific;
                }

                // Roles keep document order, not any fixed order of the five roles.
                d.FsmoRoles.Add(curRole);
            }
        }

        public static void ProcessGroups(XmlNode domainNode, Domain d)
        {
            // Replaces the domain's group list. Each group element gives a name, an OU, a type and
            // a member list.
            d.Groups = new List<Group>();

            // loop throug this node's children
            foreach (XmlNode node in domainNode.ChildNodes)
            {
                if (node.Name == "group")
                {
                    // create a new group record
                    Group curGroup = new Group();

                    foreach (XmlNode groupNode in node.ChildNodes)
                    {
                        if (groupNode.Name == "Group_Name")
                        {
                            curGroup.Name = groupNode.InnerText;
                        }
                        else if (groupNode.Name == "OU")
                        {
                            curGroup.Ou = groupNode.InnerText;
                        }
                        else if (groupNode.Name == "Type")
                        {
                            curGroup.Type = groupNode.InnerText;
                        }
                        else if (groupNode.Name == "Members")
                        {
                            // A new member list is made for each Members element, so a repeated
                            // Members element replaces the earlier one.
                            curGroup.Members = new List<User>();
                            // create a new user record
                            string list = groupNode.InnerText;
                            // For example, "a,,b" splits into "a", "" and "b". The empty entry is
                            // skipped, giving two members. Spaces are not trimmed, so "a, b"
                            // yields " b".
                            string[] temp = list.Split(new char[] { ',' });
                            foreach (string displayName in temp)
                            {
                                // A trailing comma or empty text would otherwise add members with
                                // empty names.
                                if (string.IsNullOrEmpty(displayName))
                                {
                                    continue;
                                }
                                // Members carry display names only. They are new User objects, not
                                // links to the domain's own users.
                                User newUser = new User();
                                newUser.DisplayName = displayName;

                                //Add the user to the member list assocated with this group.
                                curGroup.Members.Add(newUser);
                            }
                        }
                    }
                    d.Groups.Add(curGroup);
                }
            }
        }

        public static void ProcessUsers(XmlNode domainNode, Domain d, NetworkAssessment assessment)
        {
            // Replaces the domain's user list. Each user element becomes one User whose fields are
            // all text.
            d.Users = new List<User>();

            foreach (XmlNode node in domainNode.ChildNodes)
            {
                if (node.Name == "user")
                {
                    User curUser = new User();
                    // Defaults cover older data: PwdLastSet is empty and PwdExpires is "TRUE" when
                    // their elements are absent.
                    curUser.PwdLastSet = "";
                    curUser.PwdExpires = "TRUE";
                    //loop through this node's children
                    foreach (XmlNode userNode in node.ChildNodes)
                    {
                        if (userNode.Name == "User_Name")
                        {
                            curUser.UserName = userNode.InnerText;
                        }
                        else if (userNode.Name == "Display_Name")
                        {
                            curUser.DisplayName = userNode.InnerText;
                        }
                        else if (userNode.Name == "Enabled")
                        {
                            curUser.Enabled = userNode.InnerText;
                        }
                        else if (userNode.Name == "LastLogon")
                        {
                            // The LastLogon element fills the LastLogin property and is kept as
                            // raw text.
                            curUser.LastLogin = userNode.InnerText;
                        }
                        else if (userNode.Name == "PwdLastSet")
                        {
                            curUser.PwdLastSet = userNode.InnerText;
                            // Any user carrying the element, even with empty text, tells reports
                            // that password age data exists for this assessment.
                            assessment.HavePwdLastSet = true;
                        }
                        else if (userNode.Name == "PwdExpires")
                        {
                            curUser.PwdExpires = userNode.InnerText;
                        }
                    }

                    // Users are added in document order, including ones with no recognised
                    // children.
                    d.Users.Add(curUser);
                }
            }
        }

        /// <summary>
        /// Builds one Computer from a computer or windowsComputer element. It is used by
        /// ProcessComputers and ProcessNetwork, and sets the assessment's security centre flag when
        /// such data appears.
        /// </summary>
        public static Computer ParseComputerNode(XmlNode computerNode, NetworkAssessment assessment)
        {
            //Parse the xml into a computer
            Computer curComputer = new Computer();

            // create the record
            curComputer.Shares = new List<Share>();
            // Shares, disks and applications lists are always created. Other lists are created
            // only when their element appears.
            curComputer.Disks = new List<Disk>();
            curComputer.Applications = new List<Application>();

            // These are not set via xml job file yet
            curComputer.WmiWorked = false;
            // These flags start false and these texts start empty, so data written without the
            // newer elements still yields defined values.
            curComputer.WmiRegistryWorks = false;
            curComputer.RemoteRegistryWorked = false;
            curComputer.Location = "";
            curComputer.Description = "";

            //get each of this nodes children
            foreach (XmlNode computerChildNode in computerNode.ChildNodes)
            {
                if (computerChildNode.Name == "processorName")
                {
                    // The processor name is trimmed, since the source text can carry padding.
                    curComputer.ProcessorName = computerChildNode.InnerText.Trim();
                }
                else if (computerChildNode.Name == "description")
                {
                    // only in newer data
                    curComputer.Description = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "location")
                {
                    // only in newer data
                    curComputer.Location = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "wmiWorks")
                {
                    // only in newer data
                    if (computerChildNode.InnerText.Trim().ToLower() == "true")// only in newer data
                        curComputer.WmiWorked = true;
                }
                else if (computerChildNode.Name == "wmiRegistryWorks")
                {
                    // Only "true", after trimming and in any case, sets the flag. Any other text
                    // leaves it false.
                    if (computerChildNode.InnerText.Trim().ToLower() == "true")// only in newer data
                        curComputer.WmiRegistryWorks = true;
                }
                else if (computerChildNode.Name == "remoteRegistryWorks")
                {
                    // Same rule as the other two access flags: a missing element or any other text
                    // leaves remote registry marked as not worked.
                    if (computerChildNode.InnerText.Trim().ToLower() == "true")// only in newer data
                        curComputer.RemoteRegistryWorked = true;
                }
                else if (computerChildNode.Name == "Computer_Name")
                {
                    curComputer.Name = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "IP_Addresses")
                {
                    // IP addresses are kept as one text value, not split into a list.
                    curComputer.IpAddresses = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "DNS_Entries")
                {
                    curComputer.DnsEntries = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "Operating_Systems")
                {
                    curComputer.OperatingSystems = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "CPU")
                {
                    curComputer.Cpu = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "RAM")
                {
                    curComputer.Ram = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "System_Eventlog")
                {
                    curComputer.SystemEventLog = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "Application_Eventlog")
                {
                    curComputer.ApplicationEventLog = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "Scheduled_Tasks")
                {
                    curComputer.ScheduledTasks = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "Disk_Capacity")
                {
                    // Disk capacity is kept as text alongside the per-disk list read below.
                    curComputer.DiskCapacity = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "LastLogon")
                {
                    curComputer.LastLogin = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "disks")
                {
                    // Each child of disks becomes one Disk with drive, total and available space
                    // as text, named as gigabytes in the XML.
                    foreach (XmlNode diskNode in computerChildNode.ChildNodes)
                    {
                        Disk curDisk = new Disk();
                        foreach (XmlNode node in diskNode.ChildNodes)
                        {
                            if (node.Name == "drive")
                            {
                                curDisk.Drive = node.InnerText;
                            }
                            else if (node.Name == "totalGB")
                            {
                                curDisk.Total = node.InnerText;
                            }
                            else if (node.Name == "availGB")
                            {
                                curDisk.Avail = node.InnerText;
                            }
                        }
                        curComputer.Disks.Add(curDisk);
                    }
                }
                else if (computerChildNode.Name == "apps")
                {
                    // Each child of apps becomes one Application with name and version, even if
                    // neither is present.
                    foreach (XmlNode appNode in computerChildNode.ChildNodes)
                    {
                        Application curApp = new Application();
                        foreach (XmlNode node in appNode.ChildNodes)
                        {
                            if (node.Name == "name")
                            {
                                curApp.Name = node.InnerText;
                            }
                            else if (node.Name == "version")
                            {
                                curApp.Version = node.InnerText;
                            }
                        }
                        curComputer.Applications.Add(curApp);
                    }
                }
                else if (computerChildNode.Name == "shares")
                {
                    // Each child of shares becomes one Share with type, name and path.
                    foreach (XmlNode shareNode in computerChildNode.ChildNodes)
                    {
                        Share curShare = new Share();
                        foreach (XmlNode node in shareNode.ChildNodes)
                        {
                            if (node.Name == "type")
                            {
                                curShare.Type = node.InnerText;
                            }
                            else if (node.Name == "name")
                            {
                                curShare.Name = node.InnerText;
                            }
                            else if (node.Name == "path")
                            {
                                curShare.Path = node.InnerText;
                            }
                        }
                        curComputer.Shares.Add(curShare);
                    }
                }
                else if (computerChildNode.Name == "ServiceTag")
                {
                    curComputer.ServiceTag = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "CpuCount")
                {
                    curComputer.CpuCount = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "CpuCoreCount")
                {
                    curComputer.CpuCoreCount = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "WindowsKey")
                {
                    curComputer.WindowsKey = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "OsVersionFromRegistry")
                {
                    curComputer.OsVersionFromRegistry = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "MakeModel")
                {
                    curComputer.MakeModel = computerChildNode.InnerText;
                }
                else if (computerChildNode.Name == "MemoryBanks")
                {
                    // MemoryBanks, Cpus, SystemSlots and Nics are created only when their element
                    // appears. A computer without the element keeps whatever the Computer type
                    // provides.
                    curComputer.MemoryBanks = new List<MemoryBank>();
                    foreach (XmlNode memoryBanksNode in computerChildNode.ChildNodes)
                    {
                        MemoryBank curMemoryBank = new MemoryBank();
                        foreach (XmlNode node in memoryBanksNode.ChildNodes)
                        {
                            if (node.Name == "name")
                            {
                                curMemoryBank.Name = node.InnerText;
                            }
                            else if (node.Name == "form")
                            {
                                curMemoryBank.Form = node.InnerText;
                            }
                            else if (node.Name == "detail")
                            {
                                curMemoryBank.Detail = node.InnerText;
                            }
                            else if (node.Name == "size")
                            {
                                curMemoryBank.Size = node.InnerText;
                            }
                            else if (node.Name == "speed")
                            {
                                curMemoryBank.Speed = node.InnerText;
                            }
                            else if (node.Name == "available")
                            {
                                curMemoryBank.Available = node.InnerText;
                            }
                            
                        }

                        curComputer.MemoryBanks.Add(curMemoryBank);
                    }
                }
                else if (computerChildNode.Name == "CPUs")
                {
                    // Each CPU child gives tag, name and core count as text, separate from the
                    // CpuCount and CpuCoreCount totals.
                    curComputer.Cpus = new List<Cpu>();
                    foreach (XmlNode cpuNode in computerChildNode.ChildNodes)
                    {
                        Cpu curCpu = new Cpu();
                        foreach (XmlNode node in cpuNode.ChildNodes)
                        {
                            if (node.Name == "tag")
                            {
                                curCpu.Tag = node.InnerText;
                            }
                            else if (node.Name == "name")
                            {
                                curCpu.Name = node.InnerText;
                            }
                            else if (node.Name == "cores")
                            {
                                curCpu.Cores = node.InnerText;
                            }
                        }

                        curComputer.Cpus.Add(curCpu);
                    }
                }
                else if (computerChildNode.Name == "SystemSlots")
                {
                    curComputer.SystemSlots = new List<SystemSlot>();
                    foreach (XmlNode sysSlotNode in computerChildNode.ChildNodes)
                    {
                        SystemSlot curSystemSlot = new SystemSlot();
                        foreach (XmlNode node in sysSlotNode.ChildNodes)
                        {
                            if (node.Name == "name")
                            {
                                curSystemSlot.Name = node.InnerText;
                            }
                            else if (node.Name == "slot")
                            {
                                curSystemSlot.Slot = node.InnerText;
                            }
                            else if (node.Name == "status")
                            {
                                curSystemSlot.Status = node.InnerText;
                            }
                            else if (node.Name == "usage")
                            {
                                curSystemSlot.Usage = node.InnerText;
                            }
                        }

                        curComputer.SystemSlots.Add(curSystemSlot);
                    }
                }
                else if (computerChildNode.Name == "NICs")
                {
                    // Each NIC child gives caption, addresses, MAC and service name. Its addresses
                    // text is kept whole, like the computer's own IP list.
                    curComputer.Nics = new List<Nic>();
                    foreach (XmlNode nicNode in computerChildNode.ChildNodes)
                    {
                        Nic curNic = new Nic();
                        foreach (XmlNode node in nicNode.ChildNodes)
                        {
                            if (node.Name == "Caption")
                            {
                                curNic.Caption = node.InnerText;
                            }
                            else if (node.Name == "IpAddresses")
                            {
                                curNic.IpAddresses = node.InnerText;
                            }
                            else if (node.Name == "MacAddress")
                            {
                                curNic.MacAddress = node.InnerText;
                            }
                            else if (node.Name == "ServiceName")
                            {
                                curNic.ServiceName = node.InnerText;
                            }
                        }

                        curComputer.Nics.Add(curNic);
                    }
                }
                else if (computerChildNode.Name == "OperatingSystem")
                {
                    // A single OperatingSystem object is built from the fields under this element
                    // and attached as the computer's Os.
                    OperatingSystem curOs = new OperatingSystem();
                    foreach (XmlNode osNode in computerChildNode.ChildNodes)
                    {
                        foreach (XmlNode node in computerChildNode.ChildNodes)
                        {
                            if (node.Name == "Caption")
                            {
                                curOs.Caption = node.InnerText;
                            }
                            else if (node.Name == "DEP")
                            {
                                curOs.Dep = node.InnerText;
                            }
                            else if (node.Name == "Manufacturer")
                            {
                                curOs.Manufacturer = node.InnerText;
                            }
                            else if (node.Name == "OsVersion")
                            {
                                curOs.OsVersion = node.InnerText;
                            }
                            else if (node.Name == "SystemDir")
                            {
                                curOs.SystemDir = node.InnerText;
                            }
                            else if (node.Name == "WindowsDir")
                            {
                                curOs.WindowsDir = node.InnerText;
                            }
                            else if (node.Name == "VirtualMemory")
                            {
                                curOs.VirtualMemory = node.InnerText;
                            }
                            else if (node.Name == "OSArchitecture")
                            {
                                curOs.OsArchitecture = node.InnerText;
                            }
                            else if (node.Name == "PAEEnabled")
                            {
                                curOs.PaeEnabled = node.InnerText;
                            }
                        }
                    }
                    curComputer.Os = curOs;
                }
                else if (computerChildNode.Name == "antiVirusProducts")
                {
                    // Any antivirus, antispyware, firewall or windowsFirewall element marks the
                    // whole assessment as having security centre data, even when the element has
                    // no children.
                    assessment.HaveSecurityCenterInfo = true;
                    foreach (XmlNode apNode in computerChildNode.ChildNodes)
                    {
                        // Each child yields one product record with name, type, executable path,
                        // enabled state and up-to-date state as text.
                        SecurityCenter curSecurityCenter = new SecurityCenter();
                        assessment.HaveSecurityCenterInfo = true;
                        foreach (XmlNode node in apNode.ChildNodes)
                        {
                            if (node.Name == "name")
                            {
                                curSecurityCenter.Name = node.InnerText;
                            }
                            else if (node.Name == "type")
                            {
                                curSecurityCenter.Type = node.InnerText;
                            }
                            else if (node.Name == "exePath")
                            {
                                curSecurityCenter.ExePath = node.InnerText;
                            }
                            else if (node.Name == "enabled")
                            {
                                curSecurityCenter.IsEnabled = node.InnerText;
                            }
                            else if (node.Name == "upToDate")
                            {
                                curSecurityCenter.UpToDate = node.InnerText;
                            }
                        }

                        // AntiVirusProducts is not created in this method, so the Computer type
                        // must supply the list before Add is called.
                        curComputer.AntiVirusProducts.Add(curSecurityCenter);
                    }
                }
                else if (computerChildNode.Name == "antiSpywareProducts")
                {
                    assessment.HaveSecurityCenterInfo = true;
                    foreach (XmlNode aspNode in computerChildNode.ChildNodes)
                    {
                        SecurityCenter curSecurityCenter = new SecurityCenter();
                        foreach (XmlNode node in aspNode.ChildNodes)
                        {
                            if (node.Name == "name")
                            {
                                curSecurityCenter.Name = node.InnerText;
                            }
                            else if (node.Name == "type")
                            {
                                curSecurityCenter.Type = node.InnerText;
                            }
                            else if (node.Name == "exePath")
                            {
                                curSecurityCenter.ExePath = node.InnerText;
                            }
                            else if (node.Name == "enabled")
                            {
                                curSecurityCenter.IsEnabled = node.InnerText;
                            }
                            else if (node.Name == "upToDate")
                            {
                                curSecurityCenter.UpToDate = node.InnerText;
                            }
                        }

                        // AntiSpywareProducts also comes from the Computer type. Records are added
                        // in document order.
                        curComputer.AntiSpywareProducts.Add(curSecurityCenter);
                    }
                }
                else if (computerChildNode.Name == "firewallProducts")
                {
                    assessment.HaveSecurityCenterInfo = true;
                    foreach (XmlNode fwNode in computerChildNode.ChildNodes)
                    {
                        SecurityCenter curSecurityCenter = new SecurityCenter();
                        foreach (XmlNode node in fwNode.ChildNodes)
                        {
                            if (node.Name == "name")
                            {
                                curSecurityCenter.Name = node.InnerText;
                            }
                            else if (node.Name == "type")
                            {
                                curSecurityCenter.Type = node.InnerText;
                            }
                            else if (node.Name == "exePath")
                            {
                                curSecurityCenter.ExePath = node.InnerText;
                            }
                            else if (node.Name == "enabled")
                            {
                                curSecurityCenter.IsEnabled = node.InnerText;
                            }
                            else if (node.Name == "upToDate")
                            {
                                curSecurityCenter.UpToDate = node.InnerText;
                            }
                        }

                        // FirewallProducts likewise must already exist on the Computer.
                        curComputer.FirewallProducts.Add(curSecurityCenter);
                    }
                }
                else if (computerChildNode.Name == "printers")
                {
                    // The printer list is created when the first printer is parsed. A printers
                    // element without printer children leaves the computer's list unchanged.
                    foreach (XmlNode prntsNode in computerChildNode.ChildNodes)
                    {
                        if (prntsNode.Name == "printer")
                        {
                            // parse the printer node
                            Printer curPrinter = ParsePrinterNode(prntsNode);

                            // if we got it back, save it
                            if (curPrinter != null)
                            {
                                // be sure we have somewhere we can store this guy
                                if (curComputer.Printers == null) curComputer.Printers = new List<Printer>();

                                // save one on the list
                                curComputer.Printers.Add(curPrinter);
                            }
                        }
                    }
                }
                else if (computerChildNode.Name == "windowsFirewall")
                {
                    // The windowsFirewall object is not created here, so Computer must provide it.
                    // Its fields keep their text values, such as "true" or "false".
                    assessment.HaveSecurityCenterInfo = true;
                    foreach (XmlNode wflNode in computerChildNode.ChildNodes)
                    {
                        if (wflNode.Name == "installed")
                        {
                            curComputer.windowsFirewall.Installed = wflNode.InnerText;
                        }
                        else if (wflNode.Name == "domainSettingOn")
                        {
                            curComputer.windowsFirewall.DomainSettingOn = wflNode.InnerText;
                        }
                        else if (wflNode.Name == "privateSettingOn")
                        {
                            curComputer.windowsFirewall.PrivateSettingOn = wflNode.InnerText;
                        }
                        else if (wflNode.Name == "publicSettingOn")
                        {
                            curComputer.windowsFirewall.PublicSettingOn = wflNode.InnerText;
                        }
                    }
                }
            }

            // All parsing lives in this method, so ProcessComputers and ProcessNetwork get
            // identical Computer shapes.
            return curComputer;
        }

        public static void ProcessComputers(XmlNode domainNode, Domain d, NetworkAssessment assessment)
        {
            // Replaces the domain's computer list. Only children named computer are parsed.
            d.Computers = new List<Computer>();
            
            foreach (XmlNode node in domainNode.ChildNodes)
            {
                if (node.Name == "computer")
                {
                    // parse the computer node
                    Computer curComputer = ParseComputerNode(node, assessment);

                    // if we got it back, save it
                    if (curComputer != null) d.Computers.Add(curComputer);
                }
            }  
        }

        /// <summary>
        /// parse a printer node looking printer data
        /// </summary>
        /// <param name="printerNode"></param>
        public static Printer ParsePrinterNode(XmlNode printerNode)
        {
            // create a printer record
            Printer curPrinter = new Printer();

            // for each child node
            foreach (XmlNode pcNode in printerNode.ChildNodes)
            {
                // Reads name, server, location, comment and IP as text. Children with other names
                // are ignored.
                if (pcNode.Name == "name")
                {
                    curPrinter.Name = pcNode.InnerText;
                }
                else if (pcNode.Name == "server")
                {
                    curPrinter.Server = pcNode.InnerText;
                }
                else if (pcNode.Name == "location")
                {
                    curPrinter.Location = pcNode.InnerText;
                }
                else if (pcNode.Name == "comment")
                {
                    curPrinter.Comment = pcNode.InnerText;
                }
                else if (pcNode.Name == "ip")
                {
                    // The printer's IP is kept as a single string.
                    curPrinter.Ip = pcNode.InnerText;
                }
                else if (pcNode.Name == "alertList")
                {
                    // clear any old data
                    curPrinter.AlertList = new List<string>();

                    // parse through the alert list node
                    foreach (XmlNode alertNode in pcNode.ChildNodes)
                    {
                        // Only alert children are collected. A repeated alertList element replaces
                        // the earlier list because a new one is created first.
                        if (alertNode.Name == "alert")
                        {
                            //save off this alert
                            curPrinter.AlertList.Add(alertNode.InnerText);
                        }
                    }
                }
            }

            // we're all done send the record back too the caller.
            return curPrinter;
        }

        /// <summary>
        /// Merges ARP rows into the existing assessment.ArpTable, keyed by IP, without creating the
        /// table.
        /// </summary>
        public static void ProcessArpTable(XmlNode arpTableNode, NetworkAssessment assessment)
        {
            try
            {
                // Enumerating the node walks its children, the same as ChildNodes.
                foreach (XmlNode node in arpTableNode)
                {
                    // process a single record
                    if (node.Name == "row")
                    {
                        // Both values start empty, so a row missing either element fails the check
                        // below and is skipped.
                        string ip="", mac="";

                        // loop through children for this record
                        foreach (XmlNode child_node in node.ChildNodes)
                        {
                            // If a row repeats ip or mac, the last value read within that row is
                            // used.
                            if (child_node.Name == "ip") ip = child_node.InnerText;
                            else if (child_node.Name == "mac") mac = child_node.InnerText;
                        }

                        // we only want valid ip & mac, not empty ones
                        if (ip != "" && mac != "")
                        {
                            // see if we already have an entry for this computer
                            if (!assessment.ArpTable.ContainsKey(ip))
                            {
                                // add a record
                                assessment.ArpTable.Add(ip, mac);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
