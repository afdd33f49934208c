/*
 * Holds one drive's encryption details as strings. The encryption method and protection status
 * start at "-1" until they are set.
 */
using System.Management;
using Utility;
using System.Xml.XPath;

namespace NetworkDetective2Dll
{
        public class MyEncryptedDrive
        {
            public string drive = "";
            public string encryptionMethod = "-1";
            public string protectionStatus = "-1";
            public string driveType = "";
            public string volumeName = "";

            public MyEncryptedDrive()
            {}
        }
}
