/*
 * Describes one listening port by number and status. It can report a display label and a fixed
 * insecure flag for some numbers, and ports are paired across assessments by number.
 */
namespace NetworkAssessmentParser
{
    public class Port : Diffable
    {
        private string number;
        private string status;

        public string Number
        {
            get { return number; }
            set { number = value; }
        }
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        /* Determine if port number is an insecure protocol */
        public bool IsInsecure()
        {
            // The number is matched as an exact string, so "021" or " 21" is not flagged.
            bool isInsecure = false;

            // Only these four numbers are flagged, and each also has a label in GetDescription.
            if (number == "21" || number == "23" || number == "5900" || number == "39720")
            {
                isInsecure = true;
            }

            return isInsecure;
        }
        
        /* Return a string describing this port name */
        public string GetDescription()
        {
            // An unlisted number, or a null one, falls through every branch and returns the empty
            // string.
            string desc = string.Empty;

            // Every label is built with a TCP suffix, whatever the port's protocol.
            if (number == "21") { desc = "FTP (21/TCP)"; }
            else if (number == "22") { desc = "SSH (22/TCP)"; }
            else if (number == "23") { desc = "Telnet (23/TCP)"; }
            else if (number == "25") { desc = "SMTP (25/TCP)"; }
            else if (number == "53") { desc = "DNS (53/TCP)"; }
            else if (number == "67") { desc = "DHCP (67/TCP)"; }
            else if (number == "80") { desc = "HTTP (80/TCP)"; }
            else if (number == "8080") { desc = "HTTP (8080/TCP)"; }
            else if (number == "443") { desc = "HTTPS (443/TCP)"; }
            else if (number == "110") { desc = "POP (110/TCP)"; }
            else if (number == "115") { desc = "SFTP (115/TCP)"; }
            else if (number == "143") { desc = "IMAP (143/TCP)"; }
            else if (number == "1433") { desc = "SQLServer (1433/TCP)"; }
            else if (number == "1521") { desc = "Oracle (1521/TCP)"; }
            else if (number == "3306") { desc = "MySQL (3306/TCP)"; }
            else if (number == "3389") { desc = "RDP (3389/TCP)"; }
            else if (number == "5900") { desc = "VNC (5900/TCP)"; }
            else if (number == "39720") { desc = "LimeWire (39720/TCP)"; }

            return desc;
        }

        /// <summary>
        /// Status is not a key, so a port whose status changed still equals its earlier entry.
        /// </summary>
        public override string[] GetMatchProperties()
        {
            string[] matchProps = new string[] { "Number" };
            return matchProps;
        }
        
    } // end class Port : Diffable
}
