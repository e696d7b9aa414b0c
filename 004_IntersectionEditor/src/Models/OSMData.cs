using Newtonsoft.Json;

namespace IntersectionEditor.Models
{
    /// <summary>
    /// Holds one place-search result. Newtonsoft.Json fills the private setters because they carry
    /// JsonProperty.
    /// </summary>
    public class OSMData
    {
        [JsonProperty("place_id")]
        public int PlaceId { get; private set;}

        [JsonProperty("licence")]
        public string License { get; private set; }

        [JsonProperty("lat")] 
        public double Latitude { get; private set; }

        [JsonProperty("lon")]
        public double Longitude { get; private set; }

        [JsonProperty("display_name")]
        public string DisplayName { get; private set; }


        /// <summary>
        /// The answer's "class" field. The value is read and written as the enum member name, such
        /// as "highway".
        /// </summary>
        [JsonProperty("class")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public OSMClass OSMDataClass { get; set; }

        public enum OSMClass
        {
            highway,
            restaurant,
            shop,
            place
        }
    }
}
