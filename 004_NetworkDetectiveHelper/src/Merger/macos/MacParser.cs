/*
 * Turns the plain-text report of a Mac scan into a MacComputer. Parse runs a fixed sequence of
 * parsers over the same buffer. Single values are pulled from the whole text by label. Network
 * cards, memory banks, firewall settings and applications are first cut out with GetSection, so
 * that shared labels like 'Type:' match only inside their own block. Every parser writes straight
 * into the one MacComputer.
 */
using System;

namespace NetworkDetectiveHelper.Merger.macos
{
    static class MacParser
    {
        public static MacComputer Parse(string buf)
        {
            MacComputer computer = new MacComputer();

            // An exception in one parser skips every parser after it. The partly filled computer
            // is still returned, and the error goes only to the console.
            try
            {
                computer.runDate = NdHelper.GetStringBetween(buf, "Run Date:", "\n").Trim();
                ParseHardware(computer, buf);
                ParseSoftware(computer, buf);
                ParseDiagnostics(computer, buf);
                ParseNetwork(computer, buf);
                ParseMemory(computer, buf);
                ParseFirewall(computer, buf);
                ParseApps(computer, buf);
                ParseDf(computer, buf);
                ParseLast(computer, buf);
                ParseResolvConf(computer, buf);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return computer;
        }

        /// <summary>
        /// Every label here is matched against the whole report rather than a section, and each
        /// value is trimmed.
        /// </summary>
        public static void ParseHardware(MacComputer computer, string buf)
        {
            computer.hardware.modelName = NdHelper.GetStringBetween(buf, "Model Name:", "\n").Trim();
            computer.hardware.modelIdentifier = NdHelper.GetStringBetween(buf, "Model Identifier:", "\n").Trim();
            computer.hardware.processorName = NdHelper.GetStringBetween(buf, "Processor Name:", "\n").Trim();
            computer.hardware.processorSpeed = NdHelper.GetStringBetween(buf, "Processor Speed:", "\n").Trim();
            computer.hardware.numberOfProcessors = NdHelper.GetStringBetween(buf, "Number of Processors:", "\n").Trim();
            computer.hardware.totalNumberOfCores = NdHelper.GetStringBetween(buf, "Total Number of Cores:", "\n").Trim();
            computer.hardware.l2Cach = NdHelper.GetStringBetween(buf, "L2 Cache:", "\n").Trim();
            computer.hardware.memory = NdHelper.GetStringBetween(buf, "Memory:", "\n").Trim();
            computer.hardware.busSpeed = NdHelper.GetStringBetween(buf, "Bus Speed:", "\n").Trim();
            computer.hardware.bootROMVersion = NdHelper.GetStringBetween(buf, "Boot ROM Version:", "\n").Trim();
            computer.hardware.smcVersion = NdHelper.GetStringBetween(buf, "SMC Version (system):", "\n").Trim();
            // The '(system)' suffix keeps this from matching the per-bank 'Serial Number:' lines
            // that ParseMemory reads.
            computer.hardware.serialNumber = NdHelper.GetStringBetween(buf, "Serial Number (system):", "\n").Trim();
            computer.hardware.hardwareUUID = NdHelper.GetStringBetween(buf, "Hardware UUID:", "\n").Trim();
        }
        public static void ParseSoftware(MacComputer computer, string buf)
        {
            computer.software.systemVersion = NdHelper.GetStringBetween(buf, "System Version:", "\n").Trim();
            computer.software.kernelVersion = NdHelper.GetStringBetween(buf, "Kernel Version:", "\n").Trim();
            computer.software.bootVolume = NdHelper.GetStringBetween(buf, "Boot Volume:", "\n").Trim();
            computer.software.bootMode = NdHelper.GetStringBetween(buf, "Boot Mode:", "\n").Trim();
            computer.software.computerName = NdHelper.GetStringBetween(buf, "Computer Name:", "\n").Trim();
            computer.software.userName = NdHelper.GetStringBetween(buf, "User Name:", "\n").Trim();
            computer.software.secureVirtualMemory = NdHelper.GetStringBetween(buf, "Secure Virtual Memory:", "\n").Trim();
            computer.software.sixtyFourBitKernelAndExtensions = NdHelper.GetStringBetween(buf, "64-bit Kernel and Extensions:", "\n").Trim();
        }
        /// <summary>
        /// Both labels are matched against the whole report rather than a section.
        /// </summary>
        public static void ParseDiagnostics(MacComputer computer, string buf)
        {
            computer.diagnostics.lastRun = NdHelper.GetStringBetween(buf, "Last Run:", "\n").Trim();
            computer.diagnostics.result = NdHelper.GetStringBetween(buf, "Result:", "\n").Trim();
        }

        public static void ParseNetwork(MacComputer computer, string buf)
        {
            // Walks the Network section as a state machine. A 'Type:' line stores the current card
            // and opens a new one, and the labelled lines after it fill that card. Lines before
            // the first 'Type:' are ignored because nc is still null. GetSection trims lines and
            // drops blank ones, so the only empty element is the one after the final newline.
            string section = GetSection(buf, "Network");
            MacNetwork nc = null;
            string[] lines = section.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("Type:"))
                {
                    if (nc != null) computer.networkList.Add(nc);
                    nc = new MacNetwork();
                    nc.type = NdHelper.GetStringAfter(line, "Type:").Trim();
                } 
                else if (nc != null && line.StartsWith("Hardware:"))
                {
                    nc.hardware = NdHelper.GetStringAfter(line, "Hardware:").Trim();
                }
                else if (nc != null && line.StartsWith("BSD Device Name:"))
                {
                    nc.bsdDeviceName = NdHelper.GetStringAfter(line, "BSD Device Name:").Trim();
                }
                else if (nc != null && line.StartsWith("Has IP Assigned:"))
                {
                    nc.hasIpAssigned = NdHelper.GetStringAfter(line, "Has IP Assigned:").Trim();
                }
                else if (nc != null && line.StartsWith("MAC Address:"))
                {
                    nc.ethernetMacAddress = NdHelper.GetStringAfter(line, "MAC Address:").Trim();
                }
                else if (nc != null && line.StartsWith("IPv4:"))
                {
                    // Consumes the indented IPv4 details. The first pass re-reads the 'IPv4:' line
                    // itself, which matches no branch.
                    for (; i < lines.Length; i++)
                    {
                        line = lines[i].Trim();
                        if (line.StartsWith("Type:"))
                        {
                            // Steps back one line so that the outer loop's increment lands on this
                            // 'Type:' line and starts the next card instead of skipping it.
                            i--;
                            break;
                        }
                        else if (line == "" || line.StartsWith("IPv6:"))
                        {
                            // The outer increment then moves past this line. IPv6 'Addresses:'
                            // lines that follow reach the outer loop, which has no branch for
                            // them, while a later 'MAC Address:' is still recorded there.
                            break;
                        }
                        else if (line.StartsWith("Addresses:"))
                            nc.ipV4Addresses = NdHelper.GetStringAfter(line, "Addresses:").Trim();
                        else if (line.StartsWith("Configuration Method:"))
                            nc.ipV4ConfigurationMethod = NdHelper.GetStringAfter(line, "Configuration Method:").Trim();
                        else if (line.StartsWith("Interface Name:"))
                            nc.ipV4InterfaceName = NdHelper.GetStringAfter(line, "Interface Name:").Trim();
                        else if (line.StartsWith("Router:"))
                            nc.ipV4Router = NdHelper.GetStringAfter(line, "Router:").Trim();
                        else if (line.StartsWith("Subnet Masks:"))
                            nc.ipV4SubnetMasks = NdHelper.GetStringAfter(line, "Subnet Masks:").Trim();
                        else if (nc != null && line.StartsWith("MAC Address:"))
                        {
                            nc.ethernetMacAddress = NdHelper.GetStringAfter(line, "MAC Address:").Trim();
                        }
                    }
                }
                else if (line == "")
                {
                    // This branch is reached only for the final empty element. Clearing nc stops
                    // the check after the loop from adding the same card a second time.
                    if (nc != null) computer.networkList.Add(nc);
                    nc = null;
                }
            }
            // Stores the card still open at the end, which happens when the IPv4 loop consumed the
            // final empty line.
            if (nc != null) computer.networkList.Add(nc);
        }

