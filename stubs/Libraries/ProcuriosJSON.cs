// Stand-in for the Procurios.Public JSON encoder and decoder: objects decode to Hashtable, arrays to
// ArrayList, numbers to int where integral and to double otherwise, as GameState and JSONItem read
// them; malformed text decodes to null. The parsing is handed on to System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Procurios.Public
{
    public static class JSON
    {
        public static object JsonDecode(string json)
        {
            // A null string makes JsonDocument.Parse throw ArgumentNullException, which this catch
            // does not take; Procurios returns null for a null string.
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

        public static string JsonEncode(object value)
        {
            switch (value)
            {
                case null: return "null";
                case string s: return JsonSerializer.Serialize(s, plain);
                case bool b: return b ? "true" : "false";
                case IDictionary table:
                    return "{" + string.Join(",", table.Cast<DictionaryEntry>().Select(e => JsonEncode(e.Key.ToString()) + ":" + JsonEncode(e.Value))) + "}";
                case IEnumerable list:
                    return "[" + string.Join(",", list.Cast<object>().Select(JsonEncode)) + "]";
                case IConvertible number when !(value is char) && !(value is Enum):
                    return Convert.ToString(number, CultureInfo.InvariantCulture);
                // Any other value is written as its ToString text in quotes, while Procurios fails
                // the whole encode and returns null.
                default: return JsonEncode(value.ToString());
            }
        }
    }
}
