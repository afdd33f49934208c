/*
 * Reads the local machine's domain role through WMI and walks Active Directory over LDAP. The
 * rootDSE gives the configuration naming context. A search there for entries with a NETBIOSName
 * gives each domain's DNS root and naming context. GetDomainsAndOus passes each domain's LDAP path
 * to GetOUsAndContainers, which fills a MyDomain with slash-separated OU and container paths.
 * Errors are caught and printed or ignored, so callers get whatever was gathered before the
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.DirectoryServices;
using Utility;
namespace DataCollector
{
    static class DCUtilities
    {
        /// <summary>
        /// Returns true only when the last Win32_ComputerSystem instance reports DomainRole "4" or
        /// "5". A failed, timed-out or empty query leaves domainRole empty and gives false.
        /// </summary>
        public static bool CheckIfDomainController()
        {
            string domainRole = "";

            try
            {
                ManagementObjectSearcher win32CompObj = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystem");
                win32CompObj.Options.Timeout = new TimeSpan(0, 0, 10); // 10 seconds
                foreach (ManagementObject queryObj in win32CompObj.Get())
                {
                    domainRole = queryObj["DomainRole"].ToString();
                }
            }
            catch
            {
            }

            if (domainRole == "4" || domainRole == "5")
            {
                return true;
            }

            return false;
        }

////////////////////////////////////////////////////////////////////////
// produce a list of domains
////////////////////////////////////////////////////////////////////////
public static string GetDomains(string user, string pwd, string dc)
{
    // Returns the DNS roots joined by commas, e.g. "a.local,b.local". If an error happens partway
    // through, it returns the names added so far, or an empty string.
    string domainList = "";
    try
    {
        DirectoryEntry rootEntry;

        // With no dc, rootDSE is bound without a server name under the current credentials. A dc
        // with an empty user binds that server with the current credentials. Otherwise ServerBind
        // sends user and pwd to the named server.
        if(string.IsNullOrEmpty(dc))
            rootEntry = new DirectoryEntry("LDAP://rootDSE");
        else
        {
            if (user == "")
                rootEntry = new DirectoryEntry("LDAP://" + dc + "/rootDSE");
            else
                rootEntry = new DirectoryEntry("LDAP://" + dc + "/rootDSE", user, pwd, AuthenticationTypes.ServerBind);
        }


        string configurationNamingContext = (string)rootEntry.Properties["configurationNamingContext"].Value;

        DirectoryEntry configurationEntry = null;
        // The configuration bind follows the same choices, except that explicit credentials with
        // no dc use Secure, because ServerBind is used only when a server name is given.
        if (user=="")
            configurationEntry = new DirectoryEntry("LDAP://" + configurationNamingContext);
        else
        {
            if (string.IsNullOrEmpty(dc))
                configurationEntry = new DirectoryEntry("LDAP://" + configurationNamingContext, user, pwd, AuthenticationTypes.Secure);
            else
                configurationEntry = new DirectoryEntry("LDAP://" + dc + "/" + configurationNamingContext, user, pwd, AuthenticationTypes.ServerBind);
        }
        
        DirectorySearcher search = new DirectorySearcher(configurationEntry);
        // Every entry in the configuration partition that has any NETBIOSName value is read as a
        // domain. Only dnsroot and ncname are loaded for each result.
        search.Filter = "(NETBIOSName=*)";
        search.PropertiesToLoad.Add("dnsroot");
        search.PropertiesToLoad.Add("ncname");

        using (rootEntry)
        using (configurationEntry)
        using (search)
        using (SearchResultCollection searchResults = search.FindAll())
        foreach (SearchResult result in searchResults)
        {

            if (domainList == "")
                domainList = result.Properties["dnsroot"][0].ToString();
            else
                domainList = domainList +  "," + result.Properties["dnsroot"][0].ToString();            
        }

    }
    catch (Exception ex)
    {
        Console.WriteLine(ex.ToString());
    }

    return domainList;
    
}

/// <summary>
/// Returns one MyDomain per domain found, each holding its sorted OU and container paths. A failure
/// after some domains were added returns the partial list.
/// </summary>
public static List<MyDomain> GetDomainsAndOus(string user, string pwd, string dc, bool firstLevelOnly, bool includeAdv)
{

    List<MyDomain> domainList = new List<MyDomain>();
    try
    {
        DirectoryEntry rootEntry;

        if (string.IsNullOrEmpty(dc))
            rootEntry = new DirectoryEntry("LDAP://rootDSE");
        else
        {
            if (user == "")
                rootEntry = new DirectoryEntry("LDAP://" + dc + "/rootDSE");
            else
                rootEntry = new DirectoryEntry("LDAP://" + dc + "/rootDSE", user, pwd, AuthenticationTypes.ServerBind);
        }

        string configurationNamingContext = (string)rootEntry.Properties["configurationNamingContext"].Value;

        DirectoryEntry configurationEntry = null;
        if (user=="")
            configurationEntry = new DirectoryEntry("LDAP://" + configurationNamingContext);
        else
        {
            if (string.IsNullOrEmpty(dc))
                configurationEntry = new DirectoryEntry("LDAP://" + configurationNamingContext, user, pwd, AuthenticationTypes.Secure);
            else
                configurationEntry = new DirectoryEntry("LDAP://" + dc + "/" + configurationNamingContext, user, pwd, AuthenticationTypes.ServerBind);
        }
        
        DirectorySearcher search = new DirectorySearcher(configurationEntry);
        search.Filter = "(NETBIOSName=*)";
        search.PropertiesToLoad.Add("dnsroot");
        search.PropertiesToLoad.Add("ncname");

        using (rootEntry)
        using (configurationEntry)
        using (search)
        using (SearchResultCollection searchResults = search.FindAll())
        foreach (SearchResult result in searchResults)
        {
            string dnsroot = result.Properties["dnsroot"][0].ToString();
            string ldapRoot = result.Properties["ncname"][0].ToString();
            string ldapDomainRoot = "LDAP://" + dnsroot + "/" + ldapRoot;
            MyDomain netDomain = new MyDomain();
            netDomain.domainName = dnsroot;
            // The domain is added before its OUs are collected. It therefore stays in the list,
            // with an empty or partial ouList, when GetOUsAndContainers hits an error it swallows.
            domainList.Add(netDomain);

            GetOUsAndContainers(ldapDomainRoot, user, pwd, netDomain, firstLevelOnly, includeAdv);
            // A parent path such as "East" sorts ahead of "East/Sales" because it is a prefix of
            // that path.
            netDomain.ouList.Sort();
        }

    }
    catch (Exception ex)
    {
        Console.WriteLine(ex.ToString());
    }

    return domainList;
    
}

    //////////////////////////////////////////////////////////////////////
    /// get ou list
    //////////////////////////////////////////////////////////////////////
    public static void GetOUsAndContainers(string ldapServer, string user, string pwd, MyDomain domain, bool firstLevelOnly, bool includeAdv)
    {
        // Appends one path to domain.ouList for each organizational unit, builtinDomain or
        // container under ldapServer, bound as user when one is given. A failed bind or search
        // ends silently, keeping whatever was already added.
        try
        {
            DirectoryEntry root = user == "" ? new DirectoryEntry(ldapServer) : new DirectoryEntry(ldapServer, user, pwd, AuthenticationTypes.Secure);
            DirectorySearcher searcher = new DirectorySearcher(root);
            searcher.Filter = "(|(objectClass=organizationalUnit) (objectClass=builtinDomain) (objectClass=container))";
            if (firstLevelOnly)
                searcher.SearchScope = SearchScope.OneLevel;
            searcher.PropertiesToLoad.Add("name");
            searcher.PropertiesToLoad.Add("distinguishedname");
            searcher.PropertiesToLoad.Add("showinadvancedviewonly");
            // Setting a page size turns on paged results, so result sets larger than the server's
            // per-query limit still come back whole. The client waits up to thirty minutes.
            searcher.PageSize = 1000;
            searcher.ClientTimeout = new TimeSpan(0, 30, 0);
            using (root)
            using (searcher)
            using (SearchResultCollection resCol = searcher.FindAll())
            foreach (SearchResult res in resCol)
            {
                try
                {
                    // Objects whose showinadvancedviewonly text is "true" (in any case) are
                    // skipped unless includeAdv is set.
                    string showAdv = MyUtility.GetStringFromProperty(res.Properties, "showinadvancedviewonly");
                    if (!includeAdv && showAdv.ToLower()== "true")
                        continue;

                    // Turns a DN into a top-down path. "OU=Sales,OU=East,DC=corp,DC=local" is cut
                    // to "OU=Sales,OU=East", its prefixes are stripped to give "Sales,East", and
                    // it is reversed and joined as "East/Sales". An exception on one entry skips
                    // only that entry.
                    string dn = MyUtility.GetStringFromProperty(res.Properties, "distinguishedname");
                    dn = MyUtility.GetStringBefore(dn, ",DC");
                    dn = dn.Replace("CN=", string.Empty);
                    dn = dn.Replace("OU=", string.Empty);
                    string[] ous = dn.Split(',');
                    List<string> temp = new List<string>(ous);
                    temp.Reverse();
                    if (dn != "")
                        domain.ouList.Add(string.Join("/", temp.ToArray()));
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


}

/// <summary>
/// Both fields start out initialized, so callers can add to ouList without a null check.
/// </summary>
public class MyDomain
{
    public string domainName = "";
    public List<string> ouList = new List<string>();
}


/// <summary>
/// Orders MyDomain objects by domainName using string.Compare. Equal names, or a null argument that
/// throws inside the try, compare as 0.
/// </summary>
class MyDomainComparer : IComparer<MyDomain>
{
    public int Compare(MyDomain x, MyDomain y)
    {
        try
        {
            if (x.domainName != y.domainName)
                return string.Compare(x.domainName, y.domainName);
        }
        catch
        {
        }
        return 0;
    }
}

}
