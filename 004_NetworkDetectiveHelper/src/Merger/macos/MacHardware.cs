/*
 * Plain holder of text fields describing one Mac's hardware. Every field starts as "" rather than
 * null, so readers can print or compare any field without null checks, even when it was never
 * filled.
 */
namespace NetworkDetectiveHelper.Merger.macos
{
    public class MacHardware
    {
        public string modelName = "";
        public string modelIdentifier = "";
        public string processorName = "";
        public string processorSpeed = "";
        public string numberOfProcessors = "";
        public string totalNumberOfCores = "";
        public string l2Cach = "";
        public string memory = "";
        public string busSpeed = "";
        public string bootROMVersion = "";
        public string smcVersion = "";
        public string serialNumber = "";
        public string hardwareUUID = "";
    }
}
