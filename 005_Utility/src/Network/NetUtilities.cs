/*
 * Gathers IPv4 network facts for the local machine and for address strings. BuildIpRangeList turns
 * each interface address and its subnet mask into the first and last address of the subnet, using
 * NetmaskToBits to get the prefix length, and keeps one entry per distinct range. IpToUint packs
 * four address bytes into a number so that GetIpCount can count inclusive ranges written as
 * "start-end". The other helpers validate dotted IPv4 text, pick a MAC address and ping a host.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.ComponentModel;
using System.Net.NetworkInformation;


namespace Utility.Network
{
  public static class NetUtilities
  {
    public static List<IpRange> BuildIpRangeList()
    {
      List<IpRange> rangeList = new List<IpRange>();

      // Loop thru the network interfaces reported by the NetworkInterface.GetAllNetworkInterfaces method.
      foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
      {
        IPInterfaceProperties properties = networkInterface.GetIPProperties();

        // Loop thru the addresses associated with the network interface.
        foreach (UnicastIPAddressInformation unicast in properties.UnicastAddresses)
        {
          if (unicast.IPv4Mask != null)
          {
            // Get the label for the current network interface.
            String s = unicast.Address.ToString();
            String mask = unicast.IPv4Mask.ToString();
            IPAddress ipa = IPAddress.Parse(s);

            // Convert the subnet mask to its bit counterpart.  That is, translate
            // 255.255.255.0 to 24.
            int maskBits = NetmaskToBits(mask);

            if (maskBits == -1)
            {
              // Invalid subnet mask.
              continue;
            }

            // Create a bit mask based on the subnet mask.
            uint maskValue = ~(uint.MaxValue >> maskBits);

            // Get the byte array for the local address and the mask.
            byte[] addr = ipa.GetAddressBytes();
            // Example for 24 bits: uint.MaxValue >> 24 is 0x000000FF, which inverts to 0xFFFFFF00;
            // GetBytes gives 00 FF FF FF on a little-endian host, and the reverse below yields FF
            // FF FF 00.
            byte[] netmask = BitConverter.GetBytes(maskValue);

            // Reverse the byte arrays as the endianness for x86 is the opposite of that for IP addresses, which are in network (big-endian) order.
            Array.Reverse(netmask);

            // AND the netmask with the local address to get the starting address of the address range.
            // OR the inverted netmask with the local address to get the ending address of the address range.
            byte[] startingAddressBytes = new byte[addr.Length];
            byte[] endingAddressBytes = new byte[addr.Length];
            for (int i = 0; i < addr.Length; i++)
            {
              startingAddressBytes[i] = (byte)(addr[i] & netmask[i]);
              endingAddressBytes[i] = (byte)(addr[i] | ~(netmask[i]));
            }

            IPAddress startingAddress = new IPAddress(startingAddressBytes);
            IPAddress endingAddress = new IPAddress(endingAddressBytes);

            IpRange range = new IpRange(startingAddress, endingAddress);

            bool found = false;
            foreach (IpRange r in rangeList)
            {
              // Ranges are compared by their numeric Address values, so an interface that shares a
              // subnet with an earlier one adds no duplicate.
              if (r.Start.Address == range.Start.Address && r.End.Address == range.End.Address)
              {
                found = true;
                break;
              }
            }

            if (!found) rangeList.Add(range);
          }

        }
      }

      return rangeList;
    }

    /// <summary>
    /// Maps only contiguous dotted masks of 8 to 31 bits by exact string match; anything else,
    /// including extra spaces, returns -1.
    /// </summary>
    public static int NetmaskToBits(string netmask)
    {
      if (netmask == "255.0.0.0") return 8;
      else if (netmask == "255.128.0.0") return 9;
      else if (netmask == "255.192.0.0") return 10;
      else if (netmask == "255.224.0.0") return 11;
      else if (netmask == "255.240.0.0") return 12;
      else if (netmask == "255.248.0.0") return 13;
      else if (netmask == "255.252.0.0") return 14;
      else if (netmask == "255.254.0.0") return 15;
      else if (netmask == "255.255.0.0") return 16;
      else if (netmask == "255.255.128.0") return 17;
      else if (netmask == "255.255.192.0") return 18;
      else if (netmask == "255.255.224.0") return 19;
      else if (netmask == "255.255.240.0") return 20;
      else if (netmask == "255.255.248.0") return 21;
      else if (netmask == "255.255.252.0") return 22;
      else if (netmask == "255.255.254.0") return 23;
      else if (netmask == "255.255.255.0") return 24;
      else if (netmask == "255.255.255.128") return 25;
      else if (netmask == "255.255.255.192") return 26;
      else if (netmask == "255.255.255.224") return 27;
      else if (netmask == "255.255.255.240") return 28;
      else if (netmask == "255.255.255.248") return 29;
      else if (netmask == "255.255.255.252") return 30;
      else if (netmask == "255.255.255.254") return 31;
      else return -1;

    }

    public static uint IpToUint(byte[] ipBytes)
    {
      ByteConverter bConverter = new ByteConverter();
      uint ip = 0;
      int shift = 24;
      foreach (byte b in ipBytes)
      {
        if (ip == 0)
        {
          ip = (uint)(bConverter.ConvertTo(b, typeof(uint))) << shift;
          shift -= 8;
        }
        else
        {
          if (shift >= 8) ip += ((uint)(bConverter.ConvertTo(b, typeof(uint))) << shift);
          else ip += (uint)(bConverter.ConvertTo(b, typeof(uint)));
          shift -= 8;
        }
      }

      return ip;
    }

    /// <summary>
    /// Swaps the byte order of a 32-bit value, so 0x0A000005 becomes 0x0500000A; the int cast keeps
    /// the bits unchanged.
    /// </summary>
    public static uint ReverseBytesArray(uint ip)
    {
      byte[] bytes = BitConverter.GetBytes(ip);
      Array.Reverse(bytes);
      return (uint)BitConverter.ToInt32(bytes, 0);
    }

    public static bool IsValidIP(string addr)
    {
      //create our match pattern
      if (string.IsNullOrEmpty(addr)) return false;

      string pattern = @"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$";
      //create our Regular Expression object
      System.Text.RegularExpressions.Regex check = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.Singleline);
      //return the results of the comparison

      return check.IsMatch(addr);
    }

    /// <summary>
    /// Entries without exactly one '-' are skipped, but a side that IPAddress.Parse rejects throws
    /// out of the method.
    /// </summary>
    public static int GetIpCount(List<string> ipRangeList)
    {
      int result = 0;

      string[] ipRange;

      foreach (string range in ipRangeList)
      {
        ipRange = range.Split(new char[] { '-' });
        if (ipRange.Length != 2)
        {
          continue;
        }

        System.Net.IPAddress ip1 = System.Net.IPAddress.Parse(ipRange[0].Trim());

        System.Net.IPAddress ip2 = System.Net.IPAddress.Parse(ipRange[1].Trim());

        uint begin = IpToUint(ip1.GetAddressBytes());
        uint end = IpToUint(ip2.GetAddressBytes());

        uint current = begin;
        while (current <= end)
        {
          result++;
          if (current++ == end) break;
        }
      }

      return result;

    }

    /// <summary>
    /// Counts a single "start-end" string the same way as the list overload, and returns 0 when it
    /// lacks exactly one '-'.
    /// </summary>
    public static int GetIpCount(string ipRange)
    {
      int result = 0;
      string[] range;

      range = ipRange.Split(new char[] { '-' });
      if (range.Length != 2)
      {
        return 0;
      }

      System.Net.IPAddress ip1 = System.Net.IPAddress.Parse(range[0].Trim());

      System.Net.IPAddress ip2 = System.Net.IPAddress.Parse(range[1].Trim());

      uint begin = IpToUint(ip1.GetAddressBytes());
      uint end = IpToUint(ip2.GetAddressBytes());

      uint current = begin;
      while (current <= end)
      {
        result++;
        if (current++ == end) break;
      }

      return result;
    }

    /// <summary>
    /// Keeps the first interface's address as a fallback and replaces it with the first interface
    /// that is Up; it returns empty text when there are no interfaces.
    /// </summary>
    public static string GetMacAddress() {
      string MAC = "";
      NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
      foreach (NetworkInterface nic in nics) {
        if (MAC == "") MAC = nic.GetPhysicalAddress().ToString();
        if(nic.OperationalStatus == OperationalStatus.Up) {
          MAC = nic.GetPhysicalAddress().ToString();
          break;
        }
      }
      return MAC;
    }

    /// <summary>
    /// Waits up to 5000 ms for a reply and returns the round-trip time in milliseconds; any
    /// non-success status or exception gives -1.
    /// </summary>
    public static long Ping(string hostOrIp) {
      try {
        System.Net.NetworkInformation.Ping ch = new System.Net.NetworkInformation.Ping();
        System.Net.NetworkInformation.PingReply reply = ch.Send(hostOrIp, 5000);
        if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) {
          return reply.RoundtripTime;
        }
      }
      catch { }

      return -1;
    }

  }

}
