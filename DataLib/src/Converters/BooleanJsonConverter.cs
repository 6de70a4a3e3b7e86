using Newtonsoft.Json;
using System;

namespace DataLib.Converters
{
    /// <summary>
    /// Reads true/false, 1/0 and "1"/"0" (the API sends 1/0) as a bool.
    /// </summary>
    public class BooleanJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(bool);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.Value?.ToString().ToLowerInvariant())
            {
                case "1":
                case "true":
                    return true;
                case "0":
                case "false":
                    return false;
                default:
                    throw new JsonSerializationException($"Unexpected boolean value: {reader.Value}");
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((bool)value);
        }
    }
}
