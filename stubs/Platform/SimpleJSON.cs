// Stand-in for SimpleJSON as bundled with UTNotifications (JSONNode, JSONArray, JSONClass, JSONData in namespace
// UTNotifications): a small JSON tree with a writer (ToString).
using System.Collections.Generic;
using System.Text;

namespace UTNotifications
{
    public abstract class JSONNode
    {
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
    }

    public class JSONData : JSONNode
    {
        readonly string value;
        public JSONData(string value) { this.value = value ?? string.Empty; }
        internal override void Write(StringBuilder sb) { WriteString(sb, value); }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();
        public void Add(JSONNode item) { items.Add(item); }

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
