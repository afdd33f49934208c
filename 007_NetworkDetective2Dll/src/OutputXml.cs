/*
 * Appends one child element holding a text value, as <name>value</name>, to an XML element; the
 * bool and int forms write the value's ToString text.
 */
using System.Xml;

namespace NetworkDetective2Dll
{
    public static class OutputXml
    {
        public static void AddXmlElement(XmlDocument xmlDoc, XmlElement parent, string name, string value)
        {
            XmlElement elem = xmlDoc.CreateElement(name);
            parent.AppendChild(elem);
            elem.AppendChild(xmlDoc.CreateTextNode(value ?? ""));
        }

        public static void AddXmlElement(XmlDocument xmlDoc, XmlElement parent, string name, bool value)
        {
            AddXmlElement(xmlDoc, parent, name, value.ToString());
        }

        public static void AddXmlElement(XmlDocument xmlDoc, XmlElement parent, string name, int value)
        {
            AddXmlElement(xmlDoc, parent, name, value.ToString());
        }
    }
}
