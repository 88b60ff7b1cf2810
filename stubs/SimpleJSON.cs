// Stand-in for SimpleJSON's JSONNode; System.Text.Json does the parsing.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        JsonNode node;
        JsonObject parent;
        string key;

        JSONNode(JsonNode node, JsonObject parent = null, string key = null) { this.node = node; this.parent = parent; this.key = key; }

        public static JSONNode Parse(string json) { return new JSONNode(JsonNode.Parse(json)); }

        public JsonArray AsArray { get { return node.AsArray(); } }
        public JSONNode this[int index] { get { return new JSONNode(node.AsArray()[index]); } }
        public JSONNode this[string name] { get { return new JSONNode(node?[name], node as JsonObject, name); } }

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