        public static void ParseMemory(MacComputer computer, string buf)
        {
            // Uses the same state machine as ParseNetwork, over the Memory section. A line
            // starting with 'BANK' stores the previous bank and opens a new one, named by
            // GetStringBefore up to the colon. Field lines before the first bank are ignored.
            string section = GetSection(buf, "Memory");
            MacMemoryBank mbnk = null;
            foreach (var line0 in section.Split('\n'))
            {
                string line = line0.Trim();
                if (line.StartsWith("BANK"))
                {
                    if (mbnk != null) computer.memoryBankList.Add(mbnk);
                    mbnk = new MacMemoryBank();
                    mbnk.name = NdHelper.GetStringBefore(line, ":").Trim();
                }
                else if (mbnk != null && line.StartsWith("Manufacturer:"))
                {
                    mbnk.manufacturer = NdHelper.GetStringAfter(line, "Manufacturer:").Trim();
                }
                else if (mbnk != null && line.StartsWith("Part Number:"))
                {
                    mbnk.partNumber = NdHelper.GetStringAfter(line, "Part Number:").Trim();
                }
                else if (mbnk != null && line.StartsWith("Serial Number:"))
                {
                    mbnk.serialNumber = NdHelper.GetStringAfter(line, "Serial Number:").Trim();
                }
                else if (mbnk != null && line.StartsWith("Size:"))
                {
                    mbnk.size = NdHelper.GetStringAfter(line, "Size:").Trim();
                }
                else if (mbnk != null && line.StartsWith("Speed:"))
                {
                    mbnk.speed = NdHelper.GetStringAfter(line, "Speed:").Trim();
                }
                else if (mbnk != null && line.StartsWith("Status:"))
                {
                    mbnk.status = NdHelper.GetStringAfter(line, "Status:").Trim();
                }
                else if (mbnk != null && line.StartsWith("Type:"))
                {
                    mbnk.type = NdHelper.GetStringAfter(line, "Type:").Trim();
                }
            }
            // Stores the last bank; each earlier bank was stored when the next 'BANK' line
            // appeared.
            if (mbnk != null) computer.memoryBankList.Add(mbnk);
        }

