/*
 * String fields for the software overview, each set by ParseSoftware from the text after its label
 * and empty until then.
 */
namespace NetworkDetectiveHelper.Merger.macos
{
    public class MacSoftware
    {
        public string systemVersion = "";
        public string kernelVersion = "";
        public string bootVolume = "";
        public string bootMode = "";
        public string computerName = "";
        public string userName = "";
        public string secureVirtualMemory = "";
        public string sixtyFourBitKernelAndExtensions = "";
    }
}
