/*
 * Finds SQL Server instances visible on the network through SMO, connects to each with Windows
 * authentication to count its databases and enabled jobs, then saves the result both as a database
 * row and as an XML .dat file. GetData runs the scan on a background thread and polls a shared
 * ManualResetEvent every 250 ms. It stops when the worker signals, when collection is cancelled,
 * or when the configured timeout in minutes passes. The worker hands the event to
 * NetworkDetective.SafeSet at its end, even after an error. GetData then closes the event and
 * aborts the thread if it is still running.
 */
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Xml;

namespace NetworkDetective2Dll
{
    public class SqlServers
    {
        /// <summary>
        /// Set to 1 when GetData starts; nothing in this class changes it again.
        /// </summary>
        public static int sqlProgress;

        /// <summary>
        /// Created fresh by each GetData call and signalled by the worker; it is static so the
        /// thread method reaches the same instance.
        /// </summary>
        static ManualResetEvent _localDoneEvent = null;

        public SqlServers()
        {
        }
        /// <summary>
        /// Blocks the caller until the worker finishes, collection is cancelled, or
        /// NetworkDetective.sqlTimeout minutes elapse; errors are logged rather than thrown.
        /// </summary>
        public void GetData()
        {
            SqlServers.sqlProgress = 1;
            NetworkDetective.WriteToMainLog("Getting SQL servers...", 0, true, true);
            try
            { 
                _localDoneEvent = new ManualResetEvent(false);
                Thread thread = new Thread(GetSqlServerThread);
                // A background thread cannot keep the process alive if it is still running at
                // exit.
                thread.IsBackground = true;
                thread.Start();

                bool stop = false;
                DateTime startTime = System.DateTime.Now;
                while (stop == false && NetworkDetective.cancelCollection == false)
                {
                    // Waits at most 250 ms per pass, so cancellation and timeout are checked about
                    // four times a second; it returns true once the worker signals.
                    stop = _localDoneEvent.WaitOne(250, false);
                    TimeSpan ts = DateTime.Now.Subtract(startTime);
                    // Compares total elapsed minutes: with sqlTimeout 5, the loop ends on the
                    // first check after five minutes, up to 250 ms late.
                    if (ts.TotalMinutes > NetworkDetective.sqlTimeout)
                    {
                        NetworkDetective.WriteToMainLog("SQL: <timed out>", 0, true, true);
                        break;//while 
                    }

                }
                // Releases the event handle; the worker then gets 250 ms more to exit before it is
                // aborted.
                _localDoneEvent.Close();
                Thread.Sleep(250); // give other thread time to close
                if (thread.IsAlive)
                {
                    try
                    {
                        // Thread.Abort raises ThreadAbortException inside the worker; any
                        // exception from the call itself is swallowed.
                        thread.Abort(); 
                    }
                    catch { }
                }

            }
            catch (Exception err)
            {
                NetworkDetective.WriteToMainLog(err.ToString(), 0, true, true);
            }
            return;
        }


        /// <summary>
        /// Appends database names from sp_databases, and the names of enabled jobs from msdb, to
        /// the given lists using the caller's Windows identity. Any exception, whether at connect
        /// or at query time, sets failed to true. Names already read stay in the lists, so callers
        /// must ignore the lists when failed is true. The lists are not cleared first.
        /// </summary>
        public static void GetDatabasesAndJobs(string server, ref bool failed, ref List<string> databases, ref List<string> jobs)
        {
            failed = false;
            // Connection timeout in seconds, passed through the timeout keyword.
            int connectionTimeout = 30;
            try
            {
                // Disposed when the block ends, also on an exception, which hands the connection back.
                using (SqlConnection con = new
                   SqlConnection("Data Source=" + server +
                   ";Integrated Security=SSPI;Persist Security Info=True;Enlist=False;Pooling=True;Min Pool Size=50;Max Pool Size=500;timeout=" + connectionTimeout))
                {
                con.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "sp_databases";
                SqlDataReader rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    // Column 0 of the sp_databases result is the database name.
                    databases.Add(rdr.GetString(0));
                }
                // The reader must be closed before the next command runs on the same connection,
                // since a connection allows only one open reader unless MARS is enabled.
                rdr.Close();

                // Reads msdb.dbo.sysjobs directly, so this needs read access to msdb; a permission
                // error here marks the whole server as failed even though its databases were
                // listed.
                string enabledJobsQuery = "select name from msdb.dbo.sysjobs where enabled = '1'";
                SqlCommand tempCmd = new SqlCommand(enabledJobsQuery, con);
                rdr = tempCmd.ExecuteReader();
                while (rdr.Read())
                {
                    jobs.Add(rdr.GetString(0));
                }
                rdr.Close();
                }
            }
            catch (Exception)
            {
                failed = true;
            }



        }

