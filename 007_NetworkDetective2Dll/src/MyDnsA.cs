/*
 * One A record of a DNS zone (MyDnsFull.aList); no field is read or set yet.
 */
namespace NetworkDetective2Dll
{
    public class MyDnsA
    {
    }
}
