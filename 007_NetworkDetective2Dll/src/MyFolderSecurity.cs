/*
 * Holds one access entry's fields as strings that start empty; ComputerToDatabase stores each
 * entry in sharesFolderSecurity under its share's id.
 */
namespace NetworkDetective2Dll
{
    public class MyFolderSecurity
    {
        public string identity = "";
        public string type = "";
        public string rights = "";
        public string error = "";
        public string details = "";
        public string inheritanceFlags = "";
        public string isInherited = "";
        public string propagationFlags = "";
    }


}
