/*
 * Reads a computer name from the command-line arguments, has a ComputerWorker collect that
 * machine's inventory, and prints all of it to the console. TestComputer needs the -computer
 * value, sets the worker's Name and calls GetData before it prints anything. ComputerInfoToStdout
 * only reads what the worker already holds, so it shows nothing useful on a worker whose GetData
 * has not run. The output comes in a fixed order: the single-value fields, then shares with their
 * trustees and folder securities, disks, memory banks, CPUs, slots, NICs, the OS, apps, security
 * products, Windows Firewall flags and services.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Utility;
using SnmpSharpNet;
using System.Timers;
using NetworkDetectiveHelper;
using System.DirectoryServices;

namespace NetworkDetective2Dll
{
    static class Tests
    {
        /// <summary>
        /// Stops at the first missing-argument check, so nothing is queried unless a computer name
        /// is given.
        /// </summary>
        public static void TestComputer(string[] args)
        {
            List<string> argsList = new List<string>(args);
            // The empty-string default passed here is what the check below treats as a missing
            // flag.
            string computerName = MyUtility.ArgGetString(argsList, "-computer", "");
            if (computerName == "")
            {
                Console.WriteLine("Missing -computer flag.");
                return;
            }

            // The worker is filled in place by GetData, and the same instance is then passed to
            // the printer.
            ComputerWorker worker = new ComputerWorker();
            worker.Name = computerName;
            worker.GetData();

            ComputerInfoToStdout(worker);
        }

        /// <summary>
        /// Writes one indented block per collection. The format depends only on the worker's public
        /// fields and lists, so a renamed field on ComputerWorker or on the My* records breaks
        /// compilation here.
        /// </summary>
        public static void ComputerInfoToStdout(ComputerWorker cw)
        {
            Console.WriteLine("Computer Name: " + cw.Name);
            Console.WriteLine("IP Addresses: " + cw.IpAddresses);

            Console.WriteLine("DNS Entries: " + cw.DnsEntries);
            Console.WriteLine("Operating Systems: " + cw.Os);
            Console.WriteLine("Last Logon: " + cw.LastLogon);
            Console.WriteLine("CPU: " + cw.Cpu);
            Console.WriteLine("RAM: " + cw.Ram);

            Console.WriteLine("System Eventlog: " + cw.EventLogSystem);
            Console.WriteLine("Application Eventlog: " + cw.EventLogApp);
            Console.WriteLine("Scheduled Tasks: " + cw.SchedTasks);
            Console.WriteLine("AutoUpdate Notification Level: " + cw.WinUpdate);
            Console.WriteLine("Windows Key: " + cw.WindowsKey);

            Console.WriteLine("Service Tag: " + cw.ServiceTag);
            Console.WriteLine("Make/Model: " + cw.MakeModel);
            Console.WriteLine("CPU Count: " + cw.CpuCount);
            Console.WriteLine("CPU Core Count: " + cw.CpuCoreCount);
            Console.WriteLine("Processor Name String: " + cw.ProcessorName);

            // A 1-based counter with post-increment: the first share prints as "Share 1" and the
            // counter then becomes 2. It is reset before each numbered section below.
            int shareCount = 1;
            Console.WriteLine("Network Shares:");
            foreach (MyNetworkShare myNetworkShare in cw.Shares)
            {
                Console.WriteLine("   Share " + shareCount++ + ":");
                Console.WriteLine("      Name: " + myNetworkShare.name);
                Console.WriteLine("      Type: " + myNetworkShare.type);
                Console.WriteLine("      Path: " + myNetworkShare.path);

                Console.WriteLine("      Trustees: ");
                // Trustees and folder securities are printed under the share they belong to, so an
                // empty list prints only its heading.
                foreach (MyTrustee myTrustee in myNetworkShare.trusteeList)
                {
                    Console.WriteLine("         Trustee: " + myTrustee.name);
                    Console.WriteLine("            Access Mask: " + myTrustee.accessMask);
                    Console.WriteLine("            ACE Type:    " + myTrustee.aceType);
                }
                Console.WriteLine("      Folder Securities: ");
                foreach (MyFolderSecurity myFolderSecurity in myNetworkShare.folderSecurityList)
                {
                    Console.WriteLine("         Identity: " + myFolderSecurity.identity);
                    Console.WriteLine("            Rights: " + myFolderSecurity.rights);
                    Console.WriteLine("            Type:   " + myFolderSecurity.type);
                    Console.WriteLine("            Error:  " + myFolderSecurity.error);
                }
            }

            // Reset so disk numbering starts again at 1 and does not continue from the share
            // count.
            shareCount = 1;
            Console.WriteLine("Disks:");
            foreach (MyDisk myDisk in cw.Disks)
            {
                Console.WriteLine("   Disk " + shareCount++ + ":");
                Console.WriteLine("      Drive: " + myDisk.drive);
                Console.WriteLine("      Total GB: " + myDisk.totalGB);
                Console.WriteLine("      Available GB: " + myDisk.availGB);
            }

            shareCount = 1;
            Console.WriteLine("Memory Banks:");
            foreach (MyMemoryBank myMemoryBank in cw.MemoryBanks)
            {
                Console.WriteLine("   Bank " + shareCount++ + ":");
                Console.WriteLine("      Name:      " + myMemoryBank.name);
                Console.WriteLine("      Available: " + myMemoryBank.available);
                Console.WriteLine("      Detail:    " + myMemoryBank.detail);
                Console.WriteLine("      Size:      " + myMemoryBank.size);
                Console.WriteLine("      Speed:     " + myMemoryBank.speed);
            }

            // CPUs and system slots are labelled by their own name rather than by a running
            // number.
            Console.WriteLine("CPUs:");
            foreach (MyCpu myCpu in cw.Cpus)
            {
                Console.WriteLine("   " + myCpu.name + ":");
                Console.WriteLine("      Tag:   " + myCpu.tag);
                Console.WriteLine("      Cores: " + myCpu.cores);
            }

            Console.WriteLine("System Slots:");
            foreach (MySystemSlot mySystemSlot in cw.SystemSlots)
            {
                Console.WriteLine("   " + mySystemSlot.name + ":");
                Console.WriteLine("      Slot:   " + mySystemSlot.slot);
                Console.WriteLine("      Status: " + mySystemSlot.status);
                Console.WriteLine("      Usage:  " + mySystemSlot.usage);
            }

            shareCount = 1;
            Console.WriteLine("NICs:");
            foreach (MyNic myNic in cw.Nics)
            {
                Console.WriteLine("   NIC " + shareCount++ + ":");
                Console.WriteLine("      Caption:      " + myNic.caption);
                Console.WriteLine("      IP Addresses: " + myNic.ipAddresses);
                Console.WriteLine("      MAC Address:  " + myNic.macAddress);
                Console.WriteLine("      Service Name: " + myNic.serviceName);
            }

            // OperatingSystem is read field by field, so a null OperatingSystem throws here and
            // the sections after it are not printed.
            Console.WriteLine("Operating System:");
            Console.WriteLine("  Caption:        " + cw.OperatingSystem.caption);
            Console.WriteLine("  DEP:            " + cw.OperatingSystem.dep);
            Console.WriteLine("  Manufacturer:   " + cw.OperatingSystem.manufacturer);
            Console.WriteLine("  OS Version:     " + cw.OperatingSystem.osVersion);
            Console.WriteLine("  System Dir:     " + cw.OperatingSystem.systemDir);
            Console.WriteLine("  Window Dir:     " + cw.OperatingSystem.windowsDir);
            Console.WriteLine("  Virtual Memory: " + cw.OperatingSystem.virtualMemory);

            Console.WriteLine("Apps:");

            // The cast requires Apps' enumerator to be an IDictionaryEnumerator, otherwise it
            // throws InvalidCastException. Entries print as "key --> value" in the dictionary's
            // own enumeration order, not sorted.
            IDictionaryEnumerator en = (IDictionaryEnumerator)cw.Apps.GetEnumerator();
            while (en.MoveNext())
            {
                Console.WriteLine("   " + en.Key.ToString() + " --> " + en.Value.ToString());
            }

            Console.WriteLine("AntiVirus Products:");
            // Counts printed products from 1. It is still 1 after an empty list, which triggers
            // the "None" line; two products leave it at 3, so no "None" line is printed.
            int limit = 1;

            foreach (MySecurityCenter sc in cw.securityCenter.antiVirusList)
            {
                MySecurityCenter mysc = (MySecurityCenter)sc;
                Console.WriteLine("   Name: " + mysc.Name);
                Console.WriteLine("      Type:              " + mysc.Type);
                Console.WriteLine("      Exe Path:          " + mysc.ExePath);
                Console.WriteLine("      Is Enabled:        " + mysc.IsEnabled);
                Console.WriteLine("      Up-To-Date:        " + mysc.UpToDate);
                limit++;
            }
            if (limit == 1) Console.WriteLine("   None");

            // Reset for each product list so that "None" reflects only that list.
            limit = 1;
            Console.WriteLine("AntiSpyware Products:");
            foreach (MySecurityCenter sc in cw.securityCenter.antiSpywareList)
            {
                MySecurityCenter mysc = (MySecurityCenter)sc;
                Console.WriteLine("   Name: " + mysc.Name);
                Console.WriteLine("      Type:              " + mysc.Type);
                Console.WriteLine("      Exe Path:          " + mysc.ExePath);
                Console.WriteLine("      Is Enabled:        " + mysc.IsEnabled);
                Console.WriteLine("      Up-To-Date:        " + mysc.UpToDate);
                limit++;
            }
            if (limit == 1) Console.WriteLine("   None");

            limit = 1;
            Console.WriteLine("Firewall Products:");
            foreach (MySecurityCenter sc in cw.securityCenter.firewallList)
            {                
                MySecurityCenter mysc = (MySecurityCenter)sc;
                Console.WriteLine("   Name: " + mysc.Name);
                Console.WriteLine("      Type:              " + mysc.Type);
                Console.WriteLine("      Exe Path:          " + mysc.ExePath);
                Console.WriteLine("      Is Enabled:        " + mysc.IsEnabled);
                Console.WriteLine("      Up-To-Date:        " + mysc.UpToDate);
                limit++;
            }
            if (limit == 1) Console.WriteLine("   None");

            // These flags start false in the SecurityCenter constructor and only turn true when a
            // registry read finds the firewall, so "False" can also mean the value could not be
            // read.
            Console.WriteLine("Windows Firewall:");
            Console.WriteLine("   Installed:      " + cw.securityCenter.windowsFirewallInstalled);
            Console.WriteLine("   On for Domain:  " + cw.securityCenter.windowsFirewallDomainOn);
            Console.WriteLine("   On for Private: " + cw.securityCenter.windowsFirewallPrivateOn);
            Console.WriteLine("   On for Public:  " + cw.securityCenter.windowsFirewallPublicOn);


            limit = 1;
            Console.WriteLine("Services:");
            // Each service prints on one line as name;displayName;startName. An empty list prints
            // only the heading, with no "None" line.
            foreach (MyService myService in cw.Services)
            {
                Console.WriteLine("   " + myService.name + ";" + myService.displayName + ";" + myService.startName);
            }
        }

        /// <summary>
        /// Only starts Domains.GetData and prints nothing itself.
        /// </summary>
        public static void RunOuTest()
        {
             Domains.GetData();
        }  
    }
}
