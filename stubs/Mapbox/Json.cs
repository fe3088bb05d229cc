// Stand-in for the Mapbox Unity SDK's bundled JSON library (Mapbox.Json): hands every call on to Newtonsoft.Json.
using System;
using System.IO;
using System.Linq;
using Mapbox.Utils;

namespace Mapbox.Json
{
    public enum Formatting
    {
        None = 0,
        Indented = 1
    }

    /// <summary>Base of Mapbox converters; a Newtonsoft converter underneath.</summary>
    public abstract class JsonConverter : Newtonsoft.Json.JsonConverter
    {
    }

    /// <summary>Base reader; a Newtonsoft reader underneath.</summary>
    public abstract class JsonReader : Newtonsoft.Json.JsonReader
    {
    }

    public class JsonTextReader : Newtonsoft.Json.JsonTextReader
    {
        public JsonTextReader(TextReader reader) : base(reader)
        {
        }
    }

    public static class JsonConvert
    {
        public static string SerializeObject(object value, Formatting formatting, params JsonConverter[] converters)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value, (Newtonsoft.Json.Formatting)formatting,
                converters.Cast<Newtonsoft.Json.JsonConverter>().ToArray());
        }

        public static T DeserializeObject<T>(string value)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value);
        }
    }
}

namespace Mapbox.Utils.JsonConverters
{
    using Mapbox.Json;

    public static class JsonConverters
    {
        /// <summary>The converters the SDK's response types need.</summary>
        public static readonly JsonConverter[] Converters = { new LonLatToVector2dConverter() };
    }

    /// <summary>Vector2d (lat, lon) as the JSON array [lon, lat].</summary>
    public class LonLatToVector2dConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Vector2d);
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            Vector2d v = (Vector2d)value;
            writer.WriteStartArray();
            writer.WriteValue(v.y);
            writer.WriteValue(v.x);
            writer.WriteEndArray();
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            double[] lonLat = serializer.Deserialize<double[]>(reader);
            return new Vector2d(lonLat[1], lonLat[0]);
        }
    }
}