        /// <summary>
        /// Returns a mac section. Example: Memory:
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="section"></param>
        /// <returns></returns>
        public static string GetSection(string buf, string section)
        {
            try {
                string retval = "";
                // A colon is appended when missing, so "Memory" and "Memory:" look up the same
                // header.
                if (!section.EndsWith(":")) section += ":";
                string[] lines = buf.Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].Trim();
                    // The whole trimmed line must equal the header, ignoring case, so a labelled
                    // value like 'Memory: 8 GB' does not start the section. Only the first
                    // matching header is used.
                    if (line.ToLower() == section.ToLower())
                    {
                        // Example: "Firewall:\n  Mode: On\n\n  Stealth Mode: No\nApplications:"
                        // yields "Mode: On", a newline, then "Stealth Mode: No" and a newline. The
                        // blank line is skipped, and the unindented 'Applications:' ends the
                        // section.
                        for (int j = i + 1; j < lines.Length; j++)
                        {
                            string line2 = lines[j].Trim();
                            if (line2 == "")
                            {
                                continue;
                            }
                            // Only a leading space counts as indentation; a line starting with a
                            // tab ends the section.
                            if (!lines[j].StartsWith(" "))
                            {
                                break;
                            }
                            // Lines are joined with Environment.NewLine, so callers that split on
                            // '\n' must Trim to remove any '\r'.
                            retval += line2 + Environment.NewLine;
                        }
                        break;
                    }
                }
                return retval;
            } catch {} // Blank Macs have '' as section, stop the crash
            return "";
        }

        public static void ParseFirewall(MacComputer computer, string buf)
        {
            // Looking the labels up inside the Firewall section keeps 'Mode:' from matching 'Boot
            // Mode:' elsewhere in the report. Trim also removes any '\r' left by the section's
            // line endings.
            string section = GetSection(buf, "Firewall");
            computer.firewall.firewallLogging = NdHelper.GetStringBetween(section, "Firewall Logging:", "\n").Trim();
            computer.firewall.mode = NdHelper.GetStringBetween(section, "Mode:", "\n").Trim();
            computer.firewall.stealthMode = NdHelper.GetStringBetween(section, "Stealth Mode:", "\n").Trim();
        }

        public static void ParseApps(MacComputer computer, string buf)
        {
            // Each app is read as a name line ending in a colon, then 'Version:', then later
            // 'Location:'. For example, "MyTool:", "Version: 2.1", then "Location:
            // /Applications/MyTool.app" gives the app name "MyTool", version "2.1" and that
            // location.
            string section = GetSection(buf, "Applications");
            string lastName = "";
            string lastVersion = "";
            string lastAppName = "";
            foreach (var line0 in section.Split('\n'))
            {
                string line = line0.Trim();
                if (line.StartsWith("Version:"))
                {
                    lastVersion = NdHelper.GetStringAfter(line, "Version:").Trim();
                    // lastName still holds the line just above the Version line, which is taken as
                    // the app's name line.
                    lastAppName = NdHelper.GetStringBefore(lastName, ":");
                } else if (line.StartsWith("Location:"))
                {
                    // Applications:
                    string location = NdHelper.GetStringAfter(line, "Location:").Trim();
                    // Only locations under /Applications/ are recorded. The name and version carry
                    // over to later Location lines until another 'Version:' line replaces them.
                    if (location.StartsWith("/Applications/"))
                    {
                        MacApp app = new MacApp();
                        app.name = lastAppName;
                        app.version = lastVersion;
                        app.location = location;
                        computer.appList.Add(app);
                    }
                }
                // Runs after the branches, so when a Version line is checked, lastName still holds
                // the line before it.
                if (!string.IsNullOrEmpty(line)) lastName = line;
            }
        }

        public static void ParseDf(MacComputer computer, string buf)
        {
            // The section starts right after the first 'Mounted on', so the rest of that header
            // line becomes its first line.
            string section = NdHelper.GetStringBetween(buf, "Mounted on", "Ifconfig Output:");

            // We expect lines like:
            // Mounted on    Size    Used   Avail Capacity iused               ifree %iused  Mounted on
            // /dev/disk0s2   398Gi  260Gi  137Gi    66% 68000661 4294967295    2%   /
            //                Size    Used  Avail Capacity  Mounted on
            // /dev/disk0s2  398Gi  260Gi  137Gi    66%    /
            // // bin/df -k 
            //               Size    Used   Avail   Capacity  Mounted on
            //  /dev/disk0s2  407498816 271540400 139446416    66%    /
            // Filesystem     1024-blocks Used Available Capacity Mounted on
            // /dev/disk0s2      417280276 271344296 139446416    66% /
            foreach (var line0 in section.Split('\n')) 
            {
                // Splits on spaces only and drops empty entries; tabs stay inside tokens.
                var parts = line0.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                // Header remnants have more than five tokens and no leading '/'. For example,
                // 'Size Used Avail Capacity iused ifree %iused Mounted on' has nine tokens, so it
                // is skipped before the column counts are checked. Lines with any count other than
                // 6 or 9, such as a mount path containing a space, are ignored.
                if (parts.Length > 5 && !parts[0].StartsWith("/")) {
                    // Not a mount
                    continue;
                } else if (parts.Length == 6)
                {
                    // /dev/disk0s2  398Gi  260Gi  137Gi    66%    /
                    MacMountPoint mp = new MacMountPoint();
                    mp.filesystem = parts[0];
                    // A -k style size such as '407498816' becomes "389". A Gi-suffixed size such
                    // as '398Gi' does not parse as an integer and becomes "0".
                    mp.totalGb = BytesToGbString(parts[1]);
                    mp.usedGb = BytesToGbString(parts[2]);
                    mp.availGb = BytesToGbString(parts[3]);
                    mp.capacity = parts[4];
                    mp.mountedOn = parts[5];
                    computer.mountPointList.Add(mp);
                } else if (parts.Length == 9)
                {
                    // Mounted on    Size    Used   Avail Capacity iused               ifree %iused  Mounted on
                    // /dev/disk0s2   398Gi  260Gi  137Gi    66% 68000661 4294967295    2%   /
                    MacMountPoint mp = new MacMountPoint();
                    mp.filesystem = parts[0];
                    mp.totalGb = BytesToGbString(parts[1]);
                    mp.usedGb = BytesToGbString(parts[2]);
                    mp.availGb = BytesToGbString(parts[3]);
                    mp.capacity = parts[4];
                    // Tokens 5 to 7 are inode columns and are not stored; the mount point is the
                    // ninth token.
                    mp.mountedOn = parts[8];
                    computer.mountPointList.Add(mp);
                }
            }
        }

        /// <summary>
        /// Converts a 1K-block count to whole gigabytes.
        /// Input can be 0.
        /// Returns "0" if error.
        /// </summary>
        /// <param name="strVal"></param>
        /// <returns></returns>
        public static string BytesToGbString(string strVal)
        {
            // TryParse leaves val at 0 on failure, so unparsable text returns "0" without reaching
            // the catch. Dividing by 1048576 turns 1K blocks into gigabytes. Math.Round rounds
            // halves to the even number, so exactly 2.5 gives 2, and the string has no decimals.
            try
            {
                Int64 val = 0;
                double gig = 0;
                Int64.TryParse(strVal, out val);
                gig = val / 1048576.0;
                gig = Math.Round(gig);
                return gig + "";
            }
            catch { }
            return "0";
        }

        public static void ParseLast(MacComputer computer, string buf)
        {
        }

        public static void ParseResolvConf(MacComputer computer, string buf)
        {
            // domain corp.example
            // nameserver 203.0.113.1
            string section = NdHelper.GetStringBetween(buf, "Resolv.conf:", "Hardware:").Trim();
            foreach (var line0 in section.Split('\n'))
            {
                var line = line0.Trim();
                var parts = line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2)
                {
                    if (parts[0].ToLower() == "domain") computer.resolvConf.domain = parts[1];
                    else if (parts[0].ToLower() == "nameserver")
                    {
                        computer.resolvConf.dnsServers.Add(parts[1]);
                    }
                }
            }
        }

    }

}
