// Stand-in for SimpleJSON as bundled with UTNotifications (JSONNode, JSONArray, JSONClass, JSONData in namespace
// UTNotifications): the small JSON tree JsonUtils builds (nothing in the build writes one out).
using System.Collections.Generic;

namespace UTNotifications
{
    public abstract class JSONNode
    {
        public static implicit operator JSONNode(string s) { return new JSONData(s); }
    }

    public class JSONData : JSONNode
    {
        readonly string value;
        public JSONData(string value) { this.value = value ?? string.Empty; }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();
        public void Add(JSONNode item) { items.Add(item); }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();
        public void Add(string key, JSONNode item) { items[key] = item; }
    }
}
