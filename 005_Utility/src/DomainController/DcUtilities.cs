using System;
using System.DirectoryServices;
using System.Collections.Generic;
using System.Linq;
using System.Management;


namespace Utility.DomainController
{
    public static class DcUtilities
    {
        public static bool CheckIfDomainController()
        {
            string role="";
            try
            {
                // get local computer DomainRole data
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystem");
                // WMI gets 10 seconds; a failure or timeout is caught and leaves role empty, so
                // the method returns false.
                searcher.Options.Timeout = new TimeSpan(0, 0, 10);
                foreach (ManagementObject mgnt_object in searcher.Get())
                {
                    role = mgnt_object["DomainRole"].ToString();
                }
            }
            catch { }
            // Only DomainRole values 4 and 5 count; if several instances come back, the last one
            // decides.
            if (role == "4" || role == "5")
            {
                return true;
            }
            else
                return false;
        }
        public static string GetDomains(string user, string pwd)
        {
            string domainList = "";
            try
            {

                // rootDSE is bound with the current process's credentials; user and pwd apply only
                // to the configuration search below.
                DirectoryEntry entry = new DirectoryEntry("LDAP://rootDSE");
                string configNamingContext = (string)entry.Properties["configurationNamingContext"].Value;

                DirectoryEntry partitions = null;
                // Credentials are used only when both values are non-empty.
                if (user == "" || pwd == "")
                {
                    partitions = new DirectoryEntry("LDAP://" + configNamingContext);
                }
                else
                {
                    partitions = new DirectoryEntry("LDAP://" + configNamingContext, user, pwd,
                                          AuthenticationTypes.Secure);
                }
                DirectorySearcher searcher = new DirectorySearcher(partitions);
                searcher.Filter = "(NETBIOSName=*)";
                searcher.PropertiesToLoad.Add("dnsroot");
                searcher.PropertiesToLoad.Add("ncname");
                SearchResultCollection searchResultDomains = searcher.FindAll();

                using (entry)
                using (partitions)
                using (searcher)
                using (searchResultDomains)
                foreach (SearchResult srDoms in searchResultDomains)
                {
                    // Joins the first dnsroot value of each result with commas, for example
                    // "a.test,b.test" for two results; no results give an empty string.
                    if (domainList == "") domainList = srDoms.Properties["dnsroot"][0].ToString();
                    else domainList = domainList + "," + srDoms.Properties["dnsroot"][0].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return domainList;
        }

        public static DirectoryEntry GetDirectoryEntry(string path, string dc, string user, string pwd)
        {
            DirectoryEntry myEntry = null;
            try
            {
                string dir = "LDAP://";
                if (!String.IsNullOrEmpty(dc)) dir = dir + dc + "/";
                if (path.ToLower().StartsWith("ldap://")) dir += path.Substring(7);
                else dir += path;

                if (dir.EndsWith("/")) dir = dir.Substring(0, (dir.Length - 1));

                // Creating the entry does not contact the server; a bad path or login surfaces
                // only when a property is first read.
                myEntry = new DirectoryEntry(dir);

                // With either value empty, the entry binds as the current user.
                if (!String.IsNullOrEmpty(user) && !String.IsNullOrEmpty(pwd))
                {
                    myEntry.Username = user;
                    myEntry.Password = pwd;
                    myEntry.AuthenticationType = AuthenticationTypes.Secure;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return myEntry;
        }
        public static List<DcDomain> GetDomainsAndOus(string user, string pwd, string dc, bool firstLevelOnly, bool includeAdv)
        {
            string dummystring=""; // it doesn't matter.
            return GetDomainsAndOus(user, pwd, dc, firstLevelOnly, includeAdv, out dummystring);
        }
        public static List<DcDomain> GetDomainsAndOus(string user, string pwd, string dc, bool firstLevelOnly, bool includeAdv, out string usersDomain)
        {
            List<DcDomain> domainList = new List<DcDomain>();
            usersDomain = "";
            try
            {
                string configNamingContext = "";
                DirectoryEntry entry;
                // Without a dc the configuration context comes from rootDSE; with one, the entry
                // at that server's root is read and "CN=Configuration," is put before its
                // distinguishedName.
                if (String.IsNullOrEmpty(dc))
                {
                    entry = GetDirectoryEntry("LDAP://rootDSE", "", user, pwd);
                    configNamingContext = (string)entry.Properties["configurationNamingContext"].Value;
                }
                else
                {
                    entry = GetDirectoryEntry("", dc, user, pwd);
                    configNamingContext = "CN=Configuration," + (string)entry.Properties["distinguishedName"].Value;
                }

                try
                {
                    Dictionary<string, string> props = MyUtility.GetAllProperties(entry.Properties, ";");
                    // Turns a DN such as "DC=x,DC=y" into "x.y"; if the read fails, usersDomain
                    // stays empty and the listing goes on.
                    if (props.ContainsKey("distinguishedName")) usersDomain = props["distinguishedName"].Replace("DC=", string.Empty).Replace(",", ".");
                }
                catch { }

                DirectoryEntry partitions = GetDirectoryEntry("LDAP://" + configNamingContext, dc, user, pwd);
                DirectorySearcher searcher = new DirectorySearcher(partitions);
                searcher.Filter = "(NETBIOSName=*)";
                searcher.PropertiesToLoad.Add("dnsroot");
                searcher.PropertiesToLoad.Add("ncname");
                SearchResultCollection searchResultDomains = searcher.FindAll();


                string dnsD = "";
                string ncname = "";
                string ldapserver = "";
                DcDomain myDomain;

                using (entry)
                using (partitions)
                using (searcher)
                using (searchResultDomains)
                foreach (SearchResult srDoms in searchResultDomains)
                {
                    dnsD = srDoms.Properties["dnsroot"][0].ToString();
                    ncname = srDoms.Properties["ncname"][0].ToString();
                    ldapserver = "";
                    if (String.IsNullOrEmpty(dc)) ldapserver = "LDAP://" + dnsD + "/" + ncname;
                    else ldapserver = "LDAP://" + dc + "/" + ncname;
                    myDomain = new DcDomain();
                    myDomain.domainName = dnsD;
                    domainList.Add(myDomain);
                    // get the OU's
                    GetOUsAndContainers(ldapserver, user, pwd, myDomain, firstLevelOnly, includeAdv);
                    myDomain.ouList.Sort();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return domainList;
        }
        public static void GetOUsAndContainers(string ldapServer, string user, string pwd, DcDomain domain, bool firstLevelOnly, bool includeAdv)
        {
            try
            {
                DirectoryEntry domainEntry = GetDirectoryEntry(ldapServer, "", user, pwd);

                DirectorySearcher searcher = new DirectorySearcher(domainEntry);
                searcher.Filter = "(|(objectClass=organizationalUnit)(objectClass=builtinDomain)(objectClass=container))";

                // Without firstLevelOnly the search keeps DirectorySearcher's default subtree
                // scope and returns nested OUs and containers too.
                if (firstLevelOnly) searcher.SearchScope = SearchScope.OneLevel;
                searcher.PropertiesToLoad.Add("name");
                searcher.PropertiesToLoad.Add("distinguishedname");
                searcher.PropertiesToLoad.Add("showinadvancedviewonly");
                // Setting a page size turns on paged results, so the search can return more
                // entries than fit in one server response; the client waits up to 30 minutes.
                searcher.PageSize = 1000;
                searcher.ClientTimeout = new TimeSpan(0, 30, 0);
                SearchResultCollection searchResults = searcher.FindAll();
                string dn;
                string[] values;
                List<string> parts;
                string showinadvanced;
                using (domainEntry)
                using (searcher)
                using (searchResults)
                foreach (SearchResult sr in searchResults)
                {
                    try
                    {
                        showinadvanced = MyUtility.GetStringFromProperty(sr.Properties, "showinadvancedviewonly");
                        if (!includeAdv && showinadvanced.ToLower() == "true")
                        {
                            continue;
                        }
                        dn = MyUtility.GetStringFromProperty(sr.Properties, "distinguishedname");
                        // Once the DN is cut at ",DC" and the CN= and OU= markers are removed, the
                        // parts are reversed to run parent first: "OU=Sales,OU=Staff" becomes
                        // "Staff/Sales".
                        dn = MyUtility.GetStringBefore(dn, ",DC");
                        dn = dn.Replace("CN=", string.Empty);
                        dn = dn.Replace("OU=", string.Empty);
                        values = dn.Split(',');
                        parts = new List<string>(values);
                        parts.Reverse();
                        // An empty remainder adds nothing, and an error on one entry skips just
                        // that entry.
                        if (dn != "")
                            domain.ouList.Add(String.Join("/", parts.ToArray()));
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

        public static string GetLdapStringFromDomain(string domain)
        {
            string ln = "";

            // Each dot-separated label becomes one DC component: "x.y.z" gives "DC=x,DC=y,DC=z",
            // and a name without dots such as "CORP" gives "DC=CORP".
            string[] chunks = domain.Split('.');
            ln = "DC=" + chunks[0];
            for (int i = 1; i < chunks.Length; i++)
                ln = ln + ",DC=" + chunks[i];

            return ln;
        }
        public static string TestLdapCreds(string domainAndUser, string pwd, string dc)
        {
            try
            {

                // Returns an empty string when the bind succeeds and an error message otherwise,
                // so callers test for "" rather than catch.
                int index = domainAndUser.IndexOf("\\");
                if (index == -1) return "Username must be in the form domain\\username.";
                string domain = domainAndUser.Substring(0, index);
                // Only the part after the backslash is sent as the user name; the part before it
                // becomes the LDAP path.
                string user = domainAndUser.Substring(index + 1);
                string ldapString = GetLdapStringFromDomain(domain);

                DirectoryEntry de = GetDirectoryEntry(ldapString, dc, user, pwd);
                // Reading the properties forces the bind, so wrong credentials throw here and
                // their message is returned.
                Dictionary<string, string> props = MyUtility.GetAllProperties(de.Properties, ";");
            }
            catch (Exception er)
            {
                return er.Message;
            }
            return "";
        }

    }

}
