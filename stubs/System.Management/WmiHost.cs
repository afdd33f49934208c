// Stand-in for the WMI service of Windows hosts: reads one host's data file and answers from it.
//
// Folder: the environment variable WMI_HOSTS_DIR, or else wmi-hosts/ next to this assembly.
// File:   <host>.xml, the host name as the code gives it, in lower case (pc1.xml, 192.168.1.20.xml).
//         The local machine (".", "localhost", "127.0.0.1" or Environment.MachineName) is localhost.xml.
// A host without a file cannot be reached: COMException "The RPC server is unavailable" (0x800706BA).
// A remote host whose <host> element names user and password takes only those credentials (a user
// name given with or without its domain); any other, or none, is refused with
// UnauthorizedAccessException "Access is denied" (E_ACCESSDENIED). The local machine takes no
// credentials: WMI's ManagementException "User credentials cannot be used for local connections".
//
// <host name="PC1" user="CORP\admin" password="...">
//   <namespace name="root\cimv2">
//     <class name="Win32_UserAccount" key="Domain,Name" LocalAccount="boolean" />  property types
//     <Win32_UserAccount Domain="PC1" Name="admin" LocalAccount="true" />           one instance
//   </namespace>
//   <registry>
//     <key path="HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion">
//       <value name="ProductName">Windows 10 Pro</value>
//     </key>
//   </registry>
// </host>
//
// Classes: an element named after a class is one instance; its attributes are property values. A
// <class> element gives the types of properties that are not strings (boolean, uint8, sint8, uint16,
// sint16, uint32, sint32, uint64, sint64, real32, real64, char16, datetime, ref, object, and arrays
// such as string[] or object[]), the key properties of the instances' paths, and the types of the
// output parameters of methods (<method name="..." Out="type" />; ReturnValue is uint32). A class
// may have a <class> element and no instances. The properties of a class are those its <class>
// element and its instances name; an instance lacking one has it null.
// Dates (datetime) are DMTF text: 20240131093000.000000+060, or now-N: N days (a decimal) before now,
// for data that must stay recent (event logs). A ref is an object path such as
// Win32_UserAccount.Domain='PC1',Name='admin'; associations (Win32_LoggedOnUser...) are instances
// with ref properties, and ASSOCIATORS OF and GetRelated follow them.
// A property may also be a child element: text, or <v> items for an array, or instances of a class
// for an embedded object or an object array. An instance's <method name="M" Out="..."> child is what
// calling M on it returns (out parameters as attributes or children); with in.X="text" it answers
// only when the in parameter X (or an item of it) contains that text.
// Registry (the StdRegProv class of root\default and root\cimv2): <key path="HIVE\path"> elements,
// HIVE one of HKLM, HKCU, HKU, HKCR, HKCC; <value name="..." type="REG_SZ">, the type REG_SZ (the
// default), REG_EXPAND_SZ, REG_DWORD, REG_QWORD, REG_MULTI_SZ (<v> items) or REG_BINARY (hex bytes
// separated by blanks). A key's subkeys are the keys whose paths continue it. With the context value
// __ProviderArchitecture = 32, HKLM\SOFTWARE is read from HKLM\SOFTWARE\Wow6432Node, as on 64-bit
// Windows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace System.Management
{
    internal class WmiHost
    {
        XElement root;
        internal string Name;

        internal static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("WMI_HOSTS_DIR");
                if (!string.IsNullOrEmpty(dir)) return dir;
                return Path.Combine(Path.GetDirectoryName(typeof(WmiHost).Assembly.Location), "wmi-hosts");
            }
        }

        internal static bool IsLocal(string server)
        {
            string s = server.ToLowerInvariant();
            return s == "." || s == "localhost" || s == "127.0.0.1" || s == Environment.MachineName.ToLowerInvariant();
        }

        internal static WmiHost Open(string server, string nameSpace, ConnectionOptions options)
        {
            bool local = IsLocal(server);
            if (local && !string.IsNullOrEmpty(options.Username))
                throw new ManagementException("User credentials cannot be used for local connections ");
            string file = Path.Combine(Folder, (local ? "localhost" : server.ToLowerInvariant()) + ".xml");
            if (!File.Exists(file))
                throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)", unchecked((int)0x800706BA));
            WmiHost host = new WmiHost();
            host.root = XDocument.Load(file).Root;
            host.Name = (string)host.root.Attribute("name") ?? (local ? Environment.MachineName : server).ToUpperInvariant();
            string user = (string)host.root.Attribute("user");
            if (!local && user != null && !(SameUser(user, options.Username) && (string)host.root.Attribute("password") == options.Password))
                throw new UnauthorizedAccessException("Access is denied. (Exception from HRESULT: 0x80070005 (E_ACCESSDENIED))");
            host.Namespace(nameSpace);
            return host;
        }

        static bool SameUser(string expected, string given)
        {
            if (string.IsNullOrEmpty(given)) return false;
            if (string.Equals(expected, given, StringComparison.OrdinalIgnoreCase)) return true;
            if (expected.Contains("\\") == given.Contains("\\")) return false;
            return string.Equals(expected.Split('\\').Last(), given.Split('\\').Last(), StringComparison.OrdinalIgnoreCase);
        }

        // Every Windows machine has root\default and root\cimv2 (they hold StdRegProv).
        XElement Namespace(string nameSpace)
        {
            XElement ns = root.Elements("namespace").FirstOrDefault(e => string.Equals((string)e.Attribute("name"), nameSpace, StringComparison.OrdinalIgnoreCase));
            if (ns == null && (string.Equals(nameSpace, @"root\default", StringComparison.OrdinalIgnoreCase) || string.Equals(nameSpace, @"root\cimv2", StringComparison.OrdinalIgnoreCase)))
                ns = new XElement("namespace", new XAttribute("name", nameSpace));
            if (ns == null) throw new ManagementException("Invalid namespace ");
            return ns;
        }

        static bool Is(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        static XElement ClassDecl(XElement ns, string className)
        {
            return ns.Elements("class").FirstOrDefault(e => Is((string)e.Attribute("name"), className));
        }

        static IEnumerable<XElement> InstanceElements(XElement ns, string className)
        {
            return ns.Elements().Where(e => e.Name.LocalName != "class" && (className == null || Is(e.Name.LocalName, className)));
        }

        internal void CheckClass(string nameSpace, string className)
        {
            XElement ns = Namespace(nameSpace);
            if (Is(className, "StdRegProv") && (Is(nameSpace, @"root\default") || Is(nameSpace, @"root\cimv2"))) return;
            if (ClassDecl(ns, className) == null && !InstanceElements(ns, className).Any()) throw new ManagementException("Invalid class ");
        }

        /// <summary>All instances of the class, each with every property of the class.</summary>
        internal List<ManagementObject> Instances(string nameSpace, string className)
        {
            CheckClass(nameSpace, className);
            XElement ns = Namespace(nameSpace);
            List<string> names = PropertyNames(ns, className);
            List<ManagementObject> list = new List<ManagementObject>();
            foreach (XElement e in InstanceElements(ns, className))
            {
                ManagementObject mo = new ManagementObject(e.Name.LocalName, this);
                Fill(mo, e, ns, ClassDecl(ns, className), names);
                mo.source = e;
                mo.nameSpace = (string)ns.Attribute("name");
                mo.relPath = RelPath(mo, ClassDecl(ns, className));
                list.Add(mo);
            }
            return list;
        }

        static List<string> PropertyNames(XElement ns, string className)
        {
            List<string> names = new List<string>();
            XElement decl = ClassDecl(ns, className);
            IEnumerable<XElement> sources = InstanceElements(ns, className);
            if (decl != null) sources = new XElement[] { decl }.Concat(sources);
            foreach (XElement e in sources)
            {
                IEnumerable<string> n = e.Attributes().Select(a => a.Name.LocalName).Concat(e.Elements().Where(c => c.Name.LocalName != "method").Select(c => c.Name.LocalName));
                if (e == decl) n = n.Where(a => a != "name" && a != "key");
                foreach (string p in n) if (!names.Any(x => Is(x, p))) names.Add(p);
            }
            return names;
        }

        /// <summary>Sets the properties of mo from the attributes and children of e, typed by decl.</summary>
        void Fill(ManagementBaseObject mo, XElement e, XElement ns, XElement decl, List<string> names)
        {
            if (decl != null)
                foreach (XAttribute a in decl.Attributes())
                    if (a.Name.LocalName != "name" && a.Name.LocalName != "key") mo.types[a.Name.LocalName] = a.Value;
            foreach (string n in names) mo[n] = null;
            foreach (XAttribute a in e.Attributes()) mo[a.Name.LocalName] = Convert(TypeOf(mo, a.Name.LocalName), a.Value, null, ns);
            foreach (XElement c in e.Elements().Where(c => c.Name.LocalName != "method"))
                mo[c.Name.LocalName] = Convert(TypeOf(mo, c.Name.LocalName), c.Value, c, ns);
        }

        static string TypeOf(ManagementBaseObject mo, string property)
        {
            string t;
            return mo.types.TryGetValue(property, out t) ? t : "string";
        }

        object Convert(string type, string text, XElement element, XElement ns)
        {
            if (type.EndsWith("[]"))
            {
                string itemType = type.Substring(0, type.Length - 2);
                List<object> items = new List<object>();
                foreach (XElement c in element == null ? new XElement[0] : element.Elements())
                    items.Add(itemType == "object" ? Embedded(c, ns) : Convert(itemType, c.Value, null, ns));
                Array array = Array.CreateInstance(itemType == "object" ? typeof(ManagementBaseObject) : ClrType(itemType), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            if (type == "object") return element == null || !element.HasElements ? null : Embedded(element.Elements().First(), ns);
            Type clr = ClrType(type);
            if (type == "datetime" && text.StartsWith("now-"))
                return (DateTime.UtcNow - TimeSpan.FromDays(double.Parse(text.Substring(4), CultureInfo.InvariantCulture))).ToString("yyyyMMddHHmmss") + ".000000+000";
            if (clr == typeof(string)) return text;
            if (clr == typeof(bool)) return text.Trim() == "1" || Is(text.Trim(), "true");
            if (clr == typeof(char)) return text[0];
            string s = text.Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return System.Convert.ChangeType(ulong.Parse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture), clr, CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(s, clr, CultureInfo.InvariantCulture);
        }

        static Type ClrType(string type)
        {
            switch (type)
            {
                case "boolean": return typeof(bool);
                case "uint8": return typeof(byte);
                case "sint8": return typeof(sbyte);
                case "uint16": return typeof(ushort);
                case "sint16": return typeof(short);
                case "uint32": return typeof(uint);
                case "sint32": return typeof(int);
                case "uint64": return typeof(ulong);
                case "sint64": return typeof(long);
                case "real32": return typeof(float);
                case "real64": return typeof(double);
                case "char16": return typeof(char);
                default: return typeof(string);
            }
        }

        ManagementBaseObject Embedded(XElement e, XElement ns)
        {
            ManagementBaseObject mbo = new ManagementBaseObject(e.Name.LocalName);
            Fill(mbo, e, ns, ClassDecl(ns, e.Name.LocalName), PropertyNames(ns, e.Name.LocalName));
            return mbo;
        }

        // Class.Key1="v1",Key2=2 from the <class key="Key1,Key2"> list, or Class=@ without keys.
        static string RelPath(ManagementBaseObject mo, XElement decl)
        {
            string keys = decl == null ? null : (string)decl.Attribute("key");
            if (string.IsNullOrEmpty(keys)) return mo.className + "=@";
            List<string> parts = new List<string>();
            foreach (string k in keys.Split(',').Select(k => k.Trim()))
            {
                object v = mo.values.ContainsKey(k) ? mo.values[k] : null;
                parts.Add(k + "=" + (v is string || v == null ? "\"" + (v + "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"" : v.ToString()));
            }
            return mo.className + "." + string.Join(",", parts);
        }

        /// <summary>
        /// The instance an object path names, e.g. Win32_LogonSession.LogonId="999" or
        /// Win32_UserAccount.Domain='PC1',Name='admin' (values quoted or not), or null.
        /// </summary>
        internal ManagementObject Resolve(string nameSpace, string path)
        {
            string p = path.Trim();
            if (p.StartsWith(@"\\") && p.Contains(":")) p = p.Substring(p.IndexOf(':') + 1);
            int dot = p.IndexOfAny(new char[] { '.', '=' });
            string className = dot < 0 ? p : p.Substring(0, dot);
            Dictionary<string, string> keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int i = dot < 0 || p[dot] == '=' ? p.Length : dot + 1;
            while (i < p.Length)
            {
                int eq = p.IndexOf('=', i);
                if (eq < 0) return null;
                string key = p.Substring(i, eq - i).Trim();
                i = eq + 1;
                string value = "";
                if (i < p.Length && (p[i] == '"' || p[i] == '\''))
                {
                    char q = p[i++];
                    while (i < p.Length && p[i] != q)
                    {
                        if (p[i] == '\\' && i + 1 < p.Length) i++;
                        value += p[i++];
                    }
                    i++;
                }
                else
                {
                    int end = p.IndexOf(',', i);
                    if (end < 0) end = p.Length;
                    value = p.Substring(i, end - i).Trim();
                    i = end;
                }
                keys[key] = value;
                while (i < p.Length && (p[i] == ',' || p[i] == ' ')) i++;
            }
            try
            {
                return Instances(nameSpace, className).FirstOrDefault(mo =>
                    keys.All(k => mo.values.ContainsKey(k.Key) && mo.values[k.Key] != null && Is(mo.values[k.Key].ToString(), k.Value)));
            }
            catch (ManagementException) { return null; }
        }

        /// <summary>
        /// The objects associated with source: for each instance of assocClass (any class when
        /// null) whose ref property role (any when null) names source, the instances its other ref
        /// properties (resultRole only, when given) name, of resultClass when given.
        /// </summary>
        internal List<ManagementObject> Associators(ManagementObject source, string assocClass, string resultClass, string role, string resultRole)
        {
            List<ManagementObject> result = new List<ManagementObject>();
            XElement ns = Namespace(source.nameSpace);
            foreach (string cls in InstanceElements(ns, assocClass).Select(e => e.Name.LocalName).Distinct(StringComparer.OrdinalIgnoreCase).ToList())
            {
                foreach (ManagementObject assoc in Instances(source.nameSpace, cls))
                {
                    List<string> refs = assoc.names.Where(n => TypeOf(assoc, n) == "ref" && assoc.values[n] != null).ToList();
                    if (!refs.Any(r => (role == null || Is(r, role)) && SameInstance(Resolve(source.nameSpace, (string)assoc.values[r]), source))) continue;
                    foreach (string r in refs.Where(r => resultRole == null || Is(r, resultRole)))
                    {
                        ManagementObject other = Resolve(source.nameSpace, (string)assoc.values[r]);
                        if (other == null || SameInstance(other, source) || (resultClass != null && !Is(other.className, resultClass))) continue;
                        if (result.Any(x => x.source == other.source)) continue;
                        other.scope = source.scope;
                        result.Add(other);
                    }
                }
            }
            return result;
        }

        static bool SameInstance(ManagementObject a, ManagementObject b) { return a != null && b != null && a.source == b.source; }

        /// <summary>
        /// Calls a method on an instance: the first of its <method> answers with that name whose
        /// in.X conditions the in parameters meet.
        /// </summary>
        internal ManagementBaseObject InvokeMethod(ManagementObject mo, string methodName, ManagementBaseObject inParams)
        {
            XElement ns = Namespace(mo.nameSpace);
            foreach (XElement m in mo.source == null ? new XElement[0] : mo.source.Elements("method").Where(m => Is((string)m.Attribute("name"), methodName)))
            {
                bool match = true;
                foreach (XAttribute cond in m.Attributes().Where(a => a.Name.LocalName.StartsWith("in.")))
                {
                    object given = null;
                    if (inParams != null) inParams.values.TryGetValue(cond.Name.LocalName.Substring(3), out given);
                    IEnumerable<object> items = given is Array ? ((Array)given).Cast<object>() : new object[] { given };
                    if (!items.Any(x => x != null && x.ToString().IndexOf(cond.Value, StringComparison.OrdinalIgnoreCase) >= 0)) match = false;
                }
                if (!match) continue;
                ManagementBaseObject outParams = new ManagementBaseObject("__PARAMETERS");
                outParams.types["ReturnValue"] = "uint32";
                XElement decl = ClassDecl(ns, mo.className);
                XElement mdecl = decl == null ? null : decl.Elements("method").FirstOrDefault(d => Is((string)d.Attribute("name"), methodName));
                if (mdecl != null)
                    foreach (XAttribute a in mdecl.Attributes().Where(a => a.Name.LocalName != "name")) outParams.types[a.Name.LocalName] = a.Value;
                foreach (XAttribute a in m.Attributes().Where(a => a.Name.LocalName != "name" && !a.Name.LocalName.StartsWith("in.")))
                    outParams[a.Name.LocalName] = Convert(TypeOf(outParams, a.Name.LocalName), a.Value, null, ns);
                foreach (XElement c in m.Elements())
                    outParams[c.Name.LocalName] = Convert(TypeOf(outParams, c.Name.LocalName), c.Value, c, ns);
                return outParams;
            }
            throw new ManagementException("Not supported ");
        }

        static readonly string[] hives = { "HKCR", "HKCU", "HKLM", "HKU", "", "HKCC" };
        const uint ERROR_FILE_NOT_FOUND = 2;
        const uint WBEM_E_TYPE_MISMATCH = 0x80041005;

        /// <summary>StdRegProv's EnumKey, EnumValues and Get...Value, read from the host's registry keys.</summary>
        internal ManagementBaseObject InvokeRegistry(string className, string methodName, ManagementBaseObject inParams, ManagementNamedValueCollection context)
        {
            if (!Is(className, "StdRegProv")) throw new ManagementException("Not supported ");
            Func<string, object> arg = n => { object v = null; if (inParams != null) inParams.values.TryGetValue(n, out v); return v; };
            uint hDefKey = arg("hDefKey") == null ? 0x80000002 : System.Convert.ToUInt32(arg("hDefKey"));
            string hive = hDefKey >= 0x80000000 && hDefKey - 0x80000000 < hives.Length ? hives[hDefKey - 0x80000000] : "";
            string subKey = ((string)arg("sSubKeyName") ?? "").Trim('\\');
            object arch;
            if (hive == "HKLM" && context.values.TryGetValue("__ProviderArchitecture", out arch) && System.Convert.ToInt32(arch) == 32
                && (Is(subKey, "SOFTWARE") || subKey.StartsWith(@"SOFTWARE\", StringComparison.OrdinalIgnoreCase))
                && !subKey.StartsWith(@"SOFTWARE\Wow6432Node", StringComparison.OrdinalIgnoreCase))
                subKey = @"SOFTWARE\Wow6432Node" + subKey.Substring(8);
            string keyPath = hive + (subKey == "" ? "" : "\\" + subKey);

            ManagementBaseObject outParams = new ManagementBaseObject("__PARAMETERS");
            List<XElement> keys = root.Elements("registry").Elements("key").ToList();
            List<XElement> key = keys.Where(k => Is(KeyPath(k), keyPath)).ToList();
            List<string> subKeys = keys.Select(k => KeyPath(k)).Where(p => p.StartsWith(keyPath + "\\", StringComparison.OrdinalIgnoreCase))
                .Select(p => p.Substring(keyPath.Length + 1).Split('\\')[0]).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (key.Count == 0 && subKeys.Count == 0 && hive != "" && subKey != "")
            {
                outParams["ReturnValue"] = ERROR_FILE_NOT_FOUND;
                return outParams;
            }
            List<XElement> values = key.SelectMany(k => k.Elements("value")).ToList();
            if (Is(methodName, "EnumKey"))
            {
                outParams["sNames"] = subKeys.Count == 0 ? null : subKeys.ToArray();
                outParams["ReturnValue"] = 0u;
                return outParams;
            }
            if (Is(methodName, "EnumValues"))
            {
                outParams["sNames"] = values.Count == 0 ? null : values.Select(v => (string)v.Attribute("name") ?? "").ToArray();
                outParams["Types"] = values.Count == 0 ? null : values.Select(v => Array.IndexOf(regTypes, RegType(v))).ToArray();
                outParams["ReturnValue"] = 0u;
                return outParams;
            }
            string[] wanted = { "GetStringValue", "REG_SZ", "sValue", "GetDWORDValue", "REG_DWORD", "uValue", "GetMultiStringValue", "REG_MULTI_SZ", "sValue", "GetBinaryValue", "REG_BINARY", "uValue" };
            int w = Array.FindIndex(wanted, x => Is(x, methodName));
            if (w < 0 || w % 3 != 0) throw new ManagementException("Not supported ");
            XElement value = values.FirstOrDefault(v => Is((string)v.Attribute("name") ?? "", (string)arg("sValueName") ?? ""));
            if (value == null)
            {
                outParams["ReturnValue"] = ERROR_FILE_NOT_FOUND;
                return outParams;
            }
            if (RegType(value) != wanted[w + 1])
            {
                outParams["ReturnValue"] = WBEM_E_TYPE_MISMATCH;
                return outParams;
            }
            object data;
            switch (wanted[w + 1])
            {
                case "REG_DWORD": data = (uint)Convert("uint32", value.Value, null, null); break;
                case "REG_MULTI_SZ": data = value.Elements("v").Select(v => v.Value).ToArray(); break;
                case "REG_BINARY":
                    data = value.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(b => byte.Parse(b, NumberStyles.HexNumber)).ToArray();
                    break;
                default: data = value.Value; break;
            }
            outParams[wanted[w + 2]] = data;
            outParams["ReturnValue"] = 0u;
            return outParams;
        }

        // Index = the type number EnumValues gives.
        static readonly string[] regTypes = { "", "REG_SZ", "REG_EXPAND_SZ", "REG_BINARY", "REG_DWORD", "", "", "REG_MULTI_SZ", "", "", "", "REG_QWORD" };

        static string RegType(XElement value) { return ((string)value.Attribute("type") ?? "REG_SZ").ToUpperInvariant(); }

        static string KeyPath(XElement key)
        {
            string p = ((string)key.Attribute("path") ?? "").Trim('\\');
            string[] longNames = { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS", "", "HKEY_CURRENT_CONFIG" };
            string first = p.Split('\\')[0];
            int h = Array.FindIndex(longNames, n => n != "" && Is(n, first));
            return h < 0 ? p : hives[h] + p.Substring(first.Length);
        }
    }
}
