/*
 * Reads Contents as ASCII text, runs it through EncryptionUtil.Decrypt and parses the result as an
 * XML document.
 */
using System.Text;
using System.Xml;
using Utility;

namespace NetworkDetectiveHelper.Files
{
    public class CdfFile : ScanFile
    {
        public override XmlDocument GetXmlDocument()
        {
            XmlDocument doc = new XmlDocument();
            string buf = EncryptionUtil.Decrypt(Encoding.ASCII.GetString(Contents));
            doc.LoadXml(buf);
            return doc;
        }
    }
}
