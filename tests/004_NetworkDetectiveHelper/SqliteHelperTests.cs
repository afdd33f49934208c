/*
 * Checks the SQLite helpers against real database files made in a temporary folder that is unique
 * to each test instance. MakeDb builds a one-row computers table with or without a password, and
 * FirstName reads that row back through GetDataTable and GetStringFromDataRow. The tests assert
 * three things: OpenDatabase opens both encrypted and plain files, ObjectToDatabase and
 * StringToDatabase write rows that read back intact, and opening an absent file fails without
 * creating it. xUnit builds a new instance for each test, so each test gets its own folder, and
 * Dispose removes it.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using NetworkDetectiveHelper;
using NetworkDetectiveHelper.Merger.macos;
using SQLiteHelper;
using Xunit;

namespace Tests
{
    public class SqliteHelperTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" form is 32 hex digits with no dashes, so each instance gets a folder of
        /// its own.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "nd004-" + Guid.NewGuid().ToString("N"));

        public SqliteHelperTests() { Directory.CreateDirectory(dir); }
        /// <summary>
        /// Deletes the folder recursively and swallows any failure, such as a file still held open,
        /// so that cleanup cannot fail a test that passed.
        /// </summary>
        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        // A data file as the collectors leave it: a computers table with one row, with or without the password.
        string MakeDb(string name, string password)
        {
            string file = Path.Combine(dir, name);
            // A null password leaves only "Data Source=...;", so the file is written unencrypted,
            // and the header check in the first test depends on that.
            var db = new SQLiteDatabase("Data Source=" + file + ";" + (password == null ? "" : "Password=" + password));
            // The wrapper reports errors as a returned message rather than an exception, and an
            // empty string means success.
            Assert.Equal("", db.Open());
            int rows = 0;
            Assert.Equal("", db.ExecuteNonQuery("create table computers (id integer primary key, name text)", ref rows));
            Assert.Equal("", db.ExecuteNonQuery("insert into computers (name) values ('PC1')", ref rows));
            db.Close();
            return file;
        }

        static string FirstName(SQLiteDatabase db)
        {
            DataTable dt = new DataTable();
            Assert.Equal("", db.GetDataTable("select name from computers", ref dt));
            // Only the first row is read, so this throws if the query returns no rows.
            return SqliteHelper.GetStringFromDataRow(dt.Rows[0], "name");
        }

        [Fact]
        public void OpenDatabaseReadsEncryptedFileAndFallsBackForPlainOne()
        {
            string enc = MakeDb("enc.s3db", SqliteHelper.dbpwd);
            string plain = MakeDb("plain.s3db", null);
            // An unencrypted SQLite file starts with the header text "SQLite format 3". Comparing
            // the first 15 bytes shows that the password file is encrypted and the other one is
            // not.
            Assert.NotEqual("SQLite format 3", Encoding.ASCII.GetString(File.ReadAllBytes(enc), 0, 15));
            Assert.Equal("SQLite format 3", Encoding.ASCII.GetString(File.ReadAllBytes(plain), 0, 15));

            // Opening the encrypted file with the no-password parameters must return an error,
            // which shows that OpenDatabase has to supply the password itself.
            Assert.NotEqual("", new SQLiteDatabase("Data Source=" + enc + ";" + SqliteHelper.extraDbParamsNoPwd).Open());

            // the merger joins its paths with a backslash
            foreach (string file in new[] { dir + "\\enc.s3db", plain })
            {
                // OpenDatabase must return a usable connection for both files, including the path
                // written with a backslash separator.
                SQLiteDatabase db = SqliteHelper.OpenDatabase(file);
                Assert.NotNull(db);
                Assert.Equal("PC1", FirstName(db));
                db.Close();
            }
        }

        [Fact]
        public void ObjectAndFieldsToDatabaseWriteRowsThatReadBack()
        {
            SQLiteDatabase db = SqliteHelper.OpenDatabase(MakeDb("ndf.s3db", SqliteHelper.dbpwd));
            int rows = 0;
            db.ExecuteNonQuery("create table macOsMemoryBanks (id integer primary key, computerId integer, name text, manufacturer text, partNumber text, serialNumber text, size text, speed text, status text, type text)", ref rows);
            // The single quotes in partNumber check that values are written in a way that the
            // quote characters survive the insert and come back unchanged.
            var bank = new MacMemoryBank { name = "BANK 0/DIMM0", size = "8 GB", partNumber = "it's 'quoted'" };
            // Writes one row from the bank's fields, with computerId 7 added as an extra column.
            SqliteHelper.ObjectToDatabase(db, "macOsMemoryBanks", bank, "computerId", 7);
            SqliteHelper.StringToDatabase(db, "macOsMemoryBanks", "name", "BANK 1/DIMM0", "computerId", 7);

            DataTable dt = new DataTable();
            Assert.Equal("", db.GetDataTable("select * from macOsMemoryBanks order by id", ref dt));
            db.Close();
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal(7, SqliteHelper.GetIntFromDataRow(dt.Rows[0], "computerId"));
            Assert.Equal("8 GB", SqliteHelper.GetStringFromDataRow(dt.Rows[0], "size"));
            Assert.Equal("it's 'quoted'", SqliteHelper.GetStringFromDataRow(dt.Rows[0], "partNumber"));
            // status is never set on the bank, and the test expects it to read back as an empty
            // string.
            Assert.Equal("", SqliteHelper.GetStringFromDataRow(dt.Rows[0], "status"));
            Assert.Equal("BANK 1/DIMM0", SqliteHelper.GetStringFromDataRow(dt.Rows[1], "name"));
        }

        [Fact]
        public void FailIfMissingReportsMissingFileAndCreatesNone()
        {
            string missing = Path.Combine(dir, "missing.s3db");
            // With the helper's normal parameters, opening a file that does not exist must return
            // an error instead of creating a new database.
            var db = new SQLiteDatabase("Data Source=" + missing + ";" + SqliteHelper.extraDbParams);
            Assert.NotEqual("", db.Open());
            Assert.Null(SqliteHelper.OpenDatabase(missing));
            // Neither open attempt may leave an empty database file behind.
            Assert.False(File.Exists(missing));
        }
    }
}
