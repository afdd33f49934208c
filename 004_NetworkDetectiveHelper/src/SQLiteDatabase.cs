/*
 * Translates a connection string written for System.Data.SQLite into a Microsoft.Data.Sqlite
 * connection, then runs every query and statement on that one connection. Open must succeed before
 * any other call, because NewCommand throws while _conn is null and each public method turns that
 * exception into its returned text. Table and column names go through Quote, and where clauses are
 * pasted in as raw SQL. Values are bound as @p0, @p1, … in the dictionary's enumeration order.
 * Close releases the connection and can be called at any time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SQLiteHelper
{
    /// <summary>
    /// Open-then-use wrapper over one SQLite connection (Microsoft.Data.Sqlite over SQLite3 Multiple
    /// Ciphers, so Password= encrypts the file). Every call returns "" on success, else the error text.
    /// The connection string keeps the System.Data.SQLite keys the callers write: Data Source,
    /// FailIfMissing, Password, Connection Timeout, Journal Mode and Synchronous are honoured;
    /// Version, Pooling, Max Pool Size and UTF16Encoding are dropped.
    /// </summary>
    public class SQLiteDatabase
    {
        /// <summary>
        /// Kept unparsed; Open reads it again on every call.
        /// </summary>
        private string _connectionString;
        /// <summary>
        /// Null before Open, after a failed Open and after Close.
        /// </summary>
        private SqliteConnection _conn;

        public SQLiteDatabase(string connectionString)
        {
            _connectionString = connectionString;
        }

        public string Open()
        {
            try
            {
                // The generic builder accepts any key, so keys unknown to Microsoft.Data.Sqlite do
                // not throw here; only the keys read below are carried over.
                DbConnectionStringBuilder given = new DbConnectionStringBuilder();
                given.ConnectionString = _connectionString;
                SqliteConnectionStringBuilder csb = new SqliteConnectionStringBuilder();
                string dataSource = Get(given, "Data Source");
                // the callers write Windows paths; the native library does not map backslashes
                if (Path.DirectorySeparatorChar == '/') dataSource = dataSource.Replace('\\', '/');
                csb.DataSource = dataSource;
                // Only "true", in any case, refuses to create the file; a missing key or any other
                // value creates it.
                csb.Mode = Get(given, "FailIfMissing").ToLower() == "true" ? SqliteOpenMode.ReadWrite : SqliteOpenMode.ReadWriteCreate;
                string password = Get(given, "Password");
                int timeout;
                // A value that is not a number leaves the provider's default timeout.
                if (int.TryParse(Get(given, "Connection Timeout"), out timeout)) csb.DefaultTimeout = timeout;
                // a closed database must let go of its file: the callers zip, move and delete it next
                csb.Pooling = false;
                string journalMode = Get(given, "Journal Mode");
                string synchronous = Get(given, "Synchronous");

                _conn = new SqliteConnection(csb.ConnectionString);
                _conn.Open();
                int rows = 0;
                string err = "";
                // the key goes in before any statement reads the file (the provider's own Password
                // runs a query first, which an encrypted file refuses)
                if (password != "" && SQLitePCL.raw.sqlite3_key(_conn.Handle, Encoding.UTF8.GetBytes(password)) != 0) err = "The password was not accepted.";
                if (err == "" && journalMode != "") err = ExecuteNonQuery("PRAGMA journal_mode = " + journalMode, ref rows);
                if (err == "" && synchronous != "") err = ExecuteNonQuery("PRAGMA synchronous = " + synchronous, ref rows);
                // A failed step closes the connection, so _conn is null again.
                if (err != "") Close();
                return err;
            }
            catch (Exception ex)
            {
                Close();
                return ex.Message;
            }
        }

        /// <summary>
        /// Lookup is case-insensitive, as DbConnectionStringBuilder keys are; a missing or null
        /// value gives "".
        /// </summary>
        private static string Get(DbConnectionStringBuilder b, string key)
        {
            object val;
            if (b.TryGetValue(key, out val) && val != null) return val.ToString().Trim();
            return "";
        }

        /// <summary>
        /// Dispose errors are swallowed, and repeated calls do nothing more.
        /// </summary>
        public void Close()
        {
            try
            {
                if (_conn != null) _conn.Dispose();
            }
            catch
            {
            }
            _conn = null;
        }

        /// <summary>
        /// Reads the schema: fails when the password does not fit the file (wrong, missing, or given
        /// for a plain file).
        /// </summary>
        public string TestConnection()
        {
            // The count is discarded; only whether the read succeeds matters.
            DataTable dt = new DataTable();
            return GetDataTable("select count(*) from sqlite_master", ref dt);
        }

        /// <summary>
        /// Rows are appended to dt. On error dt keeps any rows read before the failure.
        /// </summary>
        public string GetDataTable(string sql, ref DataTable dt)
        {
            try
            {
                using (SqliteCommand cmd = NewCommand(sql, null))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    // SQLite types each value, not each column: the columns hold objects. As
                    // DataTable.Load, a table filled before keeps its columns and gains new ones.
                    for (int i = 0; i < reader.FieldCount; i++) if (!dt.Columns.Contains(reader.GetName(i))) dt.Columns.Add(reader.GetName(i), typeof(object));
                    while (reader.Read())
                    {
                        DataRow row = dt.NewRow();
                        // Values are stored by column name, so two result columns with the same
                        // name share one DataTable column and the later value wins.
                        for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader.GetValue(i);
                        dt.Rows.Add(row);
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        public string ExecuteNonQuery(string sql, ref int rowsAffected)
        {
            return Execute(sql, null, ref rowsAffected);
        }

        public string InsertRow(string table, Dictionary<string, string> data, ref int rowsChanged)
        {
            List<string> cols = new List<string>();
            List<string> names = new List<string>();
            foreach (string key in data.Keys)
            {
                cols.Add(Quote(key));
                names.Add("@p" + names.Count);
            }
            string sql = "insert into " + Quote(table) + " (" + string.Join(", ", cols.ToArray()) + ") values (" + string.Join(", ", names.ToArray()) + ")";
            return Execute(sql, data, ref rowsChanged);
        }

        /// <summary>
        /// A null or empty where updates every row of the table.
        /// </summary>
        public string UpdateRows(string table, Dictionary<string, string> data, string where, ref int rowsChanged)
        {
            List<string> sets = new List<string>();
            foreach (string key in data.Keys) sets.Add(Quote(key) + " = @p" + sets.Count);
            string sql = "update " + Quote(table) + " set " + string.Join(", ", sets.ToArray()) + Where(where);
            return Execute(sql, data, ref rowsChanged);
        }

        /// <summary>
        /// A null or empty where deletes every row.
        /// </summary>
        public string DeleteRows(string table, string where, ref int rowsChanged)
        {
            return Execute("delete from " + Quote(table) + Where(where), null, ref rowsChanged);
        }

        /// <summary>
        /// id is left unchanged when the query fails.
        /// </summary>
        public string GetLastInsertedRowId(ref int id)
        {
            string value = "";
            string err = Scalar("select last_insert_rowid()", ref value);
            if (err == "") id = int.Parse(value);
            return err;
        }

        /// <summary>
        /// With no matching row or a NULL value, value stays "": ExecuteScalar returns null for no
        /// row, and Convert.ToString gives "" for DBNull.
        /// </summary>
        public string GetStringFromDatabase(string table, string column, string where, ref string value)
        {
            value = "";
            return Scalar("select " + Quote(column) + " from " + Quote(table) + Where(where) + " limit 1", ref value);
        }

        /// <summary>
        /// count is left unchanged when the query fails, for example when the table is missing.
        /// </summary>
        public string GetCountFromTable(string table, string where, ref int count)
        {
            string value = "";
            string err = Scalar("select count(*) from " + Quote(table) + Where(where), ref value);
            if (err == "") count = int.Parse(value);
            return err;
        }

        public List<string> GetColumnNamesForTable(string table)
        {
            List<string> names = new List<string>();
            DataTable dt = new DataTable();
            GetDataTable("PRAGMA table_info(" + Quote(table) + ")", ref dt);
            foreach (DataRow row in dt.Rows) names.Add(Convert.ToString(row["name"]));
            return names;
        }

        /// <summary>
        /// rowsAffected is only set when the statement succeeds.
        /// </summary>
        private string Execute(string sql, Dictionary<string, string> data, ref int rowsAffected)
        {
            try
            {
                using (SqliteCommand cmd = NewCommand(sql, data))
                {
                    rowsAffected = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        /// <summary>
        /// Reads the first column of the first row.
        /// </summary>
        private string Scalar(string sql, ref string value)
        {
            try
            {
                using (SqliteCommand cmd = NewCommand(sql, null))
                {
                    object o = cmd.ExecuteScalar();
                    value = o == null ? "" : Convert.ToString(o);
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        private SqliteCommand NewCommand(string sql, Dictionary<string, string> data)
        {
            // This exception is caught by the callers' try blocks and comes back as the returned
            // text.
            if (_conn == null) throw new InvalidOperationException("The database is not open.");
            SqliteCommand cmd = _conn.CreateCommand();
            cmd.CommandText = sql;
            if (data != null)
            {
                int i = 0;
                // Names @p0.. match the placeholders built by InsertRow and UpdateRows; a null
                // value binds as SQL NULL.
                foreach (string val in data.Values) cmd.Parameters.AddWithValue("@p" + i++, (object)val ?? DBNull.Value);
            }
            return cmd;
        }

        private static string Quote(string name)
        {
            // Doubles inner quotes: my"col becomes "my""col".
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private static string Where(string where)
        {
            // A null or empty clause adds nothing, so the statement covers the whole table.
            return string.IsNullOrEmpty(where) ? "" : " where " + where;
        }
    }
}
