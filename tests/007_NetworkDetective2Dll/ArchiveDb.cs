using System.Collections.Generic;
using System.Data;
using System.Linq;
using NetworkDetectiveHelper;
using SQLiteHelper;
using Xunit;

namespace Tests
{
    static class ArchiveDb
    {
        // The rows a query gives from the database inside an .ndf or .cdf archive, opened as the merger
        // opens it (extracted to <archive>.x/).
        public static List<DataRow> Rows(string archive, string sql)
        {
            string s3db = "";
            SqliteHelper.ExtractS3DB(archive, archive + ".x", ref s3db);
            SQLiteDatabase db = SqliteHelper.OpenDatabase(System.IO.Path.Combine(archive + ".x", s3db));
            DataTable dt = new DataTable();
            Assert.Equal("", db.GetDataTable(sql, ref dt));
            db.Close();
            return dt.Rows.Cast<DataRow>().ToList();
        }
    }
}
