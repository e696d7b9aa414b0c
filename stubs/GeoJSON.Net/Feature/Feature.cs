// Stand-in for GeoJSON.Net: Feature and FeatureCollection, read through Newtonsoft.Json, written from this repository's callers.
using GeoJSON.Net.Geometry;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GeoJSON.Net.Feature
{
    /// <summary>
    /// A GeoJSON feature. Property values are as Newtonsoft.Json reads them into object:
    /// strings, longs, doubles and booleans, JArray for arrays and JObject for objects.
    /// </summary>
    public class Feature
    {
        /// <summary>
        /// The "id" member as text; a numeric id such as 7 becomes "7".
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("properties")]
        public IDictionary<string, object> Properties { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Null when the file gives "geometry": null.
        /// </summary>
        [JsonProperty("geometry")]
        [JsonConverter(typeof(GeometryConverter))]
        public IGeometryObject Geometry { get; set; }
    }

    public class FeatureCollection
    {
        [JsonProperty("features")]
        public List<Feature> Features { get; set; } = new List<Feature>();
    }
}
