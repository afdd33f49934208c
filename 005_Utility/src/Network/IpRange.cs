/*
 * Lists, as dotted strings, the IPv4 addresses lying between a start and an end address with both
 * ends left out, and maps a few netmask strings to prefix lengths. The constructor stores both
 * ends and builds RangeList at once, so later changes to Start or End leave RangeList as it was
 * until BuildIpPingList is called again.
 */
using System.Collections.Generic;
using System.Net;

namespace Utility.Network
{
    public class IpRange
    {
        IPAddress _start;
        IPAddress _end;
        List<string> _rangeList;

        public System.Net.IPAddress Start
        {
            get { return _start; }
            set { _start = value; }
        }
        public System.Net.IPAddress End
        {
            get { return _end; }
            set { _end = value; }
        }
        public List<string> RangeList
        {
            get { return _rangeList; }
            set { _rangeList = value; }
        }

        public IpRange(IPAddress startIp, IPAddress endIp)
        {
            _start = startIp;
            _end = endIp;
            _rangeList = BuildIpPingList();
        }

        // list the addresses lying between start and end
        public List<string> BuildIpPingList()
        {
            List<string> addresses = new List<string>();

            // The +1 and the strict < below keep both ends out of the list; when the two converted
            // values are equal or one apart, the list comes back empty.
            uint start = NetUtilities.IpToUint(_start.GetAddressBytes()) + 1;
            uint end = NetUtilities.IpToUint(_end.GetAddressBytes());

            while (start < end)
            {
                IPAddress ip = new IPAddress(NetUtilities.ReverseBytesArray(start));
                addresses.Add(ip.ToString());
                start++;
            }

            return addresses;
        }

        public static int NetmaskToBits(string netmask)
        {
            // doesn't work for netmasks shorter than /24. ok for ping
            if (netmask == "255.255.255.0") return 24;

            else if (netmask == "255.255.255.128") return 25;

            else if (netmask == "255.255.255.192") return 26;

            else if (netmask == "255.255.255.224") return 27;

            else if (netmask == "255.255.255.240") return 28;

            else if (netmask == "255.255.255.248") return 29;

            else if (netmask == "255.255.255.252") return 30;

            else if (netmask == "255.255.255.254") return 31;

            else return -1;
        }


    }
}
