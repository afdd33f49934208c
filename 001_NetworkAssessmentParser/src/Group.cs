/*
 * Describes a directory group, paired across assessments by Name, with its members held as a list.
 */
using System;
using System.Collections.Generic;

namespace NetworkAssessmentParser
{
    public class Group : Diffable
    {
        private string name;
        private string ou;
        private string type;
        private List<User> members = new List<User>();

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Ou
        {
            get { return ou; }
            set { ou = value; }
        }
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        public List<User> Members
        {
            get { return members; }
            set { members = value; }
        }
        /// <summary>
        /// Ou, Type and Members are not compared, so a membership change leaves two same-named
        /// groups equal.
        /// </summary>
        public override string[] GetMatchProperties()
        {
            string[] matchProps = new string[] { "Name" };
            return matchProps;
        }
    }
}
