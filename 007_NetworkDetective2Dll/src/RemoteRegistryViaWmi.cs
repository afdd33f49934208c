/*
 * Reads HKLM values of a computer through the WMI registry class StdRegProv (root\default), for
 * when the remote registry service cannot be reached. Each Get method returns the default (null
 * for binary data) when the value is missing or the call fails.
 */
using System;
using System.Management;

namespace NetworkDetective2Dll
{
    public static class RemoteRegistryViaWmi
    {
        public const uint LOCAL_MACHINE = 0x80000002;

        /// <summary>
        /// Connects to the computer's root\default with the run's credentials and binds StdRegProv;
        /// returns "" on success, else the error text.
        /// </summary>
        public static string GetManagementClass(string computer, ref ManagementClass stdRegProv)
        {
            try
            {
                ManagementScope scope = null;
                ConnectionOptions options = null;
                string err = "";
                if (!Domains.GetWmiScope(@"\\" + computer + @"\root\default", ref scope, ref options, ref err))
                    return "WMI registry failed: " + err;
                stdRegProv = new ManagementClass(scope, new ManagementPath("StdRegProv"), null);
                // Binds the class, so a missing StdRegProv fails here and not at the first read.
                stdRegProv.GetMethodParameters("GetStringValue");
                return "";
            }
            catch (Exception ex)
            {
                return "WMI registry failed: " + ex.Message;
            }
        }

        private static object GetValue(ManagementClass stdRegProv, string method, string keyPath, string valueName, string outName)
        {
            ManagementBaseObject inParams = stdRegProv.GetMethodParameters(method);
            inParams["hDefKey"] = LOCAL_MACHINE;
            inParams["sSubKeyName"] = keyPath;
            inParams["sValueName"] = valueName;
            ManagementBaseObject outParams = stdRegProv.InvokeMethod(method, inParams, null);
            if (Convert.ToUInt32(outParams["ReturnValue"]) != 0)
                return null;
            return outParams[outName];
        }

        public static string GetDword(ManagementClass stdRegProv, string keyPath, string valueName, string dflt)
        {
            try
            {
                object o = GetValue(stdRegProv, "GetDWORDValue", keyPath, valueName, "uValue");
                return o == null ? dflt : o.ToString();
            }
            catch
            {
                return dflt;
            }
        }

        public static string GetString(ManagementClass stdRegProv, string keyPath, string valueName, string dflt)
        {
            try
            {
                object o = GetValue(stdRegProv, "GetStringValue", keyPath, valueName, "sValue");
                return o == null ? dflt : o.ToString();
            }
            catch
            {
                return dflt;
            }
        }

        public static byte[] GetBinary(ManagementClass stdRegProv, string keyPath, string valueName)
        {
            try
            {
                return GetValue(stdRegProv, "GetBinaryValue", keyPath, valueName, "uValue") as byte[];
            }
            catch
            {
                return null;
            }
        }
    }
}
