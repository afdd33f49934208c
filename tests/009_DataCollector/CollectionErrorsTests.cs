/*
 * Checks the Finish step's network error flag against what the collector's database holds. The
 * test builds a run file through MainForm as a user would and switches the current directory to a
 * temporary folder. It creates scan1.s3db there with a computers table, then calls the private
 * CheckForCollectionErrors twice through reflection. The first call, with the table empty, must
 * set ndcError, and the second, after one row is inserted, must clear it. The static flags and the
 * current directory are process-wide state, so both are put back in finally.
 */
using System;
using System.IO;
using System.Reflection;
using DataCollector;
using DataCollector.Screens;
using Xunit;

namespace Tests
{
    // The Finish step's error report: MainForm.CheckForCollectionErrors (run before packing) reads the
    // network collector's database, named as the run file names it, and counts its computers.
    [Collection("DataCollector GUI")]
    public class CollectionErrorsTests
    {
        /// <summary>
        /// Looks up a non-public MainForm field, static or instance; the ndc flags are read and set
        /// with a null target, so they must be static fields.
        /// </summary>
        static FieldInfo Field(string name)
        {
            return typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        }

        [Fact]
        public void NetworkErrorOnlyWhenItsDatabaseHoldsNoComputers()
        {
            // A fresh GUID-named folder keeps this run's database and run files apart from any
            // other.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dcerr-" + Guid.NewGuid().ToString("N"))).FullName;
            string cwd = Directory.GetCurrentDirectory(), ndp = Path.Combine(dir, "in.ndp");
            MainForm form = new MainForm();
            // the output name as the window suggests it, with .zip; the collector's database has none
            File.WriteAllLines(ndp, new[] { "-scantype", "ndc", "-ipranges", "10.0.0.1-10.0.0.2", "-outdir", dir, "-outbase", "scan1.zip" });
            form.LoadSettingFromFile(ndp);
            ((ScanTypeScreen)Field("scanTypeScreen").GetValue(form)).ValidateControls();
            // The run file has to be written before the check, which looks up the database by the
            // name the run file gives: scan1, with the .zip dropped.
            form.SaveRuntimeSettingToFile(Path.Combine(dir, "run.ndp"));
            MethodInfo check = typeof(MainForm).GetMethod("CheckForCollectionErrors", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                // The database below uses a relative Data Source, so this puts scan1.s3db in the
                // temporary folder beside the run file.
                Directory.SetCurrentDirectory(dir);
                // Marks the network collector as checked; it is reset in finally so later tests in
                // the collection start from false.
                Field("ndcChecked").SetValue(null, true);
                // written with the collectors' password
                SQLiteHelper.SQLiteDatabase db = new SQLiteHelper.SQLiteDatabase("Data Source=scan1.s3db;Password=" + NetworkDetectiveHelper.SqliteHelper.dbpwd);
                int rows = 0;
                db.Open();
                // First case: the file exists but its computers table is empty, which must count
                // as an error.
                db.ExecuteNonQuery("create table computers (name text)", ref rows);
                db.Close();
                // The method takes no arguments and returns nothing to test, so its result is read
                // from the static ndcError field.
                check.Invoke(form, null);
                Assert.True((bool)Field("ndcError").GetValue(null));

                db.Open();
                // One row is enough, and the second call must clear a flag the first call set.
                db.ExecuteNonQuery("insert into computers values ('pc1')", ref rows);
                db.Close();
                check.Invoke(form, null);
                Assert.False((bool)Field("ndcError").GetValue(null));
            }
            finally
            {
                Field("ndcChecked").SetValue(null, false);
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }
}
