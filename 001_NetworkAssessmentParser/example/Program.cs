/*
 * Example for the NetworkAssessmentParser library: parses the assessment XML file named on the
 * command line with Parser.ParseFile and prints what the resulting NetworkAssessment offers.
 */
using System;
using System.Collections.Generic;
using NetworkAssessmentParser;

namespace ParserExample
{
    class Program
    {
        /// <summary>
        /// Returns 1 for a wrong argument count and 0 after printing; no exception is caught here,
        /// so a parse failure ends the program.
        /// </summary>
        static int Main(string[] args)
        {
            // Exactly one argument is accepted; none, or two or more, print the usage line.
            if (args.Length != 1)
            {
                Console.WriteLine("usage: ParserExample.exe <assessment.xml>");
                return 1;
            }

            // The file is parsed once, and every section below reads this object.
            NetworkAssessment a = Parser.ParseFile(args[0]);
            Console.WriteLine("Assessment " + a.Guid + ", run " + a.RunDate + ", culture " + a.Culture + ", protocol " + a.Protocol);

            // Each domain lists its computers, users, groups and controllers in that order,
            // indented two spaces.
            foreach (Domain d in a.Domains)
            {
                Console.WriteLine("Domain " + d.Name + " (max password age " + d.MaxPwdAge + ")");
                // Concatenation prints a null member as empty text.
                foreach (Computer c in d.Computers)
                    Console.WriteLine("  computer " + c.Name + "  [" + c.IpAddresses + "]  " + c.OperatingSystems + "  last logon " + c.LastLogin);
                foreach (User u in d.Users)
                    Console.WriteLine("  user " + u.UserName + " (" + u.DisplayName + ") " + u.Enabled);
                foreach (Group g in d.Groups)
                    Console.WriteLine("  group " + g.Name + ": " + g.Members.Count + " member(s)");
                // Controllers are Computer objects too, printed with their Status.
                foreach (Computer dc in d.Controllers)
                    Console.WriteLine("  domain controller " + dc.Name + " " + dc.Status);
            }

            Console.WriteLine("Operating systems:");
            foreach (KeyValuePair<string, int> os in a.GetOperatingSystemCounts("(unknown)"))
                Console.WriteLine("  " + os.Key + ": " + os.Value);

            Console.WriteLine("Printers:");
            // Each key maps to a list of printers, and every printer is printed on its own line
            // under that key.
            foreach (KeyValuePair<string, List<Printer>> group in a.GetAllPrinters(new string[0]))
                foreach (Printer p in group.Value)
                    Console.WriteLine("  " + group.Key + ": " + p.Name + " on " + p.Server + " at " + p.Ip);

            Console.WriteLine("Scan records:");
            // GetPortListeningStatus is called once per record.
            foreach (ScanRecord r in a.ScanRecords)
                Console.WriteLine("  " + r.Ip + " " + r.Hostname + "  non-AD " + r.NonAd + "  listening: " + r.GetPortListeningStatus());

            Console.WriteLine("Counts:");
            // Each Get*Count is called on the parsed assessment; nothing is cached here.
            Console.WriteLine("  computers " + a.GetComputersCount() + " (active in 30 days " + a.GetComputersWithinThirtyDaysCount() + ")");
            Console.WriteLine("  domain controllers " + a.GetControllersCount() + ", OUs " + a.GetOuCount());
            Console.WriteLine("  enabled users " + a.GetEnabledUsersCount() + ", disabled users " + a.GetDisabledUsersCount());
            Console.WriteLine("  groups " + a.GetGroupsCount() + " (with members " + a.GetGroupsWithUsersCount() + ")");
            Console.WriteLine("  printers " + a.GetPrinterCount() + ", exchange servers " + a.GetExchangeServerCount() + ", time servers " + a.GetTimeServerCount());
            Console.WriteLine("  shares " + a.GetNetworkSharesCount() + ", applications " + a.GetApplicationsCount());
            Console.WriteLine("  non-AD hosts " + a.GetNonAdServerCount() + ", web servers " + a.GetWebPortsCount() + ", insecure ports " + a.GetInsecurePortCount());
            return 0;
        }
    }
}
