/*
 * Reads ISO dates as usual, but turns any raw value that starts with "0000" into null instead of
 * parsing it, so nullable DateTime properties stay empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Jalnorio.Converters
{
    class JsonZeroDateConverter : IsoDateTimeConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value != null && reader.Value.ToString().StartsWith("0000"))
            {
                return null;
            }

            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
    }
}
