/*
 * Writes timestamped text lines to a log file at Directory\BaseName.Extension and keeps numbered
 * older copies. Open must be called before Write, since Write does nothing while no file is open;
 * Open first rotates earlier files, then creates the current one. Each Write flushes at once, and
 * when the counted characters reach MaxBytes it closes and reopens the file, which rotates again.
 * Writes are serialized on _locker, and file errors are swallowed, so a log that fails to open
 * simply drops its output.
 */
using System;
using System.IO;
using System.Threading;

namespace Utility
{
    public class Log
    {
        int _logsToKeep;
        /// <summary>
        /// Counts the characters of indented text since the last Open, not encoded bytes;
        /// timestamps and newlines are not counted.
        /// </summary>
        long _bytesWritten;
        long _maxBytes;
        readonly object _locker;       // For synchronizing access to the file.
        string _extension;
        string _baseName;
        bool _debug;
        string _directory;

        public int LogsToKeep
        {
            get { return _logsToKeep; }
            set { _logsToKeep = value; }
        }
        public long MaxBytes
        {
            get { return _maxBytes; }
            set { _maxBytes = value; }
        }
        public string Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }
        public string BaseName
        {
            get { return _baseName; }
            set { _baseName = value; }
        }
        public bool Debug
        {
            get { return _debug; }
            set { _debug = value; }
        }
        public string Directory
        {
            get { return _directory; }
            set { _directory = value; }
        }

        TextWriter _mylog = null;

        public Log(string directory, string baseName, string extension)
        {
            _mylog = null;
            _debug = false;
            _directory = directory;
            _baseName = baseName;
            _extension = extension;
            _locker = new object();
            // set defaults
            _maxBytes = 10*1024*1024; // 10 mb
            // Zero means no numbered copies: Open then overwrites the same file, including on each
            // MaxBytes rollover.
            _logsToKeep = 0;
        }
        public Log(string directory, string logfile)
        {
            _mylog = null;
            _debug = false;
            _directory = directory;
            _locker = new object();
            // set defaults
            _maxBytes = 10*1024 * 1024; // 10 mb
            _logsToKeep = 0;
            // The last period splits the name, so "trace.old.txt" gives base "trace.old" and
            // extension "txt".
            int i = logfile.LastIndexOf('.');
            if (i == -1)
            {
                // no extension, use default
                _baseName = logfile;
                _extension = "log";
            }
            else
            {
                _baseName = logfile.Substring(0, i); // without period
                _extension = logfile.Substring(i + 1); // without period
            }
        }


        public void Rotate()
        {
            string sfile = "";
            string dfile = "";
            if (LogsToKeep == 0) return; // no rotation. just write into same file.
            // Works from the highest number down so each file moves before its slot is taken; with
            // LogsToKeep 3 it moves .2 to .3 (dropping the old .3), then .1 to .2, then the
            // current file to .1, leaving the current file plus three copies.
            for (int j = _logsToKeep - 1; j > 0; j--)
            {
                int i = j + 1;
                //  rename backupeventlog.x.log to backupeventlog.x+1.log with deletes as necessary
                sfile = _directory + "\\" + _baseName + "." + j + "." + _extension;
                dfile = _directory + "\\" + _baseName + "." + i + "." + _extension;
                MoveFile(sfile, dfile);
            }
            // rename backupeventlog.log to backupeventlog.1.log
            sfile = _directory + "\\" + _baseName + "." + _extension;
            dfile = _directory + "\\" + _baseName + ".1." + _extension;
            MoveFile(sfile, dfile);
        }

        public void MoveFile(string src, string dst)
        {
            try
            {
                if (!File.Exists(src))
                {
                    // src file does not exist. no log file will be created on this rotation.
                    return;
                }
                // File.Move fails when the destination exists, so the older copy is deleted first.
                if (File.Exists(dst))
                {
                    File.Delete(dst);
                }
                File.Move(src, dst);
            }
            catch
            {
            }
        }

        public void Open()
        {
            try
            {
                // Returning when already open keeps a second Open from rotating the file still
                // being written.
                if (_mylog != null) return;
                _bytesWritten = 0;
                Rotate(); // this rotates previous runs of this log.
                if (_baseName != "")
                    _mylog = new StreamWriter(_directory + "\\" + _baseName + "." + _extension);
            }
            catch { }
        }


        public void Close()
        {
            // close log file
            lock (_locker)
            {
                if (_mylog == null)
                    return;
                _mylog.Close(); // flushes
                _mylog = null;
                Thread.Sleep(1000); // just to make sure we calm down. was having problems flushing last records. 1/29/16
            }
        }

        public void Write(string s)
        {
            Write(s, 0, true, true);
        }
        public void Write(string s, int indent, bool withNewline, bool withTimestamp)
        {
            if (_mylog == null)
                return;

            string indented;
            lock (_locker)
            {
                try
                {
                    indented = ""; for (int i = 0; i < indent; i++) indented += " ";
                    indented += s;
                    // Debug mirrors the text to the console, without the timestamp.
                    if (_debug)
                    {
                        if (withNewline)
                            Console.WriteLine(indented);
                        else
                            Console.Write(indented);
                    }
                    // Checked again under the lock because Close on another thread can null the
                    // writer after the first check.
                    if (_mylog != null)
                    {
                        if (withTimestamp) s = DateTime.Now.ToString() + ": " + indented; else s = indented;
                        if (withNewline)
                            _mylog.WriteLine(s);
                        else
                            _mylog.Write(s);
                        _bytesWritten += indented.Length;
                        _mylog.Flush();
                        if (_bytesWritten >= _maxBytes)
                        {
                            // Close and Open run while _locker is held, so other writers wait
                            // through the rollover, including the one-second sleep in Close.
                            Close();
                            Open();
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }
}
