// Stand-in for SimpleJSON as bundled with UTNotifications (JSONNode, JSONArray, JSONClass, JSONData in namespace
// UTNotifications): a small JSON tree with a writer (ToString) and a parser (JSONNode.Parse).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UTNotifications
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[int index] { get { return null; } }
        public virtual JSONNode this[string key] { get { return null; } }
        public virtual string Value { get { return string.Empty; } }
        public virtual int Count { get { return 0; } }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal abstract void Write(StringBuilder sb);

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
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        public static JSONNode Parse(string json)
        {
            int i = 0;
            JSONNode node = ParseValue(json, ref i);
            SkipSpace(json, ref i);
            if (i != json.Length) throw new FormatException("JSON: unexpected text at " + i);
            return node;
        }

        static JSONNode ParseValue(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length) throw new FormatException("JSON: unexpected end");
            if (s[i] == '{')
            {
                var obj = new JSONClass();
                if (Close(s, ref i, '}')) return obj;
                do
                {
                    SkipSpace(s, ref i);
                    string key = ParseString(s, ref i);
                    SkipSpace(s, ref i);
                    Expect(s, ref i, ':');
                    obj.Add(key, ParseValue(s, ref i));
                } while (Next(s, ref i, '}'));
                return obj;
            }
            if (s[i] == '[')
            {
                var array = new JSONArray();
                if (Close(s, ref i, ']')) return array;
                do array.Add(ParseValue(s, ref i)); while (Next(s, ref i, ']'));
                return array;
            }
            if (s[i] == '"') return new JSONData(ParseString(s, ref i));
            int start = i;
            while (i < s.Length && ",:]} \t\r\n".IndexOf(s[i]) < 0) i++;
            if (i == start) throw new FormatException("JSON: unexpected '" + s[i] + "' at " + i);
            return new JSONData(s.Substring(start, i - start));
        }

        // Past the opening bracket; true when the container is empty.
        static bool Close(string s, ref int i, char close)
        {
            i++;
            SkipSpace(s, ref i);
            if (i < s.Length && s[i] == close) { i++; return true; }
            return false;
        }

        // After an element: true on ',' (another element follows), false on the closing bracket.
        static bool Next(string s, ref int i, char close)
        {
            SkipSpace(s, ref i);
            if (i < s.Length && s[i] == ',') { i++; return true; }
            Expect(s, ref i, close);
            return false;
        }

        static string ParseString(string s, ref int i)
        {
            Expect(s, ref i, '"');
            var sb = new StringBuilder();
            while (true)
            {
                if (i >= s.Length) throw new FormatException("JSON: unterminated string");
                char c = s[i++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (i >= s.Length) throw new FormatException("JSON: unterminated string");
                c = s[i++];
                switch (c)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (i + 4 > s.Length) throw new FormatException("JSON: bad \\u escape");
                        sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
                        i += 4;
                        break;
                    default: sb.Append(c); break;
                }
            }
        }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c) throw new FormatException("JSON: expected '" + c + "' at " + i);
            i++;
        }
    }

    public class JSONData : JSONNode
    {
        readonly string value;
        public JSONData(string value) { this.value = value ?? string.Empty; }
        public override string Value { get { return value; } }
        internal override void Write(StringBuilder sb) { WriteString(sb, value); }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();
        public void Add(JSONNode item) { items.Add(item); }
        public override JSONNode this[int index] { get { return index >= 0 && index < items.Count ? items[index] : null; } }
        public override int Count { get { return items.Count; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int n = 0; n < items.Count; n++)
            {
                if (n > 0) sb.Append(',');
                items[n].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONClass : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        public void Add(string key, JSONNode item)
        {
            int at = items.FindIndex(p => p.Key == key);
            if (at >= 0) items[at] = new KeyValuePair<string, JSONNode>(key, item);
            else items.Add(new KeyValuePair<string, JSONNode>(key, item));
        }

        public override JSONNode this[string key] { get { int at = items.FindIndex(p => p.Key == key); return at >= 0 ? items[at].Value : null; } }
        public override int Count { get { return items.Count; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int n = 0; n < items.Count; n++)
            {
                if (n > 0) sb.Append(',');
                WriteString(sb, items[n].Key);
                sb.Append(':');
                items[n].Value.Write(sb);
            }
            sb.Append('}');
        }
    }
}
