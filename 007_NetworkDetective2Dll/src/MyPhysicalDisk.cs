/*
 * Holds one physical disk as text fields, including size, partition count and error code, all
 * stored as strings that start empty rather than null.
 */
using System;

namespace NetworkDetective2Dll
{
    public class MyPhysicalDisk
    {
        public String caption = "";
        public String configManagerErrorCode = "";
        public String deviceID = "";
        public String diskIndex = "";
        public String mediaType = "";
        public String model = "";
        public String name = "";
        public String partitions = "";
        public String serialNumber = "";
        public String size = "";
        public String status = "";
    }
}
