/*
 * Moves scan data between SQLite files and plain objects. ExtractS3DB pulls .s3db files out of a
 * zip archive. OpenDatabase tries the password connection string, then the one without a password.
 * The DataRow readers turn column values into fixed defaults on error. For writing,
 * ObjectToDatabase flattens an object's string, integer and boolean fields into a column-to-value
 * dictionary, and FieldsToDatabase inserts that dictionary as one row, making up to five attempts.
 * The writers catch all exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Reflection;

namespace NetworkDetectiveHelper
{
    public class SqliteHelper
    {
        public static string dbpwd = "PLACEHOLDER_DB_PASSWORD";
        public static string databaseConnectionString = "Data Source=ndf.s3db;";
        public static String extraDbParamsNoPwd = "FailIfMissing=True; Connection Timeout=120;Version=3;Pooling=True;Max Pool Size=200; Journal Mode=Off; Synchronous=Full;UTF16Encoding=True;";
        /// <summary>
        /// Built once at type initialization, after dbpwd because initializers run in textual
        /// order. Assigning dbpwd later does not change this string.
        /// </summary>
        public static String extraDbParams = extraDbParamsNoPwd + "Password="+dbpwd;

        static object dbLock = new object();

        /// <summary>
        /// Extracts every .s3db entry into outdir, overwriting existing files. s3dbFile is set to
        /// the archive-relative name of the last entry extracted and keeps its prior value if none
        /// qualifies. Returns an empty string when the archive could be read, even if some entries
        /// failed (those are only logged). Returns the exception message when the archive could not
        /// be opened.
        /// </summary>
        public static string ExtractS3DB(string ziparchive, string outdir, ref string s3dbFile)
        {
            try {
            using (Ionic.Zip.ZipFile zip1 = Ionic.Zip.ZipFile.Read(ziparchive)) 
            {
                foreach (Ionic.Zip.ZipEntry e in zip1) 
                {
                    try {
                        if (e.FileName.ToLower().EndsWith(".s3db")) { 
                            // Skips entries whose names resolve outside outdir, such as
                            // '../x.s3db'.
                            if (!IsInsideFolder(outdir, e.FileName)) continue;
                            e.Extract(outdir, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently); 
                            s3dbFile = e.FileName;
                        }
                    } catch (Exception ex) {
                        System.Console.WriteLine(ex);
                    }
                }
            }
            } catch (Exception ex) { return ex.Message; } // not a zip (a Mac scan is text)
            return "";
        }

        private static bool IsInsideFolder(string baseDir, string entryName)
        {
            // Both paths are made absolute. For example, root '/data/out/' with '../x.s3db'
            // resolves to '/data/x.s3db', which fails the prefix test. The comparison ignores
            // case.
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            // The trailing separator stops a sibling folder such as '/data/out2/' from passing as
            // inside '/data/out'.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
            string target = Path.GetFullPath(Path.Combine(root, entryName));
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the first database that both opens and passes TestConnection, where each step
        /// counts as success only when it returns an empty string. A failed attempt is closed
        /// before the next one. Null means both attempts failed or something threw.
        /// </summary>
        public static SQLiteHelper.SQLiteDatabase OpenDatabase(string dbfile)
        {
            try {
                // first try encrypted mode
                String connString = "Data Source=" + dbfile + ";" + extraDbParams;
                var db = new SQLiteHelper.SQLiteDatabase(connString);
                string msg = db.Open();
                if (msg == "")
                {
                    msg = db.TestConnection();
                    if (msg == "") return db;
                }
                db.Close();

                // try non-encrypted move - in case the databse decryption above should throw an exception
                connString = "Data Source=" + dbfile + ";" + extraDbParamsNoPwd;
                var db2 = new SQLiteHelper.SQLiteDatabase(connString);
                msg = db2.Open();
                if (msg == "")
                {
                    msg = db2.TestConnection();
                    if (msg == "") return db2;
                }
                db2.Close();
            } catch (Exception e) {
                System.Console.WriteLine(e);
            }
            return null;
        }


        /// <summary>
        /// The column readers return a default instead of throwing: an empty string here, -1 for
        /// int and double, false for bool and a zero TimeSpan. A missing column or index throws
        /// inside the try and also yields the default.
        /// </summary>
        public static string GetStringFromDataRow(DataRow row, int columnNum)
        {
            string val = "";
            try
            {
                val = Convert.ToString(row[columnNum]);
            }
            catch
            {
            }
            return val;
        }
        public static string GetStringFromDataRow(DataRow row, string columnName)
        {
            string val = "";
            try
            {
                val = Convert.ToString(row[columnName]);
            }
            catch
            {
            }
            return val;
        }
        public static int GetIntFromDataRow(DataRow row, int columnNum)
        {
            int val = -1;
            try
            {
                // A DBNull value converts to an empty string, so int.Parse throws and the result
                // is -1.
                val = int.Parse(Convert.ToString(row[columnNum]));
            }
            catch
            {
            }
            return val;
        }
        public static int GetIntFromDataRow(DataRow row, string columnName)
        {
            int val = -1;
            try
            {
                val = int.Parse(Convert.ToString(row[columnName]));
            }
            catch
            {
            }
            return val;
        }
        public static double GetDoubleFromDataRow(DataRow row, string columnName)
        {
            double val = -1;
            try
            {
                val = double.Parse(Convert.ToString(row[columnName]));
            }
            catch
            {
            }
            return val;
        }

        public static bool GetBoolFromDataRow(DataRow row, int columnNum)
        {
            try
            {
                string val = Convert.ToString(row[columnNum]);
                // Only text equal to 'true', ignoring case, counts as true; this covers a stored
                // boolean's "True", while "1" gives false.
                if (val.ToLower() == "true") return true;
            }
            catch { }
            return false;
        }

        public static bool GetBoolFromDataRow(DataRow row, string columnName)
        {
            try
            {
                string val = Convert.ToString(row[columnName]);
                if (val.ToLower() == "true") return true;
            }
            catch { }
            return false;
        }

        public static TimeSpan GetTimeSpanFromDataRow(DataRow row, int columnNum)
        {
            TimeSpan val = new TimeSpan();
            try
            {
                string str = Convert.ToString(row[columnNum]);
                // Text such as '01:30:00' parses to 1 hour 30 minutes; anything TimeSpan.Parse
                // rejects leaves the zero default.
                val = TimeSpan.Parse(str);
            }
            catch
            {
            }
            return val;
        }

        public static string SQLiteDateTime(DateTime datetime)
        {
            // Format 's' gives the sortable 'yyyy-MM-ddTHH:mm:ss' form with no time-zone suffix,
            // so these values sort correctly as text.
            return datetime.ToString("s");
        }

        public static void ObjectToDatabase(SQLiteHelper.SQLiteDatabase db, string table, object e, string parentIdName, int parentId)
        {
            ObjectToDatabase(db, table, e, parentIdName, parentId, null);
        }

        public static void ObjectToDatabase(SQLiteHelper.SQLiteDatabase db, string table, object e)
        {
            ObjectToDatabase(db, table, e, "", -1, null);
        }

        public static void ObjectToDatabase(SQLiteHelper.SQLiteDatabase db, string table, object e, string parentIdName, int parentId, Dictionary<string,string> extraList)
        {
            try
            {
                Dictionary<string, string> data = ObjectToDictionary(e);
                // An object with no qualifying fields writes nothing, even when a parent id or
                // extra columns are supplied.
                if (data.Count < 1) return; // Table does not exist, tempDb remove later

                // Dictionary.Add throws on a repeated key, for example a parent-id or extra column
                // that matches a field name. The catch below then drops the whole row.
                if (parentIdName != "") data.Add(parentIdName, "" + parentId);

                if (extraList != null)
                {
                    foreach (var kp in extraList) data.Add(kp.Key, kp.Value);
                }
                FieldsToDatabase(db, table, data);
            }
            catch (Exception)
            {
            }
        }

        public static void FieldsToDatabase(SQLiteHelper.SQLiteDatabase db, string table, Dictionary<string, string> data)
        {
            try
            {
                int rowsChanged = -1;
                if (data.Count < 1) return; // Table does not exist, tempDb remove later

                // Counts down from five attempts and stops at the first empty error string. Only
                // the error from the final attempt is printed.
                for (var i = 5; i >= 1; i--)
                {
                    var err = db.InsertRow(table, data, ref rowsChanged);
                    if (err == "")
                    {
                        break;
                    }
                    if (i == 1) System.Console.WriteLine(err);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void StringToDatabase(SQLiteHelper.SQLiteDatabase db, string table, string fieldName, string fieldValue, string parentIdName, int parentId)
        {
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                // A null or empty field name writes nothing.
                if (string.IsNullOrEmpty(fieldName)) return;
                data.Add(fieldName, fieldValue);

                if (parentIdName != "") data.Add(parentIdName, "" + parentId);
                
                FieldsToDatabase(db, table, data);
            }
            catch (Exception)
            {
            }
        }

        public static Dictionary<string,string> ObjectToDictionary(object e)
        {
            return ObjectToDictionary(e, null);
        }

        public static Dictionary<string,string> ObjectToDictionary(object e, List<string> excludeList)
        {
            Dictionary<string,string> dict = new Dictionary<string,string>();
            ObjectToExistingDictionary(e,dict,excludeList);
            return dict;
        }

        /// <summary>
        /// For example, 'IpAddress' becomes 'ipAddress', and a one-character string is simply
        /// lowercased.
        /// </summary>
        public static String LowercaseFirst(string s)
        {
            // Check for empty string.
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            // Return char and concat substring.
            return char.ToLower(s[0]) + s.Substring(1);
        }

        /// <summary>
        /// Collects the public and non-public instance fields of the runtime type, keeping only
        /// those whose type name is String, Int32, Int64 or Boolean; lists and nested objects are
        /// skipped. Values are turned into text by concatenation, so booleans give "True" or
        /// "False", and null values are left out.
        /// </summary>
        public static void ObjectToExistingDictionary(object e, Dictionary<string, string> data, List<string> excludeList)
        {
            try
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo[] fields = e.GetType().GetFields(flags);
                foreach (FieldInfo fi in fields)
                {
                    if (fi.FieldType.Name == "String" || fi.FieldType.Name == "Integer" || fi.FieldType.Name == "Int32" || fi.FieldType.Name == "Int64" || fi.FieldType.Name == "Boolean")
                    {
                        // Keys have underscores removed and then the first letter lowercased, so
                        // '_contents' becomes 'contents'.
                        String fieldName = fi.Name.Replace("_", "");
                        fieldName = LowercaseFirst(fieldName);
                        // Exclusions are checked against the fully lowercased key, so the entries
                        // must be lowercase: 'ipv4router' excludes the field 'ipV4Router'.
                        if (excludeList != null && excludeList.Contains(fieldName.ToLower())) continue;
                        var val = fi.GetValue(e);
                        // A key already present throws, for example when fields 'a_b' and 'ab'
                        // both map to 'ab'. The catch ends the loop and leaves the fields added so
                        // far in the dictionary.
                        if (val != null) data.Add(fieldName, "" + val);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
