// Stand-in for the TaskScheduler library (Microsoft.Win32.TaskScheduler), with only the members the
// project calls. The served package cannot run under Mono on Linux: its TaskService type initializer
// throws NotSupportedException ("library version ... cannot be determined") and the finalizer of its
// half-made instance then ends the process. Here a computer's scheduled tasks are read over WMI, from
// the MSFT_ScheduledTask class of root\Microsoft\Windows\TaskScheduler (through System.Management,
// so from the WMI stand-in's host files on this machine); a computer without that namespace gives
// the same kind of error the library gives for a computer it cannot reach.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management;

namespace Microsoft.Win32.TaskScheduler
{
    public class TaskService : IDisposable
    {
        private ManagementScope scope;

        /// <summary>The local computer as the current user.</summary>
        public TaskService() : this(null, null, null, null, false)
        {
        }

        public TaskService(string targetServer, string userName, string accountDomain, string password, bool forceV1)
        {
            ConnectionOptions options = new ConnectionOptions();
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
            {
                options.Username = string.IsNullOrEmpty(accountDomain) ? userName : accountDomain + "\\" + userName;
                options.Password = password;
            }
            string server = string.IsNullOrEmpty(targetServer) ? "." : targetServer;
            scope = new ManagementScope(@"\\" + server + @"\root\Microsoft\Windows\TaskScheduler", options);
            scope.Connect();
        }

        public TaskFolder RootFolder
        {
            get { return new TaskFolder(scope, "\\"); }
        }

        public void Dispose()
        {
        }
    }

    public class TaskFolder
    {
        private ManagementScope scope;
        private string path;

        internal TaskFolder(ManagementScope scope, string path)
        {
            this.scope = scope;
            this.path = path;
        }

        /// <summary>The tasks directly in this folder, not in its subfolders.</summary>
        public TaskCollection Tasks
        {
            get
            {
                List<Task> tasks = new List<Task>();
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT TaskName, TaskPath FROM MSFT_ScheduledTask"));
                foreach (ManagementObject mo in searcher.Get())
                    if (string.Equals(Convert.ToString(mo["TaskPath"]), path, StringComparison.OrdinalIgnoreCase))
                        tasks.Add(new Task(Convert.ToString(mo["TaskName"])));
                return new TaskCollection(tasks);
            }
        }
    }

    public class TaskCollection : IEnumerable<Task>
    {
        private List<Task> tasks;

        internal TaskCollection(List<Task> tasks)
        {
            this.tasks = tasks;
        }

        public IEnumerator<Task> GetEnumerator()
        {
            return tasks.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return tasks.GetEnumerator();
        }
    }

    public class Task
    {
        public string Name { get; private set; }

        internal Task(string name)
        {
            Name = name;
        }
    }
}
