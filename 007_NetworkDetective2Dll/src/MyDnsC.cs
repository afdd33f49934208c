/*
 * One CNAME record of a DNS zone (MyDnsFull.cList); no field is read or set yet.
 */
namespace NetworkDetective2Dll
{
    public class MyDnsC
    {
    }
}
