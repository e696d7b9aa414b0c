// Stand-in for GeoJSON.Net: reads GeoJSON geometry objects through Newtonsoft.Json, written from this repository's callers.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace GeoJSON.Net.Geometry
{
    /// <summary>
    /// Turns a GeoJSON geometry object ({"type": ..., "coordinates": ...}) into the matching
    /// IGeometryObject; a JSON null gives null.
    /// </summary>
    internal class GeometryConverter : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IGeometryObject).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JObject geometry = JObject.Load(reader);
            string typeName = (string)geometry["type"];
            if (!Enum.TryParse(typeName, false, out GeoJSONObjectType type))
            {
                throw new JsonSerializationException(string.Format("Unknown GeoJSON geometry type \"{0}\".", typeName));
            }

            JToken coordinates = geometry["coordinates"];
            switch (type)
            {
                case GeoJSONObjectType.Point:
                    return new Point(ReadPosition(coordinates));
                case GeoJSONObjectType.LineString:
                    return new LineString(((JArray)coordinates).Select(ReadPosition));
                // Other geometry types keep only their type here, without coordinates, whereas
                // GeoJSON.Net reads Polygon, MultiPoint and the rest into full geometry objects.
                default:
                    return new OtherGeometry(type);
            }
        }

        /// <summary>
        /// Writing throws in this stub, whereas GeoJSON.Net's converter writes geometries back to
        /// JSON.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// RFC 7946 order: [longitude, latitude(, altitude)].
        /// </summary>
        private static IPosition ReadPosition(JToken token)
        {
            var numbers = (JArray)token;
            if (numbers == null || numbers.Count < 2)
            {
                throw new JsonSerializationException("A GeoJSON position needs at least longitude and latitude.");
            }
            double longitude = numbers[0].Value<double>();
            double latitude = numbers[1].Value<double>();
            double? altitude = numbers.Count > 2 ? numbers[2].Value<double>() : (double?)null;
            return new Position(latitude, longitude, altitude);
        }
    }
}
