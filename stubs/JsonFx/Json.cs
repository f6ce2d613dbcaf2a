// Stand-in for JsonFx: JSON through System.Text.Json, public fields included.
using System.Text.Json;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        public static T Deserialize<T>(string value) => string.IsNullOrEmpty(value) ? default : JsonSerializer.Deserialize<T>(value, JsonWriter.Options);
    }

    public static class JsonWriter
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        // By the runtime type, so a derived packet's fields are written
        public static string Serialize(object value) => JsonSerializer.Serialize(value, value.GetType(), Options);
    }
}
