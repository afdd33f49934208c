/*
 * Describes one system board slot, with fields defaulting to empty strings.
 */
namespace NetworkAssessmentParser
{
    public class SystemSlot : Diffable
    {
        private string name = string.Empty;
        private string slot = string.Empty;
        private string status = string.Empty;
        private string usage = string.Empty;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Slot
        {
            get { return slot; }
            set { slot = value; }
        }
        public string Status
        {
            get { return status; }
            set { status = value; }
        }
        public string Usage
        {
            get { return usage; }
            set { usage = value; }
        }

        /// <summary>
        /// Slots pair by Name alone, so a change in Status or Usage does not make two slots with
        /// the same Name unequal.
        /// </summary>
        public override string[] GetMatchProperties()
        {
            string[] matchProps = new string[] { "Name" };
            return matchProps;
        }
    }  // end class SystemSlot
}
