/*
 * One signed driver of Win32_PnPSignedDriver.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    /// <summary>
    /// Every field is text and starts as an empty string, so a field never set reads as empty, not
    /// null.
    /// </summary>
    public class MyDriver
    {
        public string deviceName = "";
        public string description = "";
        public string deviceClass = "";
        public string manufacturer = "";
        public string providerName = "";
        public string driverDate = "";
        public string version = "";
        /// <summary>
        /// The signed state is kept as text, not a bool.
        /// </summary>
        public string isSigned = "";
        public string signer = "";
    }
}
