/*
 * Records which domain controller holds a given role and that role's scope, matching entries by
 * Role alone so the same role pairs up across assessments even when its holder changes.
 */
namespace NetworkAssessmentParser
{
    public class FsmoRole : Diffable
    {
        #region Properties
        private string role;
        private string domainController;
        /// <summary>
        /// Defaults to ForestWide, the enum's first value, until set.
        /// </summary>
        private FsmoBestPractice bestPractice;

        public string Role
        {
            get { return role; }
            set { role = value; }
        }
        public string DomainController
        {
            get { return domainController; }
            set { domainController = value; }
        }
        public FsmoBestPractice BestPractice
        {
            get { return bestPractice; }
            set { bestPractice = value; }
        }
        #endregion

        #region Diffable Members

        public override string[] GetMatchProperties()
        {
            string[] properties = new string[1];
            properties[0] = "Role";
            return properties;
        }

        #endregion
    }
}
