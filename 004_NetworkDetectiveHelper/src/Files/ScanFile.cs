/*
 * Holds a scan file's raw bytes; subclasses override GetXmlDocument, because the base version
 * always throws.
 */
using System;

namespace NetworkDetectiveHelper.Files
{
    public class ScanFile
    {
        byte[] _contents;
        public byte[] Contents
        {
            get { return _contents; }
            set { _contents = value; }
        }

        public virtual System.Xml.XmlDocument GetXmlDocument()
        {
            throw new Exception("Virtual Method Not Implemented");
        }
    }

}
