// Stand-in for the SimpleJSON library: JSON.Parse into JSONNode trees (objects, arrays and values)
// with the members the game reads. The parsing is handed on to System.Text.Json; malformed text
// throws, as the library does.
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual string Value => "";
        public virtual int Count => 0;
        public virtual JSONNode this[string key] => null;
        public virtual JSONNode this[int index] => null;
        public JSONArray AsArray => this as JSONArray;

        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        internal static string Quote(string s) => JsonSerializer.Serialize(s, plain);

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject()) o.items[p.Name] = From(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new JSONArray();
                    foreach (JsonElement x in e.EnumerateArray()) a.items.Add(From(x));
                    return a;
                case JsonValueKind.String:
                    return new JSONValue(e.GetString(), Quote(e.GetString()));
                default:
                    return new JSONValue(e.GetRawText(), e.GetRawText());
            }
        }
    }

    public class JSONObject : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();
        public override int Count => items.Count;
        /// <summary>
        /// A missing key gives null here, while SimpleJSON gives a JSONLazyCreator that compares
        /// equal to null. So a chained lookup such as node["a"]["b"] throws here, where the library
        /// reads as empty.
        /// </summary>
        public override JSONNode this[string key] => items.TryGetValue(key, out JSONNode n) ? n : null;
        public override string ToString() => "{" + string.Join(",", items.Select(p => Quote(p.Key) + ":" + p.Value)) + "}";
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();
        public override int Count => items.Count;
        /// <summary>
        /// An index out of range also gives null here, not SimpleJSON's lazy creator.
        /// </summary>
        public override JSONNode this[int index] => index >= 0 && index < items.Count ? items[index] : null;
        public override string ToString() => "[" + string.Join(",", items) + "]";
    }

    public class JSONValue : JSONNode
    {
        readonly string value, json;
        internal JSONValue(string value, string json) { this.value = value; this.json = json; }
        public override string Value => value;
        public override string ToString() => json;
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using JsonDocument doc = JsonDocument.Parse(aJSON);
            return JSONNode.From(doc.RootElement);
        }
    }
}
