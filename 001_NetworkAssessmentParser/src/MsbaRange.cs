/*
 * Groups Msba entries under a Range string. Being internal, it is visible only within this
 * assembly, and it is matched across assessments by Range.
 */
using System;
using System.Collections.Generic;

namespace NetworkAssessmentParser
{
    internal class MsbaRange : Diffable
    {
        #region Private Class Members

        private string range;
        private List<Msba> msbas = new List<Msba>();
        #endregion

        #region Properties
        public string Range
        {
            get { return range; }
            set { range = value; }
        }
        public List<Msba> Msbas
        {
            get { return msbas; }
            set { msbas = value; }
        }
        #endregion
        #region Diffable Members

        /// <summary>
        /// The Msbas list plays no part in the match key.
        /// </summary>
        public override string[] GetMatchProperties()
        {
            string[] properties = new string[1];
            properties[0] = "Range";
            return properties;
        }

        #endregion
    }
}