        /// <summary>
        /// Worker body run by GetData. EnumAvailableSqlServers(false) lists servers across the
        /// network, not only local ones. Each row is queried, turned into an XML row element and a
        /// field map, and stored. Any exception stops the loop and is logged, and control still
        /// reaches the final signal.
        /// </summary>
        private void GetSqlServerThread()
        {
            try
            {

                System.Data.DataTable dtbl = SmoApplication.EnumAvailableSqlServers(false);
                if (dtbl.Rows.Count > 0)
                {
                    foreach (DataRow drData in dtbl.Rows)
                    {
                        string server = drData["Server"].ToString();
                        string instance = drData["Instance"].ToString();
                        string IsClustered = drData["IsClustered"].ToString();
                        string version = drData["Version"].ToString();
                        // An empty version clears IsClustered, so servers that reported no version
                        // get an empty isclustered element and no isclustered field.
                        if (version == "")
                            IsClustered = "";
                        bool failed = false;

                        List<string> databases = new List<string>();
                        List<string> jobs = new List<string>();
                        // A named instance is reached as server\instance.
                        GetDatabasesAndJobs(instance == "" ? server : server + "\\" + instance, ref failed, ref databases, ref jobs);

                        XmlDocument xmlDoc = new XmlDocument();
                        XmlElement root = xmlDoc.CreateElement("row");
                        XmlElement el = xmlDoc.CreateElement("server");
                        root.AppendChild(el);
                        XmlText xmlText = xmlDoc.CreateTextNode(server);
                        el.AppendChild(xmlText);
                        el = xmlDoc.CreateElement("instance");
                        root.AppendChild(el);
                        xmlText = xmlDoc.CreateTextNode(instance);
                        el.AppendChild(xmlText);
                        el = xmlDoc.CreateElement("version");
                        root.AppendChild(el);
                        xmlText = xmlDoc.CreateTextNode(version);
                        el.AppendChild(xmlText);
                        el = xmlDoc.CreateElement("isclustered");
                        root.AppendChild(el);
                        xmlText = xmlDoc.CreateTextNode(IsClustered);
                        el.AppendChild(xmlText);
                        el = xmlDoc.CreateElement("databaseCount");
                        root.AppendChild(el);
                        // Unknown counts are written as the literal text <unknown>; CreateTextNode
                        // escapes the angle brackets when OuterXml is produced.
                        if (failed)
                            xmlText = xmlDoc.CreateTextNode("<unknown>");
                        else
                            xmlText = xmlDoc.CreateTextNode(databases.Count.ToString());
                        el.AppendChild(xmlText);
                        el = xmlDoc.CreateElement("enabledJobsCount");
                        root.AppendChild(el);
                        if (failed)
                            xmlText = xmlDoc.CreateTextNode("<unknown>");
                        else
                            xmlText = xmlDoc.CreateTextNode(jobs.Count.ToString());
                        el.AppendChild(xmlText);

                        // The database field map differs from the XML: isclustered is left out
                        // when empty, and both counts are left out when the query failed instead
                        // of being written as <unknown>.
                        Dictionary<string, string> fields = new Dictionary<string, string>();
                        fields.Add("server", server);
                        fields.Add("instance", instance);
                        fields.Add("version", version);
                        if (IsClustered != "")
                            fields.Add("isclustered", IsClustered);
                        if (failed == false)
                        {                            
                            fields.Add("databaseCount", databases.Count.ToString());
                            fields.Add("enabledJobsCount", jobs.Count.ToString());
                        }
                        NetworkDetective.ndfSql.FieldsToDatabase("sqlServers", fields);
                        // The path is relative and built from the server name; for example, server
                        // SRV1 gives ndf\sqlserver\SRV1.dat, its instance SQL2 ndf\sqlserver\SRV1-SQL2.dat.
                        NetworkDetective.WriteData(@"ndf\sqlserver\" + server + (instance == "" ? "" : "-" + instance) + ".dat", root.OuterXml);
                    }
                }
            }
            catch (Exception err)
            {
                NetworkDetective.WriteToMainLog(err.ToString(), 0, true, true);
            }
            // Reached after success or after a logged error, so GetData's wait ends as soon as the
            // worker does.
            NetworkDetective.SafeSet(_localDoneEvent);
        }
    }
}
