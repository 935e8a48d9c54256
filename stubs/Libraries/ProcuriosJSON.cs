// Stand-in for the Procurios.Public JSON encoder and decoder: objects decode to Hashtable, arrays to
// ArrayList, numbers to int where integral and to double otherwise, as GameState and JSONItem read
// them; malformed text decodes to null. The parsing is handed on to System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Procurios.Public
{
    public static class JSON
    {
        public static object JsonDecode(string json)
        {
            try
            {
                using JsonDocument doc = JsonDocument.Parse(json);
                return Decode(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Decode(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Decode(p.Value);
                    return table;
                case JsonValueKind.Array:
                    var list = new ArrayList();
                    foreach (JsonElement x in e.EnumerateArray()) list.Add(Decode(x));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number: return e.TryGetInt32(out int i) ? i : (object)e.GetDouble();
                default: return null;
            }
        }

        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string JsonEncode(object json)
        {
            var sb = new StringBuilder();
            Encode(json, sb);
            return sb.ToString();
        }

        static void Encode(object value, StringBuilder sb)
        {
            switch (value)
            {
                case null: sb.Append("null"); break;
                case string s: sb.Append(JsonSerializer.Serialize(s, plain)); break;
                case bool b: sb.Append(b ? "true" : "false"); break;
                case IDictionary table:
                    sb.Append('{');
                    bool first = true;
                    foreach (DictionaryEntry entry in table)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Encode(entry.Key.ToString(), sb);
                        sb.Append(':');
                        Encode(entry.Value, sb);
                    }
                    sb.Append('}');
                    break;
                case IEnumerable list:
                    sb.Append('[');
                    bool firstItem = true;
                    foreach (object item in list)
                    {
                        if (!firstItem) sb.Append(',');
                        firstItem = false;
                        Encode(item, sb);
                    }
                    sb.Append(']');
                    break;
                case IConvertible number when !(value is char) && !(value is Enum):
                    sb.Append(Convert.ToString(number, CultureInfo.InvariantCulture));
                    break;
                default: Encode(value.ToString(), sb); break;
            }
        }
    }
}
