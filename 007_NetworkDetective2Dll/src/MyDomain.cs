/*
 * One Active Directory domain as Domains.GetData collects it: DNS and NetBIOS names, maximum
 * password age, FSMO roles, domain controllers and the computers the ComputerThread workers
 * finished.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyDomain
    {
        public string name = "";
        public string shortName = "";
        public TimeSpan maxPwdAge = new TimeSpan();
        public Dictionary<string, string> fsmoRoles = new Dictionary<string, string>();
        public List<MyDc> dcList = new List<MyDc>();
        public List<ComputerWorker> computerList = new List<ComputerWorker>();
    }
}
