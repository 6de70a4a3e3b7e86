using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Reflection;

namespace DataLib.Extensions
{
    /// <summary>
    /// Reads each property from the JSON path its JsonProperty names (e.g. data.total), or from
    /// its own name without one.
    /// </summary>
    public class JsonPathConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject json = JObject.Load(reader);
            object target = Activator.CreateInstance(objectType);
            foreach (PropertyInfo property in objectType.GetProperties().Where(p => p.CanRead && p.CanWrite))
            {
                string path = property.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? property.Name;
                JToken token = json.SelectToken(path);
                if (token != null && token.Type != JTokenType.Null)
                {
                    property.SetValue(target, token.ToObject(property.PropertyType, serializer));
                }
            }
            return target;
        }

        public override bool CanConvert(Type objectType) => false;

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
