/*
 * Plain data holders for a file's access settings: its name, whether it exists, and a list of
 * entries, each with type, rights and identity strings.
 */
using System.Collections.Generic;


namespace SecurityDetectiveDll
{
	public class FileAce
	{
		public string type="";
		public string rights="";
		public string identity="";
	}

	class FileSecuritySettings
	{

		public string filename="";
		public bool fileExists=false;
		public List<FileAce> aceList=new List<FileAce>();

	}
}
