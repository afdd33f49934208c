/*
 * One MX record of an external domain (SQLiteOutput.ExternalDomainToDatabase); no field is
 * read or set yet.
 */
namespace NetworkDetective2Dll
{
    public class MyDnsRec
    {
    }
}
