/*
 * Builds zip archives from files and folders with DotNetZip, and reads or extracts their entries
 * again. Compress first copies every source file into a scratch folder and adds the copies from
 * there. The CompressFolder overloads add files straight from disk under the folder name,
 * optionally trimming the start of each in-archive folder. The Extract overloads filter entries
 * through IsInsideFolder so that nothing lands outside the output folder. Read,
 * GetFileContentsFromZip and RemovePath open an existing archive and match or rename entries by
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

namespace Utility
{
	public static class Zip
	{
        /// <summary>
        /// The scratch folder tmpDir is emptied at the start and deleted at the end, so it must not
        /// hold anything the caller needs. Every source file is copied into it under its in-archive
        /// name before the zip is written.
        /// </summary>
        public static void Compress(string ziparchive, List<string> thingsToZip, string tmpDir)
        {
            MyUtility.RemoveDir(tmpDir);
            MyUtility.CreateDir(tmpDir);
            List<MyZipItem> theItems = new List<MyZipItem>();

            // An archive name with no dot anywhere gets ".zip" appended, so "backup" becomes
            // "backup.zip".
            if (!ziparchive.Contains(".")) ziparchive += ".zip";
            MyUtility.FileDelete(ziparchive);

            foreach (string item in thingsToZip)
            {
                if (File.Exists(item))
                {
                    //file
                    MyZipItem newItem = new MyZipItem();
                    newItem.path = item;
                    // Path.GetFileName returns only the file name, so the split below yields one
                    // part and a loose file always goes to the archive root.
                    newItem.zipname = Path.GetFileName(item);
                    //calc ZipPath
                    string[] split = newItem.zipname.Split('\\');
                    if (split.Length > 1)
                    {
                        newItem.zippath = split[0];
                        for (int i = 1; i < split.Length - 1; i++)
                            newItem.zippath += "\\" + split[i];
                    }
                    else newItem.zippath = "";

                    theItems.Add(newItem);
                }
                else if (Directory.Exists(item))
                {
                    //directory
                    string[] dirFiles = Directory.GetFiles(item, "*", SearchOption.AllDirectories); 
                    foreach (string dirfile in dirFiles)
                    {
                        MyZipItem newItem = new MyZipItem();
                        newItem.path = dirfile;
                        string parentName = Directory.GetParent(item).ToString();
                        // Names are taken relative to the folder's parent so the folder's own name
                        // stays in the archive. For example, item "C:\src\lib" and file
                        // "C:\src\lib\x\y.cs" give "lib\x\y.cs".
                        newItem.zipname = dirfile.Replace(parentName + "\\", "");
                        //calc ZipPath
                        string[] split = newItem.zipname.Split('\\');
                        if (split.Length > 1)
                        {
                            // The in-archive folder is every part but the last. For "lib\x\y.cs"
                            // that is "lib\x".
                            newItem.zippath = split[0];
                            for (int i = 1; i < split.Length - 1; i++)
                                newItem.zippath += "\\" + split[i];
                        }
                        else newItem.zippath = "";

                        theItems.Add(newItem);
                    }
                }
            }

            //copy all files to temp folder
            string outFile;
            foreach (MyZipItem item in theItems)
            {
                // Get the path we will save the file to
                outFile = tmpDir + "\\" + item.zipname;

                //Save
                MyUtility.CopyFileWithCreateDir(item.path, outFile);
            }

            //compress files
            try
            {
                //Use a "using" here so the ZIP file is released after writing
                using (ZipFile zipout = new ZipFile(ziparchive))
                {
                    foreach (MyZipItem item in theItems)
                    {
                        outFile = tmpDir + "\\" + item.zipname;

                        // The copy in tmpDir is added rather than the original, under the
                        // folder computed earlier.
                        zipout.AddFile(outFile, item.zippath);
                    }

                    zipout.Save();
                }
            }
            finally
            {
                // A failure to add a file or to save the archive reaches the caller, once the
                // scratch folder is removed.
                MyUtility.RemoveDir(tmpDir);
            }
        }

        public static void Extract(string ziparchive, string outdir)
        {
            using (ZipFile zip = ZipFile.Read(ziparchive))
            {
                foreach (ZipEntry zipFile in zip)
                {
                    // Entries that would resolve outside outdir are skipped; the remaining entries
                    // overwrite existing files without asking.
                    if (!IsInsideFolder(outdir, zipFile.FileName)) continue;
                    zipFile.Extract(string.IsNullOrEmpty(outdir) ? "." : outdir, ExtractExistingFileAction.OverwriteSilently);
                }
            }
        }

        public static void Extract(string ziparchive, string outdir, List<string> files)
        {
            // Both the wanted names and the entry names are lowered, so matching ignores case. A
            // wanted name must equal the full entry name, folder part included.
            List<string> files2 = new List<string>();

            //make list to lower
            foreach (var item in files)
                files2.Add(item.ToLower());

            //read 
            using (ZipFile zip = ZipFile.Read(ziparchive))
            {
                foreach (ZipEntry zipFile in zip)
                {
                    if (files2.Contains(zipFile.FileName.ToLower()) && IsInsideFolder(outdir, zipFile.FileName))
                    zipFile.Extract(string.IsNullOrEmpty(outdir) ? "." : outdir, ExtractExistingFileAction.OverwriteSilently);
                }
            }

        }

        private static bool IsInsideFolder(string outdir, string entryName)
        {
            // An empty or null outdir means the current folder. The trailing separator matters
            // because without it "C:\out" would also prefix "C:\outside\a".
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(outdir) ? "." : outdir);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            // Leading slashes are trimmed so that Path.Combine treats the entry as relative rather
            // than rooted. For example, outdir "C:\out" and entry "../x.txt" resolve to
            // "C:\x.txt", which fails the prefix test.
            string target = Path.GetFullPath(Path.Combine(baseDir, entryName.TrimStart('/', '\\')));
            return target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the bytes of the first entry whose name matches zipfile, ignoring case. It
        /// returns null if there is no match, the archive cannot be read, or any step throws.
        /// </summary>
        public static byte[] Read(string ziparchive, string zipfile)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(ziparchive))
                {
                    foreach (ZipEntry zipFile in zip)
                    {
                        if (zipFile.FileName.ToLower() == zipfile.ToLower())
                        {
                            MemoryStream MS = new MemoryStream();
                            byte[] buffer = new byte[1000];
                            using (Stream zipReadStream = zipFile.OpenReader())
                            {
                                // The entry is copied in 1000-byte chunks until Read returns 0. A
                                // 2500-byte entry takes reads of 1000, 1000 and 500, then 0.
                                while (true)
                                {
                                    int result = zipReadStream.Read(buffer, 0, buffer.Length);
                                    if (result == 0)
                                    {
                                        break;
                                    }
                                    MS.Write(buffer, 0, result);
                                }
                            }

                            return MS.ToArray();
                        }
                    }
                }
            }
            catch
            {
                //didnt work
            }

            return null;
        }

        public static void CompressFolder(string ziparchive, string folder)
        {
            // Keeps the in-archive folders exactly as computed, with nothing removed.
            CompressFolder(ziparchive, folder, false);
        }

        public static void CompressFolder(string ziparchive, string folder, bool removeFolderBase)
        {
            // Any existing archive is deleted first, so the result holds only this folder's files.
            MyUtility.FileDelete(ziparchive);

            using (ZipFile zipout = new ZipFile(ziparchive))
            {
                //add files
                if (Directory.Exists(folder))
                {
                    string[] dirFiles = Directory.GetFiles(folder, "*", SearchOption.AllDirectories); 
                    foreach (string dirfile in dirFiles)
                    {
                        MyZipItem newItem = new MyZipItem();
                        newItem.path = dirfile;
                        string parentName = Directory.GetParent(folder).ToString();
                        // The in-archive name keeps the folder's own name: folder "C:\data\site"
                        // and file "C:\data\site\img\a.png" give "site\img\a.png" and folder
                        // "site\img".
                        newItem.zipname = dirfile.Replace(parentName + "\\", "");
                        //calc ZipPath
                        string[] split = newItem.zipname.Split('\\');
                        if (split.Length > 1)
                        {
                            newItem.zippath = split[0];
                            for (int i = 1; i < split.Length - 1; i++)
                                newItem.zippath += "\\" + split[i];
                            if (removeFolderBase)
                                newItem.zippath = newItem.zippath.Replace(folder, string.Empty);
                            zipout.AddFile(dirfile,newItem.zippath);
                        }
                        else zipout.AddFile(dirfile,"");
                    }
                }

                zipout.Save();
            }
        }

        public static void GetFileContentsFromZip(string ziparchive, string filename, ref string buf)
        {
            // buf is cleared first, so the caller gets an empty string when the archive is
            // missing, no entry matches, or reading fails.
            buf = "";
            try
            {
                if (!File.Exists(ziparchive)) return;
                using (ZipFile zip = ZipFile.Read(ziparchive))
                {
                    foreach (ZipEntry zipFile in zip)
                    {
                        if (zipFile.FileName.ToLower() != filename.ToLower()) continue;
                        else
                        {
                            StreamReader sr = new StreamReader(zipFile.OpenReader());
                            // Only the first matching entry is read, and surrounding whitespace is
                            // trimmed from its text.
                            buf = sr.ReadToEnd().Trim();
                            sr.Close();
                            break;
                        }
                    }
                }
            }
            catch
            {
                //didnt work
            }
        }

        /// <summary>
        /// Renames in place every entry whose name begins with basePath by cutting that prefix. The
        /// comparison is case-sensitive. For example, basePath "build/" turns entry "build/app.exe"
        /// into "app.exe".
        /// </summary>
        public static void RemovePath(string ziparchive, string basePath)
        {
            if (!File.Exists(ziparchive)) return;
            using (ZipFile zip = ZipFile.Read(ziparchive))
            {
                for (int i = 0; i < zip.Count; i++)
                {
                    ZipEntry ze = zip[i];
                    if (ze.FileName.StartsWith(basePath))
                    {
                        ze.FileName = ze.FileName.Substring(basePath.Length);
                    }
                }
                // Saving rewrites the archive with the new names; if the archive is missing,
                // nothing is done.
                zip.Save();
            }
        }


        public static void CompressFolder(string ziparchive, string folder, string removeStartOfPath)
        {
            MyUtility.FileDelete(ziparchive);
            // One leading backslash is dropped because the in-archive folder starts with the
            // folder name and has no separator. For example, "\site" becomes "site" and then
            // matches "site\img".
            if (removeStartOfPath.StartsWith("\\")) removeStartOfPath = removeStartOfPath.Substring(1);

            using (ZipFile zipout = new ZipFile(ziparchive))
            {
                //add files
                if (Directory.Exists(folder))
                {
                    string[] dirFiles = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
                    foreach (string dirfile in dirFiles)
                    {
                        MyZipItem newItem = new MyZipItem();
                        newItem.path = dirfile;
                        string parentName = Directory.GetParent(folder).ToString();
                        newItem.zipname = dirfile.Replace(parentName + "\\", "");
                        //calc ZipPath
                        string[] split = newItem.zipname.Split('\\');
                        if (split.Length > 1)
                        {
                            newItem.zippath = split[0];
                            for (int i = 1; i < split.Length - 1; i++)
                                newItem.zippath += "\\" + split[i];
                            // Only the leading text is cut. For example, "site\img" with "site"
                            // becomes "\img".
                            if (removeStartOfPath != "" && newItem.zippath.StartsWith(removeStartOfPath))
                                newItem.zippath = newItem.zippath.Substring(removeStartOfPath.Length);
                            zipout.AddFile(dirfile, newItem.zippath);
                        }
                        else zipout.AddFile(dirfile, "");
                    }
                }

                zipout.Save();
            }
        }

    }//class
}//namespace
