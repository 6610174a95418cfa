/*
 * Turns JSON text into nested Dictionary<string, object>, List<object>, string, long, double, bool
 * and null values by walking the parsed document recursively, so callers index by string key and
 * cast each level themselves.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Common
{
    /// <summary>
    /// JSON转为Dictionary&lt;string, object&gt;和List&lt;object&gt;
    /// </summary>
    public static class JsonToDictionary
    {
        public static T JSONToObject<T>(string Json)
        {
            using (var Doc = JsonDocument.Parse(Json))
            {
                // T must match the root: an object root casts to Dictionary<string, object> and an
                // array to List<object>, and a wrong T throws InvalidCastException.
                return (T)ToObject(Doc.RootElement);
            }
        }

        private static object ToObject(JsonElement Element)
        {
            switch (Element.ValueKind)
            {
                case JsonValueKind.Object:
                    var Dic = new Dictionary<string, object>();
                    foreach (var Item in Element.EnumerateObject()) Dic[Item.Name] = ToObject(Item.Value);
                    return Dic;
                case JsonValueKind.Array:
                    return Element.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String:
                    return Element.GetString();
                case JsonValueKind.Number:
                    // Whole numbers within long range come back as long, so 3 gives 3L, while 3.5
                    // or 1e30 give double.
                    return Element.TryGetInt64(out long Long) ? Long : Element.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return Element.GetBoolean();
                default:
                    return null;
            }
        }
    }
}
