/*
 * Describes one memory bank, keyed by its Name, with all text fields starting empty instead of
 * null.
 */
namespace NetworkAssessmentParser
{
    public class MemoryBank : Diffable
    {
        /// <summary>
        /// Empty defaults mean two unset banks match on Name without taking the null-skip path in
        /// Equals.
        /// </summary>
        private string name = string.Empty;
        private string form = string.Empty;
        private string detail = string.Empty;
        private string size = string.Empty;
        private string speed = string.Empty;
        private string available = string.Empty;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Form
        {
            get { return form; }
            set { form = value; }
        }
        public string Detail
        {
            get { return detail; }
            set { detail = value; }
        }
        public string Size
        {
            get { return size; }
            set { size = value; }
        }
        public string Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        public string Available
        {
            get { return available; }
            set { available = value; }
        }

        /// <summary>
        /// Only Name is compared. Banks named "Bank 0" with Size "4096" and Size "8192" are equal,
        /// so a size change does not make them unequal.
        /// </summary>
        public override string[] GetMatchProperties()
        {
            string[] matchProps = new string[] { "Name" };
            return matchProps;
        }
    }
}
