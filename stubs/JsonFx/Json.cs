// Stand-in for the JsonFx.Json library (JsonReader, JsonWriter); the work is handed on to Newtonsoft.Json.
// Untyped values come back as JsonFx gives them: objects as Dictionary<string, object>, arrays as
// object[], integers as int (long when too large), other numbers as double.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    public class JsonReader
    {
        private readonly string input;

        public JsonReader(string input) { this.input = input; }

        public T Deserialize<T>()
        {
            JToken token = JToken.ReadFrom(new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None });
            object plain = Plain(token);
            return plain is T ? (T)plain : token.ToObject<T>();
        }

        private static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties())
                        d[p.Name] = Plain(p.Value);
                    return d;
                case JTokenType.Array:
                    List<object> a = new List<object>();
                    foreach (JToken t in token)
                        a.Add(Plain(t));
                    return a.ToArray();
                case JTokenType.Integer:
                    object v = ((JValue)token).Value;
                    return v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue ? (object)(int)(long)v : v;
                default:
                    return ((JValue)token).Value;
            }
        }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
    }
}
