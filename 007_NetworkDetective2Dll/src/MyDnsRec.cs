/*
 * One MX record of an external domain (SQLiteOutput.ExternalDomainToDatabase): the mail server's
 * name, its preference and time to live, as text.
 */
namespace NetworkDetective2Dll
{
    public class MyDnsRec
    {
        public string name = "";
        public string preference = "";
        public string ttl = "";
    }
}
