/*
 * Plain holder of one memory bank's text fields; each starts as "" so unset values read as empty.
 */
namespace NetworkDetectiveHelper.Merger.macos
{
    public class MacMemoryBank
    {
        public string name = "";
        public string manufacturer = "";
        public string partNumber = "";
        public string serialNumber = "";
        public string size = "";
        public string speed = "";
        public string status = "";
        public string type = "";
    }
}
