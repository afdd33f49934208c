// Stand-in for the SnmpSharpNet library (an SNMP client no registry here serves), with only the
// members the project calls. SimpleSnmp.Get and Walk hand the request on to net-snmp's snmpget and
// snmpwalk (Debian package snmp) and read their answer; no answer, or no tool, gives null.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SnmpSharpNet
{
    public enum SnmpVersion { Ver1 = 0, Ver2 = 1 }

    public class Oid
    {
        private string oid;

        public Oid(string oid) { this.oid = oid; }

        public override string ToString() { return oid; }
    }

    public class AsnType
    {
        private string value;

        public AsnType(string value) { this.value = value; }

        public override string ToString() { return value; }
    }

    public class SimpleSnmp
    {
        private string peer;
        private string community;

        public SimpleSnmp(string peerName, string community)
        {
            peer = peerName;
            this.community = community;
        }

        /// <summary>
        /// One GET of all the oids, one second timeout, no retry. Values come as snmpget prints
        /// them without their type (strings without quotes, time ticks as a number, octet strings
        /// that are not text as hex bytes "00 15 5D").
        /// </summary>
        public Dictionary<Oid, AsnType> Get(SnmpVersion version, string[] oids)
        {
            return Run("snmpget", version, string.Join(" ", oids));
        }

        /// <summary>
        /// Every value under rootOid (GETNEXT walk), keyed by its full numeric oid; an empty
        /// dictionary when the device has nothing there.
        /// </summary>
        public Dictionary<Oid, AsnType> Walk(SnmpVersion version, string rootOid)
        {
            return Run("snmpwalk", version, rootOid);
        }

        private Dictionary<Oid, AsnType> Run(string tool, SnmpVersion version, string oids)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(tool);
                psi.Arguments = (version == SnmpVersion.Ver1 ? "-v1" : "-v2c") + " -c \"" + community + "\" -t 1 -r 0 -On -Oq -Ot -Oe " + peer + " " + oids;
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                psi.EnvironmentVariables["MIBS"] = "";
                using (Process p = Process.Start(psi))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                        return null;
                    Dictionary<Oid, AsnType> result = new Dictionary<Oid, AsnType>();
                    foreach (string line in output.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string l = line.TrimEnd('\r');
                        int space = l.IndexOf(' ');
                        if (space < 0 || !l.StartsWith("."))
                            continue;
                        result.Add(new Oid(l.Substring(0, space)), new AsnType(l.Substring(space + 1).Trim('"').Trim()));
                    }
                    return result;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
