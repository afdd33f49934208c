/*
 * Describes one processor, which is paired across assessments by Name only.
 */
namespace NetworkAssessmentParser
{
    public class Cpu : Diffable
    {
        private string tag = string.Empty;
        private string name = string.Empty;
        private string cores = string.Empty;

        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Cores
        {
            get { return cores; }
            set { cores = value; }
        }

        /// <summary>
        /// Tag and Cores are not keys, so a processor with a different core count but the same Name
        /// is equal.
        /// </summary>
        public override string[] GetMatchProperties()
        {
            string[] matchProps = new string[] { "Name" };
            return matchProps;
        }
        
    }  // end class Cpu: Diffable
}
