/*
 * Holds one disk's drive, total and available GB, volume serial number, volume name and drive
 * type, all as strings the constructor sets empty.
 */
using System;

namespace NetworkDetective2Dll
{
    public class MyDisk
    {
        public String drive;
        public String totalGB;
        public String availGB;
        public String volumeSerialNumber;
        public String volumeName;
        public String driveType;

        public MyDisk()
        {
            drive = "";
            totalGB = "";
            availGB = "";
            volumeSerialNumber = "";
            volumeName = "";
            driveType = "";
        }
    }
}
