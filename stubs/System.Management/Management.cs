// Stand-in for the WMI service of Windows hosts (System.Management), for machines without WMI.
// It answers the project's WQL queries, method calls and StdRegProv registry calls from one data
// file per host (see WmiHost.cs for where the files are found and how they are written).
// Only the types and members the project's code calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace System.Management
{
    public enum ImpersonationLevel { Default = 0, Impersonate = 3 }

    public enum AuthenticationLevel { Default = 0, PacketPrivacy = 6 }

    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementNamedValueCollection
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        // A name given again replaces its value.
        public void Add(string name, object value) { values[name] = value; }
    }

    public class ConnectionOptions
    {
        public ImpersonationLevel Impersonation { get; set; }
        public AuthenticationLevel Authentication { get; set; }
        public bool EnablePrivileges { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Locale { get; set; }
        public TimeSpan Timeout { get; set; }
        public ManagementNamedValueCollection Context { get; private set; }

        public ConnectionOptions() { Context = new ManagementNamedValueCollection(); }

        public object Clone()
        {
            ConnectionOptions co = (ConnectionOptions)MemberwiseClone();
            co.Context = new ManagementNamedValueCollection();
            foreach (KeyValuePair<string, object> kv in Context.values) co.Context.Add(kv.Key, kv.Value);
            return co;
        }
    }

    public class EnumerationOptions
    {
        public TimeSpan Timeout { get; set; }
        public bool UseAmendedQualifiers { get; set; }
    }

    public class InvokeMethodOptions { }

    public class ObjectGetOptions { }

    public class ObjectQuery
    {
        public string QueryString { get; set; }
        public ObjectQuery(string query) { QueryString = query; }
    }

    public class ManagementPath
    {
        public string Path { get; set; }
        public ManagementPath(string path) { Path = path; }

        // "Win32_Share.Name='C$'" or "\\server\root\cimv2:Win32_Share.Name='C$'" give "Win32_Share".
        public string ClassName
        {
            get
            {
                string p = Path ?? "";
                int colon = p.IndexOf(':');
                if (p.StartsWith(@"\\") || p.StartsWith("//") || p.StartsWith("root", StringComparison.OrdinalIgnoreCase)) p = colon < 0 ? "" : p.Substring(colon + 1);
                int end = p.IndexOfAny(new char[] { '.', '=' });
                return end < 0 ? p : p.Substring(0, end);
            }
        }
    }

    /// <summary>
    /// A connection to one namespace of one host, written \\host\root\namespace or root\namespace for
    /// the local machine. Connect reads the host's data file (WmiHost.Open).
    /// </summary>
    public class ManagementScope
    {
        public ConnectionOptions Options { get; set; }
        internal string server = ".";
        internal string nameSpace = @"root\cimv2";
        internal WmiHost host;

        public ManagementScope(string path) : this(path, new ConnectionOptions()) { }

        public ManagementScope(string path, ConnectionOptions options)
        {
            Options = options ?? new ConnectionOptions();
            string p = (path ?? "").Replace('/', '\\');
            if (p.StartsWith(@"\\"))
            {
                int slash = p.IndexOf('\\', 2);
                server = slash < 0 ? p.Substring(2) : p.Substring(2, slash - 2);
                p = slash < 0 ? "" : p.Substring(slash + 1);
            }
            if (p != "") nameSpace = p;
        }

        public bool IsConnected { get { return host != null; } }

        public void Connect() { host = WmiHost.Open(server, nameSpace, Options); }

        internal WmiHost Host { get { if (host == null) Connect(); return host; } }
    }

    public class PropertyData
    {
        public string Name { get; private set; }
        public object Value { get; private set; }
        internal PropertyData(string name, object value) { Name = name; Value = value; }
    }

    public class PropertyDataCollection : IEnumerable
    {
        internal List<PropertyData> items = new List<PropertyData>();
        public int Count { get { return items.Count; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class QualifierData
    {
        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    /// <summary>The data files hold no qualifiers, so every object's collection is empty.</summary>
    public class QualifierDataCollection : IEnumerable
    {
        public int Count { get { return 0; } }
        public IEnumerator GetEnumerator() { return new List<QualifierData>().GetEnumerator(); }
    }

    /// <summary>
    /// A class instance, embedded object or method parameter set: named properties of a WMI class,
    /// looked up without regard to case. Asking for a property the class does not have throws
    /// ManagementException "Not found", as WMI does.
    /// </summary>
    public class ManagementBaseObject : IDisposable
    {
        internal string className;
        internal List<string> names = new List<string>();
        internal Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal WmiHost host;
        internal string nameSpace;
        internal string relPath = "";
        internal Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal ManagementBaseObject(string className) { this.className = className; }

        internal virtual void Bind() { }

        public object this[string propertyName]
        {
            get
            {
                Bind();
                object v;
                if (values.TryGetValue(propertyName, out v)) return v;
                foreach (PropertyData pd in SystemProperties.items)
                    if (string.Equals(pd.Name, propertyName, StringComparison.OrdinalIgnoreCase)) return pd.Value;
                throw new ManagementException("Not found ");
            }
            set
            {
                Bind();
                if (!values.ContainsKey(propertyName)) names.Add(propertyName);
                values[propertyName] = value;
            }
        }

        public PropertyDataCollection Properties
        {
            get
            {
                Bind();
                PropertyDataCollection pdc = new PropertyDataCollection();
                foreach (string n in names) pdc.items.Add(new PropertyData(n, values[n]));
                return pdc;
            }
        }

        /// <summary>
        /// Lists only six system properties, __GENUS through __PATH. Real WMI objects also carry
        /// __SUPERCLASS, __DYNASTY, __DERIVATION and __PROPERTY_COUNT, and asking the indexer for
        /// those here throws "Not found".
        /// </summary>
        public PropertyDataCollection SystemProperties
        {
            get
            {
                Bind();
                PropertyDataCollection pdc = new PropertyDataCollection();
                string server = host == null ? null : host.Name;
                pdc.items.Add(new PropertyData("__GENUS", relPath == "" ? 1 : 2));
                pdc.items.Add(new PropertyData("__CLASS", className));
                pdc.items.Add(new PropertyData("__RELPATH", relPath == "" ? null : relPath));
                pdc.items.Add(new PropertyData("__SERVER", relPath == "" ? null : server));
                pdc.items.Add(new PropertyData("__NAMESPACE", relPath == "" ? null : nameSpace));
                pdc.items.Add(new PropertyData("__PATH", relPath == "" ? null : @"\\" + server + @"\" + nameSpace + ":" + relPath));
                return pdc;
            }
        }

        public QualifierDataCollection Qualifiers { get { return new QualifierDataCollection(); } }

        /// <summary>
        /// Does nothing in this stub, while the real object releases the COM object it wraps.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>
    /// An instance of a host's class. Made by a query, or from an object path for the local machine,
    /// e.g. new ManagementObject("Win32_ComputerSystem.Name='PC1'"), which is looked up on first use.
    /// </summary>
    public class ManagementObject : ManagementBaseObject
    {
        internal System.Xml.Linq.XElement source;
        internal ManagementScope scope;
        string unboundPath;

        internal ManagementObject(string className, WmiHost host) : base(className) { this.host = host; }

        public ManagementObject(string path) : base(null) { unboundPath = path; }

        internal override void Bind()
        {
            if (unboundPath == null) return;
            string p = unboundPath;
            unboundPath = null;
            ManagementPath mp = new ManagementPath(p);
            string ns = @"root\cimv2";
            string server = ".";
            if (p.StartsWith(@"\\"))
            {
                int colon = p.IndexOf(':');
                ManagementScope parsed = new ManagementScope(p.Substring(0, colon));
                server = parsed.server;
                ns = parsed.nameSpace;
                p = p.Substring(colon + 1);
            }
            scope = new ManagementScope(@"\\" + server + @"\" + ns);
            ManagementObject found = scope.Host.Resolve(ns, p);
            if (found == null) throw new ManagementException("Not found ");
            className = found.className;
            names = found.names;
            values = found.values;
            host = found.host;
            nameSpace = found.nameSpace;
            relPath = found.relPath;
            types = found.types;
            source = found.source;
        }

        public ManagementScope Scope { get { Bind(); return scope; } set { scope = value; } }

        public ManagementPath Path
        {
            get
            {
                Bind();
                return new ManagementPath(relPath == "" ? "" : @"\\" + host.Name + @"\" + nameSpace + ":" + relPath);
            }
        }

        /// <summary>
        /// Ignores methodName and returns an empty parameter object that accepts any property set
        /// on it. Real WMI returns the method's declared in-parameters and throws
        /// ManagementException when the method, or a property set on the result, is not defined.
        /// </summary>
        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            Bind();
            return new ManagementBaseObject("__PARAMETERS");
        }

        public virtual ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            Bind();
            return scope.Host.InvokeMethod(this, methodName, inParameters);
        }

        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            return GetRelated(relatedClass, null, null, null, null, null, false, null);
        }

        /// <summary>
        /// This stub ignores relationshipQualifier, relatedQualifier, classDefinitionsOnly and
        /// options. The real method puts them into the ASSOCIATORS OF query it runs.
        /// </summary>
        public ManagementObjectCollection GetRelated(string relatedClass, string relationshipClass, string relationshipQualifier,
            string relatedQualifier, string relatedRole, string thisRole, bool classDefinitionsOnly, EnumerationOptions options)
        {
            Bind();
            return new ManagementObjectCollection(scope.Host.Associators(this, relationshipClass, relatedClass, thisRole, relatedRole));
        }
    }

    /// <summary>
    /// A class of a host's namespace. Its methods are those of StdRegProv, answered from the registry
    /// keys of the host's data file.
    /// </summary>
    public class ManagementClass : ManagementObject
    {
        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options) : base(path.ClassName, null)
        {
            this.scope = scope;
            nameSpace = scope.nameSpace;
        }

        // Like WMI, the class is looked up on first use, not when it is made.
        internal override void Bind()
        {
            if (host != null) return;
            scope.Host.CheckClass(nameSpace, className);
            host = scope.Host;
        }

        public override ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            Bind();
            return host.InvokeRegistry(className, methodName, inParameters, scope.Options.Context);
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        List<ManagementObject> items;
        internal ManagementObjectCollection(List<ManagementObject> items) { this.items = items; }
        public int Count { get { return items.Count; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public void Dispose() { }
    }

    /// <summary>
    /// Runs a WQL SELECT or ASSOCIATORS OF query on a scope (see Wql.cs for the forms it reads).
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementScope Scope { get; set; }
        public ObjectQuery Query { get; set; }
        public EnumerationOptions Options { get; set; }

        public ManagementObjectSearcher(string scope, string queryString) : this(new ManagementScope(scope), new ObjectQuery(queryString)) { }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            Scope = scope;
            Query = query;
            Options = new EnumerationOptions();
        }

        /// <summary>
        /// Options, including its Timeout, is never read here. The real searcher applies the
        /// enumeration options to the query.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(Wql.Run(Scope, Query.QueryString));
        }

        public void Dispose() { }
    }

    /// <summary>
    /// WMI dates are DMTF text, yyyymmddHHMMSS.mmmmmmsUUU, where sUUU is the offset from UTC in
    /// minutes: "20240131093000.000000+060" is 09:30 at UTC+1.
    /// </summary>
    public static class ManagementDateTimeConverter
    {
        public static DateTime ToDateTime(string dmtfDate)
        {
            if (dmtfDate == null || dmtfDate.Length != 25 || dmtfDate[14] != '.') throw new ArgumentOutOfRangeException("dmtfDate");
            try
            {
                DateTime dt = DateTime.ParseExact(dmtfDate.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                dt = dt.AddTicks(long.Parse(dmtfDate.Substring(15, 6), CultureInfo.InvariantCulture) * 10);
                int offset = int.Parse(dmtfDate.Substring(22, 3), CultureInfo.InvariantCulture) * (dmtfDate[21] == '-' ? -1 : 1);
                return DateTime.SpecifyKind(dt.AddMinutes(-offset), DateTimeKind.Utc).ToLocalTime();
            }
            catch (FormatException) { throw new ArgumentOutOfRangeException("dmtfDate"); }
        }
    }
}
