/*
 * Builds zip archives from files and folder trees and unpacks archives into a folder. Compress
 * first copies every chosen file into a staging folder under the relative name it should have in
 * the archive, then adds those copies and deletes the staging folder. CompressFolder adds files
 * straight from disk and can cut a prefix from the stored folder. Extract writes each entry into
 * the output folder, overwriting existing files, and skips any entry whose resolved path falls
 * outside that folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Ionic.Zip;

namespace NetworkDetective2Dll
{
    public static class Zip
    {
        public static void Compress(string ziparchive, List<string> thingsToZip, string tmpDir)
        {
            // Empties and recreates the staging folder so each run starts with no leftover copies.
            Utility.MyUtility.RemoveDir(tmpDir);
            Utility.MyUtility.CreateDir(tmpDir);

            Utility.MyUtility.FileDelete(ziparchive);
            List<MyZipItem> files = new List<MyZipItem>();

            //zip archive
            if (ziparchive.EndsWith(".zip") == false)
            {
                // If the name lacks the suffix, the suffixed name is the archive, so any old file
                // under that name is also deleted.
                ziparchive = ziparchive + ".zip";
                Utility.MyUtility.FileDelete(ziparchive);
            }

            //read the file list
            foreach (string thingToZip in thingsToZip)
            {
                if (File.Exists(thingToZip))
                {
                    MyZipItem myZipItem = new MyZipItem();
                    myZipItem.path = thingToZip;
                    // GetFileName drops the folders, so the split below gives one part, zippath
                    // stays empty and a single file lands at the archive root.
                    myZipItem.zipname = Path.GetFileName(thingToZip);
                    string[] pathparts = myZipItem.zipname.Split('\\');
                    if (pathparts.Length > 1)
                    {
                        myZipItem.zippath = pathparts[0];
                        for (int i = 1; i < pathparts.Length - 1; i++)
                            myZipItem.zippath += "\\" + pathparts[i];
                    }
                    else
                        myZipItem.zippath = "";
                    files.Add(myZipItem);
                }
                else if (Directory.Exists(thingToZip))
                {
                    String[] file_array = Directory.GetFiles(thingToZip, "*", System.IO.SearchOption.AllDirectories);
                    foreach (string f in file_array)
                    {
                        MyZipItem myZipItem = new MyZipItem();
                        myZipItem.path = f;
                        // Names are taken relative to the folder's parent so that the folder's own
                        // name is kept, e.g. thingToZip C:\data\logs and file C:\data\logs\a\b.txt
                        // give zipname logs\a\b.txt.
                        string parentPath = Directory.GetParent(thingToZip).ToString();
                        myZipItem.zipname = f.Replace((parentPath + "\\"), "");

                        // Everything except the last part becomes the folder inside the archive:
                        // logs\a\b.txt splits into logs, a and b.txt, giving zippath logs\a.
                        string[] pathparts = myZipItem.zipname.Split('\\');
                        if (pathparts.Length > 1)
                        {
                            myZipItem.zippath = pathparts[0];
                            for (int i = 1; i < pathparts.Length - 1; i++)
                                myZipItem.zippath += "\\" + pathparts[i];
                        }
                        else
                            myZipItem.zippath = "";

                        files.Add(myZipItem);
                    }
                }
            }

            //with .net 3.0 zipping is a pain, so we'll load up the external and then create the zip from there
            //rather than relying on something so klunky and unpredicatble
            foreach (MyZipItem myZipItem in files)
            {
                // The staged copy keeps the relative layout, e.g. tmpDir\logs\a\b.txt, so files
                // with the same name from different folders don't collide.
                string dirname = tmpDir + "\\" + myZipItem.zipname;
                Utility.MyUtility.CopyFileWithCreateDir(myZipItem.path, dirname);
            }
            using (ZipFile zip = new ZipFile(ziparchive))
            {
                foreach (MyZipItem myZipItem in files)
                {
                    string fullpath = tmpDir + "\\" + myZipItem.zipname;
                    // The entry is stored under zippath with the staged file's own name.
                    zip.AddFile(fullpath, myZipItem.zippath);
                }
                zip.Save();
            }
            // The staging folder is removed only after the archive is saved.
            Utility.MyUtility.RemoveDir(tmpDir);
        }
        
        public static void Extract(string ziparchive, string outdir)
        {
            using (ZipFile zip = ZipFile.Read(ziparchive))
            {
                // An empty or null outdir means the current folder; the full path is the base that
                // every entry is checked against.
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(outdir) ? "." : outdir);
                foreach (ZipEntry e in zip)
                {
                    if (!IsInsideFolder(basePath, e.FileName))
                        continue;
                    e.Extract(basePath, ExtractExistingFileAction.OverwriteSilently);
                }
            }
        }

        private static bool IsInsideFolder(string basePath, string entryName)
        {
            // Adding a trailing separator keeps a sibling such as C:\outer from matching the
            // prefix of C:\out.
            string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? basePath
                : basePath + Path.DirectorySeparatorChar;
            string target = Path.GetFullPath(Path.Combine(basePath, entryName));
            // The match is ordinal and ignores case.
            return target.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }
        
        static public void CompressFolder(string ziparchive, string folder)
        {
            // An empty prefix disables trimming.
            CompressFolder(ziparchive, folder, "");
        }

        //given a directory structure we want parts of that structure without the parent dirs attached
        static public void CompressFolder(string ziparchive, string folder, string removeStartOfPath)
        {
            Utility.MyUtility.FileDelete(ziparchive);
            // Stored folders never start with a backslash, so a leading one is removed before
            // matching.
            if (removeStartOfPath.StartsWith("\\"))
                removeStartOfPath = removeStartOfPath.Substring(1);
            // get the list of files that need to be zipped up
            List<MyZipItem> files = new List<MyZipItem>();

            using (ZipFile zip = new ZipFile(ziparchive))
            {
                if (Directory.Exists(folder))
                {
                    String[] file_array = Directory.GetFiles(folder, "*", System.IO.SearchOption.AllDirectories);
                    foreach (string f in file_array)
                    {
                        MyZipItem myZipItem = new MyZipItem();
                        myZipItem.path = f;
                        string parentPath = Directory.GetParent(folder).ToString();
                        // Files directly inside the folder still get the folder's own name as
                        // their zippath, e.g. logs\x.txt gives logs.
                        myZipItem.zipname = f.Replace((parentPath + "\\"), "");

                        string[] pathparts = myZipItem.zipname.Split('\\');
                        if (pathparts.Length > 1)
                        {
                            myZipItem.zippath = pathparts[0];
                            for (int i = 1; i < pathparts.Length - 1; i++)
                                myZipItem.zippath += "\\" + pathparts[i];
                            // Trimming happens only on a plain prefix match: with
                            // removeStartOfPath logs\ the folder logs\a becomes a, while logs
                            // itself is left as it is.
                            if (removeStartOfPath != "" && myZipItem.zippath.StartsWith(removeStartOfPath))
                                myZipItem.zippath = myZipItem.zippath.Substring(removeStartOfPath.Length);

                            zip.AddFile(f, myZipItem.zippath);
                        }
                        else
                        {
                            // This branch runs only when the stored name has no separator, and it
                            // puts the file at the archive root.
                            zip.AddFile(f, "");
                        }
                    }
                }
                zip.Save();
            }
        }
    }
}
