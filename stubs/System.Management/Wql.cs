// Stand-in for the WMI service of Windows hosts: the WQL queries the project sends, answered from
// a host's data file (WmiHost.cs).
//   SELECT * | Prop1, Prop2 FROM Class [WHERE condition]
//     condition: Prop op literal, joined by AND / OR, grouped by ( ); op one of = <> != < > <= >=;
//     literal 'text' or "text" (\ escapes the next character), a number, true or false. Text is
//     compared without regard to case, numbers as numbers, booleans as booleans, and datetime
//     properties as dates (the literal in DMTF form or as the local culture writes a date).
//   ASSOCIATORS OF {ObjectPath} [WHERE AssocClass = A ResultClass = C Role = R ResultRole = RR]
// Anything else is refused as WMI refuses it: ManagementException "Invalid query".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    internal class Wql
    {
        internal static List<ManagementObject> Run(ManagementScope scope, string query)
        {
            WmiHost host = scope.Host;
            Match assoc = Regex.Match(query, @"^\s*associators\s+of\s+\{(.*)\}\s*(where\s+(.*))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (assoc.Success)
            {
                Dictionary<string, string> w = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (Match m in Regex.Matches(assoc.Groups[3].Value, @"(\w+)\s*=\s*(\w+)")) w[m.Groups[1].Value] = m.Groups[2].Value;
                ManagementObject source = host.Resolve(scope.nameSpace, assoc.Groups[1].Value);
                if (source == null) throw new ManagementException("Not found ");
                source.scope = scope;
                string a, r, ro, rr;
                w.TryGetValue("AssocClass", out a);
                w.TryGetValue("ResultClass", out r);
                w.TryGetValue("Role", out ro);
                w.TryGetValue("ResultRole", out rr);
                return host.Associators(source, a, r, ro, rr);
            }

            Match select = Regex.Match(query, @"^\s*select\s+(.+?)\s+from\s+(\w+)(\s+where\s+(.*))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!select.Success) throw new ManagementException("Invalid query ");
            List<ManagementObject> all = host.Instances(scope.nameSpace, select.Groups[2].Value);
            List<string> classProps = all.Count > 0 ? all[0].names : null;
            List<string> props = null;
            if (select.Groups[1].Value.Trim() != "*") props = select.Groups[1].Value.Split(',').Select(p => p.Trim()).ToList();
            Func<ManagementObject, bool> where = o => true;
            if (select.Groups[3].Success)
            {
                Wql parser = new Wql(select.Groups[4].Value);
                where = parser.Or();
                if (parser.pos != parser.tokens.Count) throw new ManagementException("Invalid query ");
                foreach (string p in parser.used) Check(classProps, p);
            }
            if (props != null) foreach (string p in props) Check(classProps, p);

            List<ManagementObject> result = new List<ManagementObject>();
            foreach (ManagementObject mo in all.Where(where))
            {
                mo.scope = scope;
                if (props != null)
                {
                    mo.names = mo.names.Where(n => props.Any(p => string.Equals(p, n, StringComparison.OrdinalIgnoreCase))).ToList();
                    foreach (string n in mo.values.Keys.ToList()) if (!mo.names.Contains(n)) mo.values.Remove(n);
                }
                result.Add(mo);
            }
            return result;
        }

        // A class whose properties are unknown (no instances) takes any name.
        static void Check(List<string> classProps, string p)
        {
            if (classProps != null && !classProps.Any(n => string.Equals(n, p, StringComparison.OrdinalIgnoreCase))) throw new ManagementException("Invalid query ");
        }

        // Tokens: kind 'w' word or number, 's' quoted text, 'o' operator, '(' and ')'.
        List<KeyValuePair<char, string>> tokens = new List<KeyValuePair<char, string>>();
        int pos;
        List<string> used = new List<string>();

        Wql(string text)
        {
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '(' || c == ')') { tokens.Add(new KeyValuePair<char, string>(c, c.ToString())); i++; continue; }
                if (c == '\'' || c == '"')
                {
                    string s = "";
                    i++;
                    while (i < text.Length && text[i] != c)
                    {
                        if (text[i] == '\\' && i + 1 < text.Length) i++;
                        s += text[i++];
                    }
                    if (i >= text.Length) throw new ManagementException("Invalid query ");
                    i++;
                    tokens.Add(new KeyValuePair<char, string>('s', s));
                    continue;
                }
                Match m = Regex.Match(text.Substring(i), @"^(<>|!=|<=|>=|=|<|>)");
                if (m.Success) { tokens.Add(new KeyValuePair<char, string>('o', m.Value)); i += m.Length; continue; }
                m = Regex.Match(text.Substring(i), @"^[\w.+-]+");
                if (!m.Success) throw new ManagementException("Invalid query ");
                tokens.Add(new KeyValuePair<char, string>('w', m.Value));
                i += m.Length;
            }
        }

        KeyValuePair<char, string> Next()
        {
            if (pos >= tokens.Count) throw new ManagementException("Invalid query ");
            return tokens[pos++];
        }

        bool Keyword(string word)
        {
            if (pos < tokens.Count && tokens[pos].Key == 'w' && string.Equals(tokens[pos].Value, word, StringComparison.OrdinalIgnoreCase)) { pos++; return true; }
            return false;
        }

        Func<ManagementObject, bool> Or()
        {
            Func<ManagementObject, bool> left = And();
            while (Keyword("or")) { Func<ManagementObject, bool> l = left, r = And(); left = o => l(o) || r(o); }
            return left;
        }

        Func<ManagementObject, bool> And()
        {
            Func<ManagementObject, bool> left = Term();
            while (Keyword("and")) { Func<ManagementObject, bool> l = left, r = Term(); left = o => l(o) && r(o); }
            return left;
        }

        Func<ManagementObject, bool> Term()
        {
            KeyValuePair<char, string> t = Next();
            if (t.Key == '(')
            {
                Func<ManagementObject, bool> inner = Or();
                if (Next().Key != ')') throw new ManagementException("Invalid query ");
                return inner;
            }
            KeyValuePair<char, string> op = Next(), literal = Next();
            if (t.Key != 'w' || op.Key != 'o' || (literal.Key != 'w' && literal.Key != 's')) throw new ManagementException("Invalid query ");
            used.Add(t.Value);
            return o =>
            {
                int? c = Compare(o, t.Value, literal.Value);
                if (c == null) return false;
                switch (op.Value)
                {
                    case "=": return c == 0;
                    case "<": return c < 0;
                    case ">": return c > 0;
                    case "<=": return c <= 0;
                    case ">=": return c >= 0;
                    default: return c != 0;
                }
            };
        }

        // Null when the property is null, an array or an object, which no comparison matches.
        static int? Compare(ManagementObject o, string property, string literal)
        {
            object v = o.values[property];
            if (v == null || v is Array || v is ManagementBaseObject) return null;
            string type;
            o.types.TryGetValue(property, out type);
            if (v is bool) return ((bool)v).CompareTo(literal == "1" || string.Equals(literal, "true", StringComparison.OrdinalIgnoreCase));
            if (type == "datetime")
            {
                DateTime lit;
                try { lit = ManagementDateTimeConverter.ToDateTime(literal); }
                catch (ArgumentOutOfRangeException) { lit = DateTime.Parse(literal, CultureInfo.CurrentCulture); }
                return ManagementDateTimeConverter.ToDateTime((string)v).CompareTo(lit);
            }
            if (v is string || v is char) return string.Compare(v.ToString(), literal, StringComparison.OrdinalIgnoreCase);
            return Convert.ToDouble(v, CultureInfo.InvariantCulture).CompareTo(double.Parse(literal, CultureInfo.InvariantCulture));
        }
    }
}
