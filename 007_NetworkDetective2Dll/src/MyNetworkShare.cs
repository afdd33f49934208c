/*
 * One share of a computer (name in \\server\share form), with its share permissions (trustees)
 * and the ACL of its folder.
 */
using System;
using System.Collections.Generic;

namespace NetworkDetective2Dll
{
    public class MyNetworkShare
    {
        public string type = "";
        public string name = "";
        public string path = "";
        public List<MyTrustee> trusteeList = new List<MyTrustee>();
        public List<MyFolderSecurity> folderSecurityList = new List<MyFolderSecurity>();
    }
}
