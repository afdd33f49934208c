// Stand-in for dsquery.exe, the Windows directory query tool that 007's Domains starts (RunDsquery,
// GetRolesWithDsquery) to list the domain controllers and the holders of the five FSMO roles when
// System.DirectoryServices.ActiveDirectory cannot. Only the two forms the code sends:
//   dsquery server                 the DN of every server object under the forest's CN=Sites, one a line
//   dsquery server -hasfsmo ROLE   the DN of the server holding ROLE (schema, name, infr, pdc or rid)
// DNs are printed in quotes, as dsquery prints them. The directory is read over LDAP with ldapsearch
// (Debian package ldap-utils): the root DSE's naming contexts, then the server objects or the
// fSMORoleOwner of the object that keeps the role (its NTDS Settings object, whose parent is the server).
// Server: DSQUERY_SERVER (default localhost, port LDAP_STANDIN_PORT or 389); bound as DSQUERY_USER /
// DSQUERY_PASSWORD (default the stand-in domain's CORP\scanadmin / Scan-Pass1, stubs/ldap).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace DsQuery
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                if (args.Length < 1 || args[0].ToLower() != "server")
                    throw new Exception("only \"dsquery server\" is answered by this stand-in");
                Dictionary<string, string> rootDse = Read("", "defaultNamingContext", "configurationNamingContext");
                string domain = rootDse["defaultnamingcontext"], configuration = rootDse["configurationnamingcontext"];
                if (args.Length < 3 || args[1].ToLower() != "-hasfsmo")
                {
                    foreach (string dn in Search("CN=Sites," + configuration, "sub", "(objectClass=server)"))
                        Console.WriteLine("\"" + dn + "\"");
                    return 0;
                }
                // The object whose fSMORoleOwner names each role's holder.
                Dictionary<string, string> keepers = new Dictionary<string, string>
                {
                    { "schema", "CN=Schema," + configuration },
                    { "name", "CN=Partitions," + configuration },
                    { "infr", "CN=Infrastructure," + domain },
                    { "pdc", domain },
                    { "rid", "CN=RID Manager$,CN=System," + domain },
                };
                string keeper;
                if (!keepers.TryGetValue(args[2].ToLower(), out keeper))
                    throw new Exception("unknown role " + args[2]);
                string owner;
                if (!Read(keeper, "fSMORoleOwner").TryGetValue("fsmoroleowner", out owner))
                    throw new Exception(keeper + " names no role owner");
                Console.WriteLine("\"" + owner.Substring(owner.IndexOf(',') + 1) + "\"");
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("dsquery failed:" + e.Message);
                return 1;
            }
        }

        static string Env(string name, string value)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? value : v;
        }

        /// <summary>The DNs that the search returns.</summary>
        static List<string> Search(string baseDn, string scope, string filter)
        {
            List<string> dns = new List<string>();
            foreach (KeyValuePair<string, string> line in Ldapsearch(baseDn, scope, filter, "1.1"))
                if (line.Key == "dn")
                    dns.Add(line.Value);
            return dns;
        }

        /// <summary>The attributes of the entry, by lower-case name.</summary>
        static Dictionary<string, string> Read(string dn, params string[] attributes)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> line in Ldapsearch(dn, "base", "(objectClass=*)", attributes))
                if (line.Key != "dn")
                    values[line.Key] = line.Value;
            return values;
        }

        /// <summary>ldapsearch's LDIF answer as (lower-case attribute name, value) lines.</summary>
        static List<KeyValuePair<string, string>> Ldapsearch(string baseDn, string scope, string filter, params string[] attributes)
        {
            string uri = "ldap://" + Env("DSQUERY_SERVER", "localhost") + ":" + Env("LDAP_STANDIN_PORT", "389");
            List<string> a = new List<string> { "-x", "-LLL", "-o", "ldif-wrap=no", "-H", uri, "-D", Env("DSQUERY_USER", "CORP\\scanadmin"),
                "-w", Env("DSQUERY_PASSWORD", "Scan-Pass1"), "-b", baseDn, "-s", scope, filter };
            a.AddRange(attributes);
            StringBuilder arguments = new StringBuilder();
            foreach (string s in a)
                arguments.Append(" \"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");

            ProcessStartInfo psi = new ProcessStartInfo("ldapsearch", arguments.ToString());
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            List<KeyValuePair<string, string>> lines = new List<KeyValuePair<string, string>>();
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new Exception(error.Trim());
                foreach (string line in output.Split('\n'))
                {
                    int colon = line.IndexOf(':');
                    if (colon < 1)
                        continue;
                    string value = line.Substring(colon + 1);
                    // "name:: " marks a base64 value (LDIF).
                    if (value.StartsWith(":"))
                        value = Encoding.UTF8.GetString(Convert.FromBase64String(value.Substring(1).Trim()));
                    lines.Add(new KeyValuePair<string, string>(line.Substring(0, colon).ToLower(), value.Trim()));
                }
            }
            return lines;
        }
    }
}
