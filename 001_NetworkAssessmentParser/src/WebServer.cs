/*
 * Holds details of a detected web server. It has no keys, so any two non-null entries compare
 * equal.
 */
namespace NetworkAssessmentParser
{
    public class WebServer : Diffable
    {
        private string ipAddress;
        private string computerName;
        private string listeningPorts;
        private string serverType;
        /// <summary>
        /// Fields have no initializer and stay null until set.
        /// </summary>
        private string domainName;

        public string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }
        public string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }
        public string ListeningPorts
        {
            get { return listeningPorts; }
            set { listeningPorts = value; }
        }
        public string ServerType
        {
            get { return serverType; }
            set { serverType = value; }
        }
        public string DomainName
        {
            get { return domainName; }
            set { domainName = value; }
        }
    }
}
