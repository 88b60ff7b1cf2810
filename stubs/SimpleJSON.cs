// Stand-in for SimpleJSON's node, under the name the scripts use; System.Text.Json does the parsing.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JObject
    {
        JsonNode node;
        JsonObject parent;
        string key;

        JObject(JsonNode node, JsonObject parent = null, string key = null) { this.node = node; this.parent = parent; this.key = key; }

        public static JObject Parse(string json) { return new JObject(JsonNode.Parse(json)); }

        public JsonArray AsArray { get { return node.AsArray(); } }
        public JObject this[int index] { get { return new JObject(node.AsArray()[index]); } }
        public JObject this[string name] { get { return new JObject(node?[name], node as JsonObject, name); } }

        /// <summary>A missing key reads 0 and is created when set, as in SimpleJSON.</summary>
        public int AsInt
        {
            get
            {
                if (node == null) return 0;
                JsonValue v = node.AsValue();
                return v.TryGetValue(out int i) ? i : int.TryParse(v.ToString(), out i) ? i : 0;
            }
            set { node = JsonValue.Create(value); parent[key] = node; }
        }

        /// <summary>The text of a value; null for a missing key.</summary>
        public string Value { get { return node?.ToString(); } }

        public override string ToString() { return node.ToJsonString(); }
    }
}
