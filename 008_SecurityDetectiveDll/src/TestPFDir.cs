/*
 * Write tests for the policies section: each writes a small file into a folder and deletes it
 * again, and tells whether that worked for the user this program runs as.
 */
using System.IO;

namespace SecurityDetectiveDll
{
	public class TestPFDir
	{
		/// <summary>
		/// True when userDomain\userName (the user running this) can create a file in dir.
		/// </summary>
		public bool IsDir_WritableWithoutPrivileges(string dir, string userDomain, string userName)
		{
			return CanWrite(dir, userDomain + "_" + userName);
		}

		/// <summary>
		/// True when a file can be created in baseDir\subdir; a missing subdir is not created.
		/// </summary>
		public bool CanWriteToSubdir(string baseDir, string subdir)
		{
			return CanWrite(baseDir + "\\" + subdir, subdir);
		}

		bool CanWrite(string dir, string tag)
		{
			string file = dir + "\\TestPFDir_" + tag + ".tmp";
			try
			{
				File.WriteAllText(file, "TestPFDir");
				File.Delete(file);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
