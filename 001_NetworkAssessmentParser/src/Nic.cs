/*
 * Describes one network adapter and matches adapters across assessments by MAC address, with
 * fields starting empty.
 */
namespace NetworkAssessmentParser
{
    public class Nic : Diffable
    {
        private string caption = string.Empty;
        private string ipAddresses = string.Empty;
        private string macAddress = string.Empty;
        private string serviceName = string.Empty;

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }
        public string IpAddresses
        {
            get { return ipAddresses; }
            set { ipAddresses = value; }
        }
        public string MacAddress
        {
            get { return macAddress; }
            set { macAddress = value; }
        }
        public string ServiceName
        {
            get { return serviceName; }
            set { serviceName = value; }
        }

        /// <summary>
        /// Caption, IpAddresses and ServiceName are not compared. Two adapters whose MacAddress was
        /// never set both hold "" and compare equal.
        /// </summary>
        public override string[] GetMatchProperties()
        {
            string[] matchProps = new string[] { "MacAddress" };
            return matchProps;
        }
    }  // end class Nic : Diffable
}
