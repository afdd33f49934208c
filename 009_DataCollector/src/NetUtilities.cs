/*
 * Finds the IPv4 subnet of every local interface address, expands each subnet into the host
 * addresses to ping, and validates and counts addresses given as text. BuildIpRangeList turns each
 * address and mask into a network and a broadcast address. The IpRange constructor then
 * immediately lists the addresses strictly between the two. Arithmetic is done on big-endian uints
 * from ipToUint, and reverseBytesArray converts them back into the form IPAddress(long) reads.
 * Mask strings become prefix lengths through exact lookup, and any mask outside the table drops
 * that interface address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;

namespace DataCollector
{
/// <summary>
/// RangeList is built once, in the constructor. Setting Start or End later does not rebuild it.
/// </summary>
public class IpRange
{
    private IPAddress _start;
    public IPAddress Start
    {
        get { return _start; }
        set { _start = value; }
    }
    private IPAddress _end;
    public IPAddress End
    {
        get { return _end; }
        set { _end = value; }
    }
    private List<string> _rangeList;
    public List<string> RangeList
    {
        get {return _rangeList;}
        set{_rangeList = value;}
    }

    public IpRange(IPAddress startIp, IPAddress endIp)
    {
        _start = startIp;
        _end = endIp;
        _rangeList = BuildIpPingList();
    }

    public List<string> BuildIpPingList()
    {
        List<string> ipPingList = new List<string>();
        uint tmpStart = NetUtilities.ipToUint(_start.GetAddressBytes()) + 1;
        uint tmpEnd = NetUtilities.ipToUint(_end.GetAddressBytes());
        while (tmpStart < tmpEnd)
        {
            IPAddress ipAddr = new IPAddress(NetUtilities.reverseBytesArray(tmpStart));
            ipPingList.Add(ipAddr.ToString());
            tmpStart++;
        }

        return ipPingList;
    }

    /// <summary>
    /// Maps only the exact masks for /24 to /31 and returns -1 for every other string.
    /// </summary>
    public static int NetmaskToBits(string netmask)
    {
        if (netmask == "255.255.255.0")
            return 24;

        if (netmask == "255.255.255.128")
            return 25;

        if (netmask == "255.255.255.192")
            return 26;

        if (netmask == "255.255.255.224")
            return 27;

        if (netmask == "255.255.255.240")
            return 28;

        if (netmask == "255.255.255.248")
            return 29;

        if (netmask == "255.255.255.252")
            return 30;

        if (netmask == "255.255.255.254")
            return 31;

        return -1;
    }
}


static class NetUtilities
{
    /// <summary>
    /// Returns one IpRange per distinct subnet across all interfaces. Interfaces are not filtered
    /// by status or type.
    /// </summary>
    public static List<IpRange> BuildIpRangeList()
    {
        List<IpRange> ipRanges = new List<IpRange>();
        NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < interfaces.Length; i++)
        {
            NetworkInterface thisInt = interfaces[i];
            IPInterfaceProperties ipIntProp = thisInt.GetIPProperties();

            foreach (UnicastIPAddressInformation uipi in ipIntProp.UnicastAddresses)
            {
                if (uipi.IPv4Mask != null)
                {
                    string netmask = uipi.IPv4Mask.ToString();
                    string ipAddr = uipi.Address.ToString();

                    IPAddress startIp = new IPAddress(1);
                    startIp = IPAddress.Parse(ipAddr);

                    int numBits = NetmaskToBits(netmask);
                    if (numBits == -1)
                        continue;

                    // For 24 bits, uint.MaxValue >> 24 is 0x000000FF and its complement is
                    // 0xFFFFFF00. Reversing the little-endian bytes from GetBytes gives
                    // 255,255,255,0, which is the same order as the address bytes.
                    uint subnet = ~(uint.MaxValue >> numBits);

                    byte[] ipBytes = startIp.GetAddressBytes();
                    byte[] maskBytes = BitConverter.GetBytes(subnet);
                    Array.Reverse(maskBytes);

                    byte[] tmpStartAddressBytes = new byte[ipBytes.Length];
                    byte[] tmpEndAddressBytes = new byte[ipBytes.Length];

                    for (int n = 0; n < ipBytes.Length; n++)
                    {
                        tmpStartAddressBytes[n] = (byte)(ipBytes[n] & maskBytes[n]);
                        tmpEndAddressBytes[n] = (byte)(ipBytes[n] | ~maskBytes[n]);
                    }

                    IPAddress startAddr = new IPAddress(tmpStartAddressBytes);
                    IPAddress endAddr = new IPAddress(tmpEndAddressBytes);
                    IpRange ipRange = new IpRange(startAddr, endAddr);
                    // Two addresses on one subnet, or one subnet on two interfaces, produce equal
                    // ranges. Only the first is kept, matched on both ends.
                    bool alreadyExists = false;
                    foreach (IpRange tmpr in ipRanges)
                    {
                        if (tmpr.Start.Address == ipRange.Start.Address && tmpr.End.Address == ipRange.End.Address)
                        {
                            alreadyExists = true;
                            break;
                        }
                    } 

                    if(!alreadyExists)
                        ipRanges.Add(ipRange);

                }
            }
        }

        return ipRanges;
    }

    /// <summary>
    /// Exact string lookup for the masks /8 through /31. Any other text, including non-contiguous
    /// masks, returns -1.
    /// </summary>
    public static int NetmaskToBits(string netmask)
    {
        if (netmask == "255.0.0.0")
            return 8;

        if (netmask == "255.128.0.0")
            return 9;

        if (netmask == "255.192.0.0")
            return 10;

        if (netmask == "255.224.0.0")
            return 11;

        if (netmask == "255.240.0.0")
            return 12;

        if (netmask == "255.248.0.0")
            return 13;

        if (netmask == "255.252.0.0")
            return 14;

        if (netmask == "255.254.0.0")
            return 15;

        if (netmask == "255.255.0.0")
            return 16;

        if (netmask == "255.255.128.0")
            return 17;

        if (netmask == "255.255.192.0")
            return 18;

        if (netmask == "255.255.224.0")
            return 19;

        if (netmask == "255.255.240.0")
            return 20;

        if (netmask == "255.255.248.0")
            return 21;

        if (netmask == "255.255.252.0")
            return 22;

        if (netmask == "255.255.254.0")
            return 23;

        if (netmask == "255.255.255.0")
            return 24;

        if (netmask == "255.255.255.128")
            return 25;

        if (netmask == "255.255.255.192")
            return 26;

        if (netmask == "255.255.255.224")
            return 27;

        if (netmask == "255.255.255.240")
            return 28;

        if (netmask == "255.255.255.248")
            return 29;

        if (netmask == "255.255.255.252")
            return 30;

        if (netmask == "255.255.255.254")
            return 31;

        return -1;
    }

    public static uint ipToUint(byte[] ipBytes)
    {
        System.ComponentModel.ByteConverter conv = new System.ComponentModel.ByteConverter();
        uint val = 0;
        int bc = 24;
        foreach (byte b in ipBytes)
        {
            if (val == 0)
            {
                val = (uint)((uint)conv.ConvertTo(b, typeof(uint)) << bc);
                bc -= 8;
            }
            else
            {
                if (bc >= 8)
                    val += (uint)((uint)conv.ConvertTo(b, typeof(uint)) << bc);
                else
                    val += (uint)((uint)conv.ConvertTo(b, typeof(uint)));
                bc -= 8;
            }
        }

        return val;
    }

    public static uint reverseBytesArray(uint ip)
    {
        byte[] ipBytes = BitConverter.GetBytes(ip);
        Array.Reverse(ipBytes);
        return (uint)BitConverter.ToInt32(ipBytes, 0);
    }

    public static bool IsValidIP(string addr)
    {
        if (string.IsNullOrEmpty(addr))
            return false;

        string IP4Pattern = @"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$";
        System.Text.RegularExpressions.Regex checkIP4 = new System.Text.RegularExpressions.Regex(IP4Pattern, System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.Singleline);

        return checkIP4.IsMatch(addr);
    }


    public static int GetIpCount(List<string> ipRangeList)
    {
        int ipCount = 0;
        foreach(string ipRange in ipRangeList)
        {
            string [] ips = ipRange.Split('-');
            if(ips.Length != 2)
            {
                continue;
            }
            int start = BitConverter.ToInt32(System.Net.IPAddress.Parse(ips[0].Trim()).GetAddressBytes(), 0);
            int end = BitConverter.ToInt32(System.Net.IPAddress.Parse(ips[1].Trim()).GetAddressBytes(), 0);


            IPAddress ip1 = new IPAddress(1);
            ip1 = System.Net.IPAddress.Parse(ips[0].Trim());
            IPAddress ip2 = new IPAddress(1);
            ip2 = System.Net.IPAddress.Parse(ips[1].Trim());
            uint startIp = ipToUint(ip1.GetAddressBytes());
            uint endIp = ipToUint(ip2.GetAddressBytes());

            while (startIp <= endIp)
            {
                ipCount++;
                if (startIp == endIp)
                    break;
                startIp++;
            }
        }


        return ipCount;
    }

    /// <summary>
    /// Counts one range the same way, returning 0 when the text does not split into exactly two
    /// parts.
    /// </summary>
    public static int GetIpCount(string ipRange)
    {
        int ipCount = 0;

        string [] ips = ipRange.Split('-');
        if(ips.Length != 2)
        {
            return 0;
        }

        int start = BitConverter.ToInt32(System.Net.IPAddress.Parse(ips[0].Trim()).GetAddressBytes(), 0);
        int end = BitConverter.ToInt32(System.Net.IPAddress.Parse(ips[1].Trim()).GetAddressBytes(), 0);

        IPAddress ip1 = new IPAddress(1);
        ip1 = System.Net.IPAddress.Parse(ips[0].Trim());
        IPAddress ip2 = new IPAddress(1);
        ip2 = System.Net.IPAddress.Parse(ips[1].Trim());
        uint startIp = ipToUint(ip1.GetAddressBytes());
        uint endIp = ipToUint(ip2.GetAddressBytes());
        string tmp = ip1.ToString() + "-" + ip2.ToString();

        while (startIp <= endIp)
        {
            ipCount++;
            if (startIp == endIp)
                break;
            startIp++;
        }

        return ipCount;
    }

    /// <summary>
    /// Returns the hardware address, as hex digits with no separators, of the first interface that
    /// is up, even if that address is empty. If no interface is up, it returns the first non-empty
    /// address, or "" when there is none.
    /// </summary>
    public static string GetMacAddress()
    {
        string macAddresses = "";

        NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < nics.Length; i++)
        {
            NetworkInterface tmpNic = nics[i];

            if (macAddresses == "")
                macAddresses = tmpNic.GetPhysicalAddress().ToString();

            if (tmpNic.OperationalStatus == OperationalStatus.Up)
            {
                macAddresses = tmpNic.GetPhysicalAddress().ToString();
                break;
            }
        }

        return macAddresses;
    }

}

}
