/*
 * One OU or container with the counts of the objects in it.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyOu
    {
        public string name = "";
        public string distinguishedname = "";
        public string gplink = "";
        /// <summary>
        /// False by default; it tells an OU apart from a plain container, which is kept as the same
        /// type.
        /// </summary>
        public bool isOU = false;
        public bool showinadvancedviewonly = false;
        /// <summary>
        /// Each count starts at zero, so an object type with nothing in this OU or container reads
        /// 0.
        /// </summary>
        public int numComputer = 0;
        public int numContact = 0;
        public int numGroup = 0;
        public int numInetOrgPerson = 0;
        public int numMsExchDynamicDistributionList = 0;
        public int numMsmqQueueAlias = 0;
        public int numPrinter = 0;
        public int numSharedFolder = 0;
        public int numUser = 0;
    }
}
