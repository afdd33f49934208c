/*
 * Checks the network assessment parser from XML to query results. Each test writes an XML
 * fragment, which Parse wraps in a Root element and reads with Parser.ParseXml, then checks the
 * counts and lookups that NetworkAssessment and Domain give. One large document covers the totals,
 * the non-AD marking of scan rows and the IP lookup. Separate tests cover whole-entry IP matching,
 * printer grouping with IP resolution, the thread culture after a failed parse, and computers or
 * groups that lack child elements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using NetworkAssessmentParser;
using Xunit;

namespace Tests
{
    public class NetworkAssessmentParserTests
    {
        static NetworkAssessment Parse(string rootContent)
        {
            // The fragment is encoded as UTF-8 bytes, and the two trailing strings are passed
            // through unchanged by every test.
            return Parser.ParseXml(Encoding.UTF8.GetBytes("<Root>" + rootContent + "</Root>"), "by", "for");
        }

        [Fact]
        public void ParsesDomainComputersAndCounts()
        {
            NetworkAssessment a = Parse(
                "<guid>g-1</guid><protocol>2</protocol><domains><domain><name>CORP</name><computers>" +
                "<computer><Computer_Name>PC01.corp.local</Computer_Name><IP_Addresses>10.0.0.10</IP_Addresses><Operating_Systems>Windows 10 Pro</Operating_Systems></computer>" +
                "<computer><Computer_Name>PC02.corp.local</Computer_Name><IP_Addresses>10.0.0.11</IP_Addresses><Operating_Systems>Windows 10 Pro</Operating_Systems></computer>" +
                "<computer><Computer_Name>SRV01.corp.local</Computer_Name><IP_Addresses>10.0.0.2</IP_Addresses><Operating_Systems>Windows Server 2019</Operating_Systems></computer>" +
                "</computers><users>" +
                "<user><User_Name>alice</User_Name><Enabled>enabled</Enabled></user><user><User_Name>bob</User_Name><Enabled>disabled</Enabled></user>" +
                "</users><groups>" +
                "<group><Group_Name>Staff</Group_Name><Members>Alice,Bob</Members></group><group><Group_Name>Empty</Group_Name><Members></Members></group>" +
                "</groups><printers><printer><name>Front</name><server>PRN01</server></printer></printers></domain></domains>" +
                "<network><row><hostname>x</hostname><ip>10.0.0.10</ip></row><row><hostname>pc02</hostname><ip>10.9.9.9</ip></row>" +
                "<row><hostname>web01</hostname><ip>10.0.0.20</ip><port><number>23</number><status>listening</status></port></row></network>");

            Assert.Equal("g-1", a.Guid);
            Assert.Equal(2, a.Protocol);
            Domain d = Assert.Single(a.Domains);
            Assert.Equal("CORP", d.Name);
            // Computers keep the order of their elements in the document.
            Assert.Equal(new[] { "PC01.corp.local", "PC02.corp.local", "SRV01.corp.local" }, d.Computers.ConvertAll(c => c.Name));
            Assert.Equal(3, a.GetComputersCount());
            // Two computers share the "Windows 10 Pro" text, so that key counts 2.
            Assert.Equal(2, a.GetOperatingSystemCounts()["Windows 10 Pro"]);
            Assert.Equal(1, a.GetOperatingSystemCounts()["Windows Server 2019"]);
            Assert.Equal(1, a.GetEnabledUsersCount());
            Assert.Equal(1, a.GetDisabledUsersCount());
            Assert.Equal(2, a.GetGroupsCount());
            // Staff lists members and Empty has an empty Members element, so only Staff counts.
            Assert.Equal(1, a.GetGroupsWithUsersCount());
            Assert.Equal(1, a.GetPrinterCount());
            // Only web01's port 23, marked listening, is counted.
            Assert.Equal(1, a.GetInsecurePortCount());
            // SetNonAD: known by IP, known by first hostname label, unknown.
            Assert.Equal(new[] { "False", "False", "True" }, a.ScanRecords.ConvertAll(r => r.NonAd));
            // Only web01's row was marked True above, so the count is 1.
            Assert.Equal(1, a.GetNonAdServerCount());
            // Same, not Equal: the lookup must return the Computer object held in the domain's
            // list, here SRV01, the third computer.
            Assert.Same(d.Computers[2], a.GetComputerByIp("10.0.0.2"));
        }

        [Fact]
        public void GetComputerByIpMatchesWholeEntriesOnly()
        {
            Computer first = new Computer { Name = "A", IpAddresses = "10.0.0.10,10.0.0.1" };
            Computer second = new Computer { Name = "B", IpAddresses = "11.1.1.1" };
            Domain d = new Domain { Computers = new List<Computer> { first, second } };

            // IpAddresses is a comma-separated list, and each of its entries can match.
            Assert.Same(first, d.GetComputerByIp("10.0.0.10"));
            Assert.Same(first, d.GetComputerByIp("10.0.0.1"));
            Assert.Same(second, d.GetComputerByIp("11.1.1.1"));
            Assert.Null(d.GetComputerByIp("1.1.1.1"));
            // A prefix shared by both of the first computer's entries gives null.
            Assert.Null(d.GetComputerByIp("10.0.0"));
        }

        [Fact]
        public void GetAllPrintersGroupsByDomainAndFindsIps()
        {
            NetworkAssessment a = Parse(
                "<domains><domain><name>Corp</name><computers>" +
                "<computer><Computer_Name>PC01</Computer_Name><IP_Addresses>10.0.0.10</IP_Addresses><printers>" +
                "<printer><name>Shared</name><server>PC02</server></printer><printer><name>Microsoft XPS Document Writer</name><server>PC01</server></printer>" +
                "</printers></computer>" +
                "<computer><Computer_Name>PC02.corp.local</Computer_Name><IP_Addresses>10.0.0.11</IP_Addresses></computer>" +
                "</computers><printers><printer><name>Front</name><server>prn01</server></printer></printers>" +
                "<dnsArecords><row><hostname>PRN01.corp.local</hostname><ip>10.0.0.50</ip></row></dnsArecords></domain></domains>" +
                "<network><row><hostname>lab-prn</hostname><ip>10.0.0.60</ip><sysDescr>Laser</sysDescr><printer><name>Lab</name></printer></row></network>");

            // The XPS printer on PC01 is excluded by the "xps" filter, although its name is in
            // upper case.
            Dictionary<string, List<Printer>> printers = a.GetAllPrinters(new[] { "xps" });

            // The keys are checked in order, and the domain name "Corp" appears upper-cased in
            // them.
            Assert.Equal(new[] { "CORP (from Active Directory)", "CORP (from WMI)", "Networked (from SNMP)" }, printers.Keys);
            // Front's server "prn01" is resolved through the DNS A record PRN01.corp.local,
            // matched on its first label regardless of case.
            Assert.Equal("10.0.0.50", Assert.Single(printers["CORP (from Active Directory)"]).Ip);
            // Shared's server PC02 is resolved to the IP of the computer PC02.corp.local.
            Assert.Equal("10.0.0.11", Assert.Single(printers["CORP (from WMI)"]).Ip);
            Printer lab = Assert.Single(printers["Networked (from SNMP)"]);
            // A network row with a printer becomes a printer with the row's ip, hostname and
            // sysDescr.
            Assert.Equal(new[] { "10.0.0.60", "lab-prn", "Laser" }, new[] { lab.Ip, lab.Server, lab.Comment });
        }

        [Fact]
        public void CultureIsRestoredWhenParsingThrows()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            // Invariant culture is set so that a culture left behind by the parse (fr-FR) would be
            // told apart from the one the test set.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // The text "x" cannot be read as the numeric protocol.
                Assert.Throws<FormatException>(() => Parse("<culture>fr-FR</culture><protocol>x</protocol>"));
                Assert.Equal(CultureInfo.InvariantCulture, Thread.CurrentThread.CurrentCulture);
            }
            finally
            {
                // Puts back the test runner's culture, whatever the asserts did.
                Thread.CurrentThread.CurrentCulture = before;
            }
        }

        [Fact]
        public void ComputerAndGroupWithoutElementsDoNotCrashQueries()
        {
            NetworkAssessment a = Parse(
                "<domains><domain><name>CORP</name><computers><computer><Computer_Name>PC01</Computer_Name></computer></computers>" +
                "<groups><group><Group_Name>NoMembers</Group_Name></group></groups></domain></domains>" +
                "<network><row><hostname>other</hostname><ip>10.0.0.5</ip></row></network>");

            // With no computer IPs to match and no hostname "other", the row is marked as not in
            // AD.
            Assert.Equal("True", Assert.Single(a.ScanRecords).NonAd);
            // The computer without an Operating_Systems element still gets a single key, counted
            // once.
            Assert.Equal(1, Assert.Single(a.GetOperatingSystemCounts()).Value);
            Assert.Equal(0, a.GetGroupsWithUsersCount());
            // A computer with no IP_Addresses element is passed over instead of throwing.
            Assert.Null(a.GetComputerByIp("10.0.0.5"));
        }
    }
}
