// Stand-in for SimpleJSON (the old flavour with JSONClass): a JSON tree with a real parser and writer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        /// <summary>
        /// Value and the As* properties are read-only here; in SimpleJSON they also have setters
        /// that store the new value as text.
        /// </summary>
        public virtual string Value { get { return ""; } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) { Add("", aItem); }

        public virtual int AsInt { get { int v; return int.TryParse(Value, out v) ? v : 0; } }
        public virtual float AsFloat { get { float v; return float.TryParse(Value, out v) ? v : 0f; } }
        public virtual bool AsBool
        {
            get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
        }
        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        internal virtual void Write(StringBuilder sb) { }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal static bool IsNull(object o) { return o == null || o is JSONLazyCreator; }
        public static bool operator ==(JSONNode a, object b) { return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b)); }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public class JSONData : JSONNode
    {
        private string m_Data;
        /// <summary>
        /// A null string is kept as an empty value here, where SimpleJSON's JSONData stores the
        /// null itself.
        /// </summary>
        public JSONData(string aData) { m_Data = aData ?? ""; }
        public override string Value { get { return m_Data; } }
        internal override void Write(StringBuilder sb) { WriteString(sb, m_Data); }
    }

    public class JSONArray : JSONNode
    {
        private List<JSONNode> m_List = new List<JSONNode>();
        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : new JSONLazyCreator(this, null); }
            set
            {
                if (aIndex >= 0 && aIndex < m_List.Count) m_List[aIndex] = value;
                else m_List.Add(value);
            }
        }
        public override int Count { get { return m_List.Count; } }
        public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }
        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) sb.Append(',');
                m_List[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONClass : JSONNode
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        /// <summary>
        /// Only string keys reach an object's members here; an int index falls back to the base and
        /// gives null, while SimpleJSON's JSONClass returns the member at that position.
        /// </summary>
        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode n;
                return m_Dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey);
            }
            set { m_Dict[aKey] = value; }
        }
        public override int Count { get { return m_Dict.Count; } }
        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey)) aKey = Guid.NewGuid().ToString();
            m_Dict[aKey] = aItem;
        }
        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> kv in m_Dict)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, kv.Key);
                sb.Append(':');
                kv.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    // A missing key or index: reads as empty and == null; writing into it creates it in its parent.
    internal class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private string m_Key;
        private JSONNode m_Made;

        public JSONLazyCreator(JSONNode aNode, string aKey) { m_Node = aNode; m_Key = aKey; }

        private T Make<T>() where T : JSONNode, new()
        {
            if (m_Made is T) return (T)m_Made;
            T made = new T();
            m_Made = made;
            if (m_Key == null) m_Node.Add(made);
            else m_Node.Add(m_Key, made);
            return made;
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Make<JSONClass>()[aKey] = value; }
        }
        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this, null); }
            set { Make<JSONArray>().Add(value); }
        }
        public override void Add(JSONNode aItem) { Make<JSONArray>().Add(aItem); }
        public override void Add(string aKey, JSONNode aItem) { Make<JSONClass>().Add(aKey, aItem); }
        /// <summary>
        /// Of the As* reads, only AsArray adds a node to the parent here; SimpleJSON's lazy creator
        /// also inserts a default value into the parent when AsInt, AsFloat or AsBool is read.
        /// </summary>
        public override JSONArray AsArray { get { return Make<JSONArray>(); } }
    }

    public static class JSON
    {
        // Parses standard JSON; numbers, true, false and null are kept as their text. Bad input gives null.
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null) return null;
            int i = 0;
            try
            {
                JSONNode n = ParseValue(aJSON, ref i);
                SkipSpace(aJSON, ref i);
                return i == aJSON.Length ? n : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == '\uFEFF')) i++;
        }

        private static char Next(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length) throw new FormatException();
            return s[i];
        }

        private static void Expect(string s, ref int i, char c)
        {
            if (Next(s, ref i) != c) throw new FormatException();
            i++;
        }

        private static JSONNode ParseValue(string s, ref int i)
        {
            char c = Next(s, ref i);
            if (c == '{')
            {
                JSONClass obj = new JSONClass();
                i++;
                if (Next(s, ref i) == '}') { i++; return obj; }
                while (true)
                {
                    if (Next(s, ref i) != '"') throw new FormatException();
                    string key = ParseString(s, ref i);
                    Expect(s, ref i, ':');
                    obj[key] = ParseValue(s, ref i);
                    c = Next(s, ref i);
                    i++;
                    if (c == '}') return obj;
                    if (c != ',') throw new FormatException();
                }
            }
            if (c == '[')
            {
                JSONArray arr = new JSONArray();
                i++;
                if (Next(s, ref i) == ']') { i++; return arr; }
                while (true)
                {
                    arr.Add(ParseValue(s, ref i));
                    c = Next(s, ref i);
                    i++;
                    if (c == ']') return arr;
                    if (c != ',') throw new FormatException();
                }
            }
            if (c == '"') return new JSONData(ParseString(s, ref i));
            int start = i;
            while (i < s.Length && ",:]}\"{[".IndexOf(s[i]) < 0 && !char.IsWhiteSpace(s[i])) i++;
            string token = s.Substring(start, i - start);
            double d;
            // Unquoted text other than a number, true, false or null is rejected here;
            // SimpleJSON's parser keeps any such text as a value, and it throws on mismatched
            // brackets, where this Parse returns null.
            if (token != "true" && token != "false" && token != "null"
                && !double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw new FormatException();
            return new JSONData(token);
        }

        private static string ParseString(string s, ref int i)
        {
            StringBuilder sb = new StringBuilder();
            i++;
            while (true)
            {
                if (i >= s.Length) throw new FormatException();
                char c = s[i++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (i >= s.Length) throw new FormatException();
                c = s[i++];
                switch (c)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (i + 4 > s.Length) throw new FormatException();
                        sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        i += 4;
                        break;
                    default: sb.Append(c); break;
                }
            }
        }
    }
}
