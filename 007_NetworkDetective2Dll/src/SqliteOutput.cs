/*
 * Writes network scan results into a SQLite database file by using reflection to turn objects into
 * column-name-to-string dictionaries and inserting each dictionary as one row. Entry points such
 * as NetDataToDatabase, ComputerToDatabase, DdcpServerToDatabase, ExternalDomainToDatabase and
 * DomainBaseToDatabase each open their own connection from connectionString. They insert a parent
 * row, read its new row id back, and pass that id as a foreign-key column to child rows written
 * over the same connection. Every write path checks NetworkDetective.saveToDb first and returns
 * quietly when it is false. Errors are reported through the log rather than thrown, so OpenLog
 * must run before any database call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Globalization;
using Utility;
using NetworkDetectiveHelper;
using Microsoft.Win32;
using SQLiteHelper;
using System.Threading;
using System.Text.RegularExpressions;

namespace NetworkDetective2Dll
{
  public class SQLiteOutput
  {
    /// <summary>
    /// Set only by OpenLog, and stays null if creating the log fails there; every error path in
    /// this class calls Write on it.
    /// </summary>
    private Log log = null;
    /// <summary>
    /// Every method that does not take a SQLiteDatabase opens a fresh connection from this string
    /// and closes it in its finally block.
    /// </summary>
    public string connectionString = "";

    #region LOG

    /// <summary>
    /// Any failure while creating or opening the log is swallowed, so the caller gets no sign that
    /// logging is unavailable.
    /// </summary>
    public void OpenLog(string dir, string basename, string ext)
    {
      try
      {
        log = new Log(dir, basename, ext);
        log.LogsToKeep = 0;
        log.Open();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Errors are swallowed, including the NullReferenceException raised when OpenLog never created
    /// a log.
    /// </summary>
    public void CloseLog()
    {
      try
      {
        log.Close();
      }
      catch
      {
      }
    }

    #endregion

    #region Database

    /// <summary>
    /// Copies the blank database file to create a new document with a new name.
    /// </summary>
    /// <param name="newDbFileName">The document with the new name.</param>
    /// <param name="overwrite">True to overwrite existing file.</param>
    /// <returns>Empty string if success. Error message if failed.</returns>
    public string CopyBlankDatabase(string newDbFileName, bool overwrite)
    {
      try
      {
        // The extension check ignores case, so "scan.S3DB" is kept as it is while "scan" becomes
        // "scan.s3db".
        if (!newDbFileName.ToLower().EndsWith(".s3db"))
          newDbFileName += ".s3db";

        // Without overwrite, an existing target makes File.Copy throw, and that exception's
        // message is returned to the caller.
        if (overwrite && File.Exists(newDbFileName))
          File.Delete(newDbFileName);
        // The template is looked up by a relative path, so it resolves against the process's
        // current working directory.
        lock (blankLock)
        {
          if (!File.Exists("blank-database.s3db"))
            CreateBlankDatabase("blank-database.s3db");
        }
        File.Copy("blank-database.s3db", newDbFileName);
      }
      catch (System.Exception ex)
      {
        log.Write("CopyBlankDatabase(): " + ex.ToString());
        return ex.Message;
      }
      return "";
    }

    private static readonly object blankLock = new object();

    /// <summary>
    /// Makes the blank database from its schema, blank-database.sql, with the password and
    /// settings of connectionString; throws with the database's error text.
    /// </summary>
    private void CreateBlankDatabase(string blankDbFileName)
    {
      string settings = Regex.Replace(connectionString, "Data Source=[^;]*;?", "", RegexOptions.IgnoreCase);
      settings = Regex.Replace(settings, "FailIfMissing=True", "FailIfMissing=False", RegexOptions.IgnoreCase);
      SQLiteDatabase db = new SQLiteDatabase("Data Source=" + blankDbFileName + ";" + settings);
      string err = db.Open();
      try
      {
        int rows = 0;
        if (err == "")
          err = db.ExecuteNonQuery(File.ReadAllText("blank-database.sql"), ref rows);
      }
      finally
      {
        db.Close();
      }
      if (err != "")
      {
        File.Delete(blankDbFileName);
        throw new Exception("blank-database.sql: " + err);
      }
    }

    #endregion

    #region Generic Object To Database

    /// <summary>
    /// Inserts one computers row and then, only if exactly one row was added and a positive id
    /// comes back, writes every child collection on the same connection with that id in a
    /// computerId column.
    /// </summary>
    public void ComputerToDatabase(ComputerWorker data)
    {
      if (!NetworkDetective.saveToDb)
        return;

      SQLiteDatabase db = new SQLiteDatabase(connectionString);
      string err = db.Open();
      if (err != "")
      {
        log.Write("ComputerToDatabase(1): " + err);
        return;
      }

      try
      {
        // The stored name is the first non-empty value among Name, wmiComputerName and
        // rrComputerName, checked in that order.
        if (string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.wmiComputerName))
          data.Name = data.wmiComputerName;
        if (string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.rrComputerName))
          data.Name = data.rrComputerName;

        int rowsChanged = -1;
        // The entries are lowercase because ObjectToExistingDictionary compares them with the
        // lowercased field name. The logon dates are kept out of the reflected fields and are
        // added back below in SQLite date form.
        List<string> excludeList = new List<string>();
        excludeList.Add("xmlfilename");
        excludeList.Add("lastlogon");
        excludeList.Add("lastlogonfordb");
        excludeList.Add("lastlogontimestamp");
        excludeList.Add("lastlogontimestampfordb");

        Dictionary<string, string> computerDictionary = ObjectToDictionary(data, excludeList);
        // A computer with no storable fields writes nothing at all, not even its child rows.
        if (computerDictionary.Count < 1)
          return;
        // default(DateTime) means the date was never set, so that date is left out rather than
        // stored as year one.
        if (data.lastLogonForDb != new DateTime())
          computerDictionary.Add("lastLogon", SqliteHelper.SQLiteDateTime(data.lastLogonForDb));
        if (data.lastLogonTimestampForDb != new DateTime())
          computerDictionary.Add("lastLogonTimestamp", SqliteHelper.SQLiteDateTime(data.lastLogonTimestampForDb));

        // Operating-system fields are merged into the same row. If a field name is already
        // present, Add throws; ObjectToExistingDictionary catches and logs this, and the remaining
        // OS fields are left out.
        ObjectToExistingDictionary(data.OperatingSystem, computerDictionary, null);
        err = db.InsertRow("computers", computerDictionary, ref rowsChanged);
        if (err != "")
          log.Write("ComputerToDatabase(2): " + err);
        else if (rowsChanged != 1)
          log.Write("ComputerToDatabase(3): Row not added to computers table.");
        else
        {
          int lastId = -1;
          // The id is read straight after the insert, before any child insert can change the last
          // inserted row id.
          err = db.GetLastInsertedRowId(ref lastId);
          if (err != "")
          {
            log.Write("ComputerToDatabase(4): " + err);
            return;
          }
          if (lastId < 1)
          {
            log.Write("ComputerToDatabase(5): Failed to get computer id from database.");
            return;
          }

          foreach (KeyValuePair<string, MyApp> pair in data.Apps)
            ObjectToDatabase(db, "apps", pair.Value, "computerId", lastId);

          foreach (MyCpu cpu in data.Cpus)
            ObjectToDatabase(db, "cpus", cpu, "computerId", lastId);

          foreach (MyDriver driver in data.drivers)
            ObjectToDatabase(db, "drivers", driver, "computerId", lastId);

          foreach (MyDisk disk in data.Disks)
          {
            // Only disks whose driveType is exactly "fixed" are stored; any other value is
            // skipped.
            if (disk.driveType != "fixed")
              continue;
            ObjectToDatabase(db, "disks", disk, "computerId", lastId);
          }

          foreach (MyMemoryBank bank in data.MemoryBanks)
            ObjectToDatabase(db, "memoryBanks", bank, "computerId", lastId);

          foreach (MyNic nic in data.Nics)
            ObjectToDatabase(db, "nics", nic, "computerId", lastId);

          foreach (MySystemSlot slot in data.SystemSlots)
            ObjectToDatabase(db, "systemSlots", slot, "computerId", lastId);

          foreach (MyVideoController vc in data.videoControllers)
            ObjectToDatabase(db, "videoControllers", vc, "computerId", lastId);

          foreach (MyPhysicalDisk pd in data.physicalDisks)
            ObjectToDatabase(db, "physicalDisks", pd, "computerId", lastId);

          foreach (MyService service in data.Services)
            ObjectToDatabase(db, "services", service, "computerId", lastId);

          foreach (MyTcpIpPrinterPort tcp in data.tcpIpPrinterPorts)
            ObjectToDatabase(db, "tcpIpPrinterPorts", tcp, "computerId", lastId);

          if (data.hypervHost != null)
          {
            foreach (HyperVGuest guest in data.hypervHost.guestList)
              ObjectToDatabase(db, "hypervGuests", guest, "computerId", lastId);
          }

          foreach (MyPrinter p in data.Printers)
          {
            // A printer attached to a computer gets -1 for scanRecordId and domainId.
            // NetDataToDatabase does the opposite for a standalone printer and sets computerId to
            // -1.
            Dictionary<string, string> printerExtraList = new Dictionary<string, string>();
            printerExtraList.Add("scanRecordId", "-1");
            printerExtraList.Add("domainId", "-1");
            if (!ObjectToDatabase(db, "printers", p, "computerId", lastId, printerExtraList))
              continue;
            // The printer id is looked up only when there are alerts to link; each alert then
            // becomes its own printerAlerts row tied to that id.
            if (p.alertList.Count > 0)
            {
              int lastPrinterId = -1;
              err = db.GetLastInsertedRowId(ref lastPrinterId);
              if (err == "" && lastPrinterId > 0)
                foreach (string alert in p.alertList)
                  StringToDatabase(db, "printerAlerts", "alert", alert, "printerId", lastPrinterId);
            }
          }

          foreach (MyNetworkShare share in data.Shares)
          {
            // The share id is read only when folder-security or trustee rows need linking, and it
            // is read right after the share insert.
            if (ObjectToDatabase(db, "shares", share, "computerId", lastId) && (share.folderSecurityList.Count > 0 || share.trusteeList.Count > 0))
            {
              int lastShareId = -1;
              err = db.GetLastInsertedRowId(ref lastShareId);
              if (err == "" && lastShareId > 0)
              {
                foreach (MyFolderSecurity fs in share.folderSecurityList)
                  ObjectToDatabase(db, "sharesFolderSecurity", fs, "shareId", lastShareId);
                foreach (MyTrustee trustee in share.trusteeList)
                  ObjectToDatabase(db, "sharesTrustees", trustee, "shareId", lastShareId);
              }
            }
          }

          // Only the dictionary values are stored; the keys are not written.
          foreach (KeyValuePair<string, EventlogLogon> pair in data.eventlogLogons)
            ObjectToDatabase(db, "logonEvents", pair.Value, "computerId", lastId);

          // Each security-center list goes to its own table, and all three use the same computerId
          // link.
          foreach (MySecurityCenter secCen in data.securityCenter.antiVirusList)
          {
            MySecurityCenter sc = secCen;
            ObjectToDatabase(db, "antiVirusProducts", sc, "computerId", lastId);
          }
          foreach (MySecurityCenter secCen in data.securityCenter.antiSpywareList)
          {
            MySecurityCenter sc = secCen;
            ObjectToDatabase(db, "antiSpywareProducts", sc, "computerId", lastId);
          }
          foreach (MySecurityCenter secCen in data.securityCenter.firewallList)
          {
            MySecurityCenter sc = secCen;
            ObjectToDatabase(db, "firewallProducts", sc, "computerId", lastId);
          }

          // The firewall state is built by hand as one row per computer. Each value is
          // concatenated with an empty string, so its ToString form is stored and a null becomes
          // an empty string.
          Dictionary<string, string> fwList = new Dictionary<string, string>();
          fwList.Add("computerId", "" + lastId);
          fwList.Add("installed", "" + data.securityCenter.windowsFirewallInstalled);
          fwList.Add("domainSettingOn", "" + data.securityCenter.windowsFirewallDomainOn);
          fwList.Add("privateSettingOn", "" + data.securityCenter.windowsFirewallPrivateOn);
          fwList.Add("publicSettingOn", "" + data.securityCenter.windowsFirewallPublicOn);
          fwList.Add("gpDetected", "" + data.securityCenter.windowsFirewallGpDetected);
          fwList.Add("gpDomainOn", "" + data.securityCenter.windowsFirewallGpDomainOn);
          fwList.Add("gpStandardOn", "" + data.securityCenter.windowsFirewallGpStandardOn);
          FieldsToDatabase(db, "windowsFirewallSettings", fwList);

          foreach (MyLocalProfile lp in data.localProfiles)
            ObjectToDatabase(db, "localProfiles", lp, "computerId", lastId);

          // Each encrypted folder path becomes its own row under this computer.
          foreach (string folder in data.encryptedFolders)
          {
            Dictionary<string, string> lookup = new Dictionary<string, string>();
            lookup.Add("computerId", "" + lastId);
            lookup.Add("path", folder);
            FieldsToDatabase(db, "encryptedFolders", lookup);
          }

          foreach (MyHipaaMedicalFile file in data.hipaaMedicalFiles)
            ObjectToDatabase(db, "hipaaMedicalFiles", file, "computerId", lastId);

          foreach (MyHipaaMailFile file in data.hipaaMailFiles)
            ObjectToDatabase(db, "hipaaMailFiles", file, "computerId", lastId);

          // Only the values of the URL and local-account dictionaries are stored; their keys are
          // not written.
          foreach (KeyValuePair<string, MyHipaaUrl> pair in data.hipaaUrls)
            ObjectToDatabase(db, "hipaaUrls", pair.Value, "computerId", lastId);

          foreach (MyEncryptedDrive ed in data.encryptedDrives)
            ObjectToDatabase(db, "encryptedDrives", ed, "computerId", lastId);

          foreach (KeyValuePair<string, MyLocalAccount> pair in data.localAccounts)
            ObjectToDatabase(db, "localAccounts", pair.Value, "computerId", lastId);
        }
      }
      catch (Exception ex)
      {
        // Any exception ends the remaining child writes; it is logged and not rethrown.
        log.Write("ComputerToDatabase(6): " + ex.ToString());
      }
      finally
      {
        // Runs on every path, including the early returns inside the try block.
        db.Close();
      }
    }

    /// <summary>
    /// Adds the string, integer and boolean fields of a given object to a dictionary,
    /// each value written as its string form.
    /// </summary>
    /// <param name="e">The object to be deconstructed.</param>
    /// <param name="data">The dictionary.</param>
    public void ObjectToExistingDictionary(Object e, Dictionary<string, string> data, List<string> excludeList)
    {
      if (!NetworkDetective.saveToDb)
        return;

      try
      {
        // Reads both public and non-public instance fields. Properties are not read.
        BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (FieldInfo fi in e.GetType().GetFields(bindFlags))
        {
          // Fields are kept only by their type's short name: String, Int32, Int64, Boolean or
          // Integer. DateTime, nullable, list and nested-object fields are skipped, which is why
          // callers add dates, OS data and children separately.
          if (fi.FieldType.Name != "String"
            && fi.FieldType.Name != "Integer" && fi.FieldType.Name != "Int32" && fi.FieldType.Name != "Int64" && fi.FieldType.Name != "Boolean")
            continue;

          // Underscores are removed first, so "_host_name" becomes "hostname" before
          // MyUtility.LowercaseFirst shapes the column name.
          string fieldName = fi.Name.Replace("_", "");

          fieldName = MyUtility.LowercaseFirst(fieldName);

          // The exclude list is matched against the fully lowercased name, so its entries must be
          // lowercase to match.
          if (excludeList != null && excludeList.Contains(fieldName.ToLower()))
            continue;
          Object value = fi.GetValue(e);
          // Null values send no column at all, rather than an empty string.
          if (value != null)
            data.Add(fieldName, value.ToString());
        }
      }
      catch (System.Exception ex)
      {
        // A duplicate key or a null object ends the loop here. Fields added before the failure
        // stay in the dictionary.
        log.Write("ObjectToDictionary(): " + ex.ToString());
      }
    }

    /// <summary>
    /// Creates a dictionary from the contents of a given object.
    /// </summary>
    /// <param name="e">The object to be deconstructed.</param>
    public Dictionary<string, string> ObjectToDictionary(Object e)
    {
      return ObjectToDictionary(e, null);
    }

    /// <summary>
    /// Returns an empty dictionary when saveToDb is false, because the inner call returns before
    /// reading any field; callers then see Count &lt; 1 and write nothing.
    /// </summary>
    public Dictionary<string, string> ObjectToDictionary(Object e, List<string> excludeList)
    {
      Dictionary<string, string> data = new Dictionary<string, string>();
      ObjectToExistingDictionary(e, data, excludeList);
      return data;
    }

    /// <summary>
    /// Writes one row per pair, with the key in column f1 and the value in f2, plus parentIdName =
    /// parentId when a name is given. For example, the pair ("A", "B") with f1 "role" and f2
    /// "server" becomes role = "A", server = "B", domainId = the given id.
    /// </summary>
    public void DictionaryToDatabase(SQLiteDatabase db, string table, Dictionary<string, string> e, string f1, string f2, string parentIdName, int parentId)
    {
      if (!NetworkDetective.saveToDb)
        return;

      Dictionary<string, string> fieldList = new Dictionary<string, string>();

      foreach (KeyValuePair<string, string> p in e)
      {
        // One dictionary is reused for every row. Clearing it first keeps each row from inheriting
        // the previous row's columns, and this works because FieldsToDatabase finishes its insert
        // before returning.
        fieldList.Clear();

        fieldList.Add(f1, p.Key);
        fieldList.Add(f2, p.Value);
        // An empty parentIdName means the rows get no foreign key, as with collectionDetails.
        if (parentIdName != "")
          fieldList.Add(parentIdName, "" + parentId);

        FieldsToDatabase(db, table, fieldList);
      }
    }

    /// <summary>
    /// Writes one row per integer into column f1, with the same optional parent link as
    /// DictionaryToDatabase.
    /// </summary>
    public void ListToDatabase(SQLiteDatabase db, string table, List<int> e, string f1, string parentIdName, int parentId)
    {
      if (!NetworkDetective.saveToDb)
        return;

      Dictionary<string, string> fieldList = new Dictionary<string, string>();

      foreach (int i in e)
      {
        fieldList.Clear();
        fieldList.Add(f1, "" + i);
        if (parentIdName != "")
          fieldList.Add(parentIdName, "" + parentId);

        FieldsToDatabase(db, table, fieldList);
      }
    }

    /// <summary>
    /// Adds an object to a given database table.
    /// </summary>
    /// <param name="table">The target database table.</param>
    /// <param name="e">The object to be put into the database.</param>
    public void ObjectToDatabase(string table, Object e)
    {
      ObjectToDatabase(table, e, "", -1);
    }

    /// <summary>
    /// Includes a foreign key
    /// </summary>
    public void ObjectToDatabase(string table, Object e, string parentIdName, int parentId)
    {
      // An empty dictionary is passed instead of null; either way, no extra columns are added.
      Dictionary<string, string> extraList = new Dictionary<string, string>();
      ObjectToDatabase(table, e, parentIdName, parentId, extraList);
    }

    /// <summary>
    /// Wraps the shared-connection overload in its own connection, which is opened and closed for
    /// this single object.
    /// </summary>
    public void ObjectToDatabase(string table, Object e, string parentIdName, int parentId, Dictionary<string, string> extraList)
    {
      if (!NetworkDetective.saveToDb)
        return;

      SQLiteDatabase db = new SQLiteDatabase(connectionString);
      string error = db.Open();
      if (error != "")
      {
        log.Write("ObjectToDatabase(): " + error);
        return;
      }

      try
      {
        ObjectToDatabase(db, table, e, parentIdName, parentId, extraList);
      }
      catch (Exception ex)
      {
        log.Write("ComputerToDatabase(): " + ex.ToString());
      }
      finally
      {
        db.Close();
      }
    }

    public bool ObjectToDatabase(SQLiteDatabase db, string table, Object e, string parentIdName, int parentId)
    {
      return ObjectToDatabase(db, table, e, parentIdName, parentId, null);
    }

    public void ObjectToDatabase(SQLiteDatabase db, string table, Object e)
    {
      ObjectToDatabase(db, table, e, "", -1, null);
    }

    /// <summary>
    /// Builds the row from the object's fields, then adds the parent link and any extra columns. An
    /// extra column whose name matches an object field or parentIdName makes Add throw, so the
    /// whole row is skipped and the error is logged. Returns whether the row was written.
    /// </summary>
    public bool ObjectToDatabase(SQLiteDatabase db, string table, Object e, string parentIdName, int parentId, Dictionary<string, string> extraList)
    {
      if (!NetworkDetective.saveToDb)
        return false;

      try
      {
        Dictionary<string, string> fieldList = ObjectToDictionary(e);
        // An object with no storable fields gives an empty dictionary and no row.
        if (fieldList.Count < 1)
          return false;
        // With an empty parentIdName, the parentId value (usually -1) is never stored.
        if (parentIdName != "")
          fieldList.Add(parentIdName, "" + parentId);
        if (extraList != null)
        {
          foreach (KeyValuePair<string, string> pair in extraList)
            fieldList.Add(pair.Key, pair.Value);
        }

        return FieldsToDatabase(db, table, fieldList);
      }
      catch (Exception ex)
      {
        log.Write("ObjectToDatabase(): " + ex.ToString());
        return false;
      }
    }

    public void FieldsToDatabase(string table, Dictionary<string, string> data)
    {
      if (!NetworkDetective.saveToDb)
        return;

      SQLiteDatabase db = new SQLiteDatabase(connectionString);
      string error = db.Open();
      if (error != "")
      {
        log.Write("FieldsToDatabase(): " + error);
        return;
      }

      try
      {
        FieldsToDatabase(db, table, data);
      }
      catch (Exception ex)
      {
        log.Write("FieldsToDatabase(): " + ex.ToString());
      }
      finally
      {
        db.Close();
      }
    }

    /// <summary>
    /// Inserts one row and treats it as written only when InsertRow returns no error and reports
    /// exactly one changed row, and returns whether one attempt did.
    /// </summary>
    public bool FieldsToDatabase(SQLiteDatabase db, string table, Dictionary<string, string> data)
    {
      if (!NetworkDetective.saveToDb)
        return false;

      int rowsChanged;
      int i;
      int maxTries;

      try
      {
        rowsChanged = -1;
        // An empty dictionary is never sent to the database.
        if (data.Count < 1)
          return false;

        // Allows up to five attempts, one second apart. For example, a table that rejects every
        // insert leads to five attempts, five log lines and about five seconds of sleep before
        // returning.
        maxTries = 5;
        for (i = 1; i <= maxTries; i++)
        {
          string error = db.InsertRow(table, data, ref rowsChanged);
          if (error != "")
            log.Write("FieldsToDatabase(try " + i + " of " + maxTries + "): " + error);
          else if (rowsChanged != 1)
            log.Write("FieldsToDatabase(try " + i + " of " + maxTries + "): Insert to database failed.");
          else
            return true;
          // Reached only after a failed attempt, because success returns first; the sleep also
          // follows the fifth failure.
          Thread.Sleep(1000);
        }
      }
      catch (Exception ex)
      {
        // An exception stops the retries at once, and the table name and the pairs are written to
        // the log after the error.
        log.Write("FieldsToDatabase(): " + ex.ToString());

        string str = "Table: " + table + Environment.NewLine;
        foreach (KeyValuePair<string, string> pair in data)
          str = str + pair.Key + " --> " + pair.Value;
        log.Write(str);
      }
      return false;
    }

    /// <summary>
    /// Inserts a single-column row plus an optional parent link. An empty field name writes
    /// nothing, while a null or empty value is still inserted.
    /// </summary>
    public void StringToDatabase(SQLiteDatabase db, string table, string fieldName, string fieldValue, string parentIdName, int parentId)
    {
      if (!NetworkDetective.saveToDb)
        return;

      try
      {
        Dictionary<string, string> fieldList = new Dictionary<string, string>();
        if (string.IsNullOrEmpty(fieldName))
          return;

        fieldList.Add(fieldName, fieldValue);
        if (parentIdName != "")
          fieldList.Add(parentIdName, "" + parentId);

        FieldsToDatabase(db, table, fieldList);
      }
      catch (Exception ex)
      {
        log.Write("StringToDatabase(): " + ex.ToString());
      }
    }
    #endregion

    #region Specific To Database

    /// <summary>
    /// Inserts the scanRecords row from NetData's simple fields, then everything tied to that scan
    /// by scanRecordId: listening ports, the Windows computer, a standalone printer and the switch
    /// address tables.
    /// </summary>
    public void NetDataToDatabase(NetData data)
    {
      if (!NetworkDetective.saveToDb)
        return;

      SQLiteDatabase db = new SQLiteDatabase(connectionString);
      string error = db.Open();
      if (error != "")
      {
        log.Write("NetDataToDatabase(): " + error);
        return;
      }

      try
      {
        int rowsChanged = -1;
        Dictionary<string, string> fieldList = ObjectToDictionary(data);
        if (fieldList.Count < 1)
          return;
        error = db.InsertRow("scanRecords", fieldList, ref rowsChanged);
        if (error != "")
          log.Write("NetDataToDatabase(): " + error);
        else if (rowsChanged != 1)
          log.Write("NetDataToDatabase(): Row not added to scan record table.");
        else
        {
          int scanRecordId = -1;
          error = db.GetLastInsertedRowId(ref scanRecordId);
          if (error != "")
          {
            log.Write("NetDataToDatabase(): " + error);
            return;
          }
          if (scanRecordId < 1)
          {
            log.Write("NetDataToDatabase(): Failed to get scan record id from database.");
            return;
          }

          if (data.PortsListening.Count > 0)
            ListToDatabase(db, "listeningPorts", data.PortsListening, "port", "scanRecordId", scanRecordId);

          if (data.WindowsComputer != null)
          {
            // Set before the call so the computer row can carry the scan id. ComputerToDatabase
            // opens a second connection while this one stays open.
            data.WindowsComputer.scanRecordId = scanRecordId;
            ComputerToDatabase(data.WindowsComputer);
          }

          if (data.Printer != null)
          {
            // A printer found directly by the scan has no computer or domain parent, so both links
            // are -1.
            Dictionary<string, string> printerExtraList = new Dictionary<string, string>();
            printerExtraList.Add("computerId", "-1");
            printerExtraList.Add("domainId", "-1");
            if (ObjectToDatabase(db, "printers", data.Printer, "scanRecordId", scanRecordId, printerExtraList) && data.Printer.alertList.Count > 0)
            {
              int lastPrinterId = -1;
              error = db.GetLastInsertedRowId(ref lastPrinterId);
              if (error == "" && lastPrinterId > 0)
                foreach (string alert in data.Printer.alertList)
                  StringToDatabase(db, "printerAlerts", "alert", alert, "printerId", lastPrinterId);
            }
          }

          // Each address table may be null, and a null table is skipped; an empty table writes no
          // rows.
          if (data.IndexToType != null)
            DictionaryToDatabase(db, "mibIndexToType", data.IndexToType, "indexNum", "type", "scanRecordId", scanRecordId);

          if (data.PortToIndex != null)
            DictionaryToDatabase(db, "mibPortToIndex", data.PortToIndex, "port", "indexNum", "scanRecordId", scanRecordId);

          if (data.MacToPort != null)
            DictionaryToDatabase(db, "mibMacToPort", data.MacToPort, "mac", "port", "scanRecordId", scanRecordId);

          if (data.IndexToName != null)
            DictionaryToDatabase(db, "mibIndexToName", data.IndexToName, "indexNum", "name", "scanRecordId", scanRecordId);

          if (data.IndexToPortMac != null)
            DictionaryToDatabase(db, "mibIndexToPortMac", data.IndexToPortMac, "indexNum", "portMac", "scanRecordId", scanRecordId);

          if (data.IpToMac != null)
            DictionaryToDatabase(db, "mibIpToMac", data.IpToMac, "ip", "mac", "scanRecordId", scanRecordId);

          if (data.LagToPort != null)
            DictionaryToDatabase(db, "mibLagToPort", data.LagToPort, "lag", "port", "scanRecordId", scanRecordId);
        }
      }
      catch (Exception ex)
      {
        log.Write("ComputerToDatabase(): " + ex.ToString());
      }
      finally
      {
        db.Close();
      }
    }

    /// <summary>
    /// Specific for collection details table.
    /// </summary>
    public void CollectionDetailsToDatabase()
    {
      if (!NetworkDetective.saveToDb)
        return;

      SQLiteDatabase db = new SQLiteDatabase(connectionString);
      string error = db.Open();
      if (error != "")
      {
        log.Write("CollectionDetailsToDatabase(): " + error);
        return;
      }

      try
      {
        Dictionary<string, string> d = new Dictionary<string, string>();
        d.Add("dllVersion", NetworkDetective.version);
        // Formatted with the current culture, so the date layout follows the machine whose culture
        // name is also stored below.
        d.Add("runDate", DateTime.Now.ToString());
        d.Add("guid", NetworkDetective.guid);
        d.Add("protocol", NetworkDetective.protocol);
        d.Add("culture", CultureInfo.CurrentCulture.Name);
        d.Add("comment", NetworkDetective.runDescription);
        d.Add("wrapItUp", "" + NetworkDetective.wrapItUp);

        // These describe the account and machine that the process runs under, not the scanned
        // computers.
        d.Add("runAsUsername", Environment.UserName);
        d.Add("runAsUserDomain", Environment.UserDomainName);
        d.Add("runAsMachine", Environment.MachineName);
        d.Add("runAsIdentity", NetworkDetective.fullIdentity);
        d.Add("runAsHasAdminRights", "" + NetworkDetective.hasAdminRights);
        d.Add("runAsWeAreDc", "" + NetworkDetective.weAreDc);
        d.Add("runAsApplianceRun", "" + NetworkDetective.applianceRun);

        d.Add("runOptionAd", "" + NetworkDetective.getDc);
        d.Add("runOptionEventlogs", "" + NetworkDetective.getEventlogs);
        d.Add("runOptionNetwork", "" + NetworkDetective.getNet);
        d.Add("runOptionSql", "" + NetworkDetective.getSql);
        d.Add("runOptionWhois", "" + NetworkDetective.getWhoIs);
        d.Add("runOptionMbsa", "" + NetworkDetective.getMbsa);
        d.Add("runOptionMbsaUpdates", "" + NetworkDetective.updates);
        d.Add("runOptionInternet", "" + NetworkDetective.getInternet);
        d.Add("runOptionSpeedChecks", "" + NetworkDetective.getSpeedChecks);
        d.Add("runOptionDhcp", "" + NetworkDetective.getDhcp);
        d.Add("runOptionSecurityOnly", "" + NetworkDetective.securityOnly);
        d.Add("runOptionNoLog", "" + NetworkDetective.nolog);
        d.Add("runOptionSkipAdComputers", "" + NetworkDetective.skipAdComputers);

        DictionaryToDatabase(db, "collectionDetails", d, "property", "value", "", -1);
      }
      catch (Exception ex)
      {
        log.Write("ComputerToDatabase(): " + ex.ToString());
      }
      finally
      {
        db.Close();
      }
    }

    /// <summary>
    /// Inserts one externalDomains row, then one mxRecords row per DNS record, linked to it through
    /// externalDomainId.
    /// </summary>
    public void ExternalDomainToDatabase(string domain, string whoIsResult, List<MyDnsRec> mxList)
    {
      if (!NetworkDetective.saveToDb)
        return;

      SQLiteDatabase db = new SQLiteDatabase(connectionString);
      string error = db.Open();
      if (error != "")
      {
        log.Write("ExternalDomainToDatabase(): " + error);
        return;
      }

      try
      {
        int rowsChanged = -1;
        Dictionary<string, string> fieldList = new Dictionary<string, string>();
        fieldList.Add("domain", domain);
        // The whois text is passed through MyUtility.EncodeTo64 before it is stored.
        fieldList.Add("whois", MyUtility.EncodeTo64(whoIsResult));
        error = db.InsertRow("externalDomains", fieldList, ref rowsChanged);
        if (error != "")
          log.Write("ExternalDomainToDatabase(): " + error);
        else if (rowsChanged != 1)
          log.Write("ExternalDomainToDatabase(): Row not added to externalDomains table.");
        else
        {
          int externalDomainId = -1;
          error = db.GetLastInsertedRowId(ref externalDomainId);
          if (error != "")
          {
            log.Write("ExternalDomainToDatabase(): " + error);
            return;
          }
          if (externalDomainId < 1)
          {
            log.Write("ExternalDomainToDatabase(): Failed to get external domain id from database.");
            return;
          }

          foreach (MyDnsRec dr in mxList)
            ObjectToDatabase(db, "mxRecords", dr, "externalDomainId", externalDomainId);
        }
      }
      catch (Exception ex)
      {
        log.Write("ExternalDomainToDatabase(): " + ex.ToString());
      }
      finally
      {
        db.Close();
      }
    }

    /// <summary>
    /// No parent row is created here. Each entry is inserted without a foreign key, and the log's
    /// name is added as a logName column from one dictionary that is shared by all entries and
    /// never changed.
    /// </summary>
    public void EventLogToDatabase(pwEventLog eventLog)
    {
      if (!NetworkDetective.saveToDb)
        return;

      SQLiteDatabase db = new SQLiteDatabase(connectionString);
      string error = db.Open();
      if (error != "")
      {
        log.Write("EventLogToDatabase(): " + error);
        return;
      }

      try
      {
        Dictionary<string, string> extraList = new Dictionary<string, string>();
        extraList.Add("logName", eventLog.logName);

        foreach (KeyValuePair<string, pwEventLogEntry> pair in eventLog.entriesDictionary)
          ObjectToDatabase(db, "domainControllerEventLogs", pair.Value, "", -1, extraList);
      }
      catch (Exception ex)
      {
        log.Write("EventLogToDatabase(): " + ex.ToString());
      }
      finally
      {
        db.Close();
      }
    }

    /// <summary>
    /// Inserts the server into dhcpServers whatever value table has, then inserts each event-log
    /// entry into dhcpServerEventLogs with the new server id.
    /// </summary>
    public void DdcpServerToDatabase(string table, MyDhcpServer dhcp, pwEventLog elog)
    {
      if (!NetworkDetective.saveToDb)
        return;

      SQLiteDatabase db = new SQLiteDatabase(connectionString);
      string error = db.Open();
      if (error != "")
      {
        log.Write("DdcpServerToDatabase(): " + error);
        return;
      }

      try
      {
        int rowsChanged = -1;
        Dictionary<string, string> fieldList = new Dictionary<string, string>();
        fieldList.Add("name", dhcp.hostname);
        // The addresses are joined into one column, so a list holding A and B is stored as "A, B";
        // an empty list stores an empty string.
        fieldList.Add("ip", string.Join(", ", dhcp.ipList.ToArray()));
        error = db.InsertRow("dhcpServers", fieldList, ref rowsChanged);
        if (error != "")
          log.Write("DdcpServerToDatabase(): " + error);
        else if (rowsChanged != 1)
          log.Write("DdcpServerToDatabase(): Row not added to dhcp servers table.");
        else
        {
          int lastId = -1;
          error = db.GetLastInsertedRowId(ref lastId);
          if (error != "")
          {
            log.Write("DdcpServerToDatabase(): " + error);
            return;
          }
          if (lastId < 1)
          {
            log.Write("DdcpServerToDatabase(): Failed to get dhcp server id from database.");
            return;
          }

          foreach (KeyValuePair<string, pwEventLogEntry> pair in elog.entriesDictionary)
            ObjectToDatabase(db, "dhcpServerEventLogs", pair.Value, "dhcpServerId", lastId);
        }
      }
      catch (Exception ex)
      {
        log.Write("EventLogToDatabase(): " + ex.ToString());
      }
      finally
      {
        db.Close();
      }
    }

    /// <summary>
    /// Returns the new domains row id through domainId; FsmoRolesToDatabase and
    /// DomainControllersToDatabase take that id as their domainId link.
    /// </summary>
    public void DomainBaseToDatabase(MyDomain e, ref int domainId)
    {
      if (!NetworkDetective.saveToDb)
        return;

      // Reset here so that a failure to open, insert or read the id leaves -1. When saveToDb is
      // false, the method returns before this line and the caller's value is left unchanged.
      domainId = -1;
      SQLiteDatabase db = new SQLiteDatabase(connectionString);
      string err = db.Open();
      if (err != "")
      {
        log.Write("DomainBaseToDatabase(): " + err);
        return;
      }

      try
      {
        int rowsChanged = -1;
        Dictionary<string, string> domainDictionary = new Dictionary<string, string>();
        // Null names are stored as empty strings, and rows written here are always marked as not a
        // workgroup.
        domainDictionary.Add("name", e.name ?? "");
        domainDictionary.Add("maxPwdAge", "" + e.maxPwdAge);
        domainDictionary.Add("shortName", e.shortName ?? "");
        domainDictionary.Add("isWorkgroup", "False");

        err = db.InsertRow("domains", domainDictionary, ref rowsChanged);
        if (err != "")
          log.Write("DomainBaseToDatabase(): " + err);
        else if (rowsChanged != 1)
          log.Write("DomainBaseToDatabase(): Row not added to doamins table.");
        else
        {
          err = db.GetLastInsertedRowId(ref domainId);
          if (err != "")
          {
            log.Write("DomainBaseToDatabase(): " + err);
            return;
          }
          if (domainId < 1)
          {
            log.Write("DomainBaseToDatabase(): Failed to get domain id from database.");
            return;
          }
        }
      }
      catch (Exception ex)
      {
        log.Write("DomainBaseToDatabase(): " + ex.ToString());
      }
      finally
      {
        db.Close();
      }
    }

    /// <summary>
    /// Each role/server pair becomes one fsmoRoles row linked to the given domain id.
    /// </summary>
    public void FsmoRolesToDatabase(MyDomain e, int domainId)
    {
      if (!NetworkDetective.saveToDb)
        return;

      SQLiteDatabase db = new SQLiteDatabase(connectionString);
      string err = db.Open();
      if (err != "")
      {
        // The log prefix is taken from reflection, so it always names the running method.
        log.Write(MethodBase.GetCurrentMethod().Name + ": " + err);
        return;
      }

      try
      {
        DictionaryToDatabase(db, "fsmoRoles", e.fsmoRoles, "role", "server", "domainId", domainId);
      }
      catch (Exception ex)
      {
        log.Write(MethodBase.GetCurrentMethod().Name + ": " + ex.ToString());
      }
      finally
      {
        db.Close();
      }
    }

    /// <summary>
    /// Each controller object becomes one domainControllers row linked to the given domain id.
    /// </summary>
    public void DomainControllersToDatabase(MyDomain e, int domainId)
    {
      if (!NetworkDetective.saveToDb)
        return;

      SQLiteDatabase db = new SQLiteDatabase(connectionString);
      string err = db.Open();
      if (err != "")
      {
        log.Write(MethodBase.GetCurrentMethod().Name + ": " + err);
        return;
      }

      try
      {
        foreach (MyDc dc in e.dcList)
          ObjectToDatabase(db, "domainControllers", dc, "domainId", domainId);
      }
      catch (Exception ex)
      {
        log.Write(MethodBase.GetCurrentMethod().Name + ": " + ex.ToString());
      }
      finally
      {
        db.Close();
      }
    }


    #endregion
  }
}
