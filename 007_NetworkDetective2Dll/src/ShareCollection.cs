/*
 * The shares a Windows computer offers, read with NetShareEnum (netapi32, level 2: name, type and
 * path). GetShares returns null when the computer cannot be asked (no netapi32, access denied,
 * unreachable).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace NetworkDetective2Dll
{
    /// <summary>
    /// The values match the share types that NetShareEnum reports in shi2_type, with Special as a
    /// high bit. GetShares casts the raw number, so a type with that bit set on a base value, such
    /// as 0x80000003, keeps both parts and equals no single member.
    /// </summary>
    public enum ShareType : uint
    {
        Disk = 0,
        Printer = 1,
        Device = 2,
        IPC = 3,
        Special = 0x80000000
    }

    public class Share
    {
        private string server;
        private string netName;
        public string Path;
        public ShareType ShareType;

        public Share(string server, string netName, string path, ShareType type)
        {
            this.server = server;
            this.netName = netName;
            Path = path;
            ShareType = type;
        }

        /// <summary>
        /// The share's UNC name, \\server\share, which ComputerWorker compares with WMI share names.
        /// </summary>
        public override string ToString()
        {
            return @"\\" + server + @"\" + netName;
        }
    }

    public class ShareCollection : IEnumerable
    {
        /// <summary>
        /// PtrToStructure fills these fields in declaration order, so their order and types must
        /// follow the native SHARE_INFO_2 layout. With CharSet.Unicode, each string field is read
        /// from a pointer to UTF-16 text.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHARE_INFO_2
        {
            public string shi2_netname;
            public uint shi2_type;
            public string shi2_remark;
            public uint shi2_permissions;
            public uint shi2_max_uses;
            public uint shi2_current_uses;
            public string shi2_path;
            public string shi2_passwd;
        }

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetShareEnum(string serverName, int level, out IntPtr bufPtr, int prefMaxLen, out int entriesRead, out int totalEntries, ref int resumeHandle);

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);

        /// <summary>
        /// Only GetShares fills this list, and callers read it only through GetEnumerator.
        /// </summary>
        private List<Share> shares = new List<Share>();

        public IEnumerator GetEnumerator()
        {
            return shares.GetEnumerator();
        }

        public static ShareCollection GetShares(string server)
        {
            try
            {
                IntPtr buffer;
                int entriesRead, totalEntries, resume = 0;
                // Level 2 selects SHARE_INFO_2 entries. A maximum length of -1 asks for all
                // entries in one buffer, so one call reads every share and the resume handle is
                // never passed again.
                int rc = NetShareEnum(server, 2, out buffer, -1, out entriesRead, out totalEntries, ref resume);
                if (rc != 0)
                    return null;
                ShareCollection list = new ShareCollection();
                try
                {
                    int size = Marshal.SizeOf(typeof(SHARE_INFO_2));
                    for (int i = 0; i < entriesRead; i++)
                    {
                        // The entries lie side by side in the buffer, so entry i starts at buffer
                        // + i * size. For example, with a 32-byte entry the third share (i = 2)
                        // starts at offset 64.
                        SHARE_INFO_2 si = (SHARE_INFO_2)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(SHARE_INFO_2));
                        list.shares.Add(new Share(server, si.shi2_netname, si.shi2_path, (ShareType)si.shi2_type));
                    }
                }
                finally
                {
                    // PtrToStructure has already copied the strings into managed strings, so
                    // freeing the buffer here leaves the Share objects intact.
                    NetApiBufferFree(buffer);
                }
                return list;
            }
            catch
            {
                return null;
            }
        }
    }
}
