using System;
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
        /// The answer's "class" field, read as the enum member name, such as "highway". A class
        /// that OSMClass does not name (the server knows many more) leaves it null.
        /// </summary>
        public OSMClass? OSMDataClass { get; set; }

        [JsonProperty("class")]
        private string ClassName
        {
            set { OSMDataClass = Enum.TryParse(value, out OSMClass osmClass) ? osmClass : (OSMClass?)null; }
        }

        public enum OSMClass
        {
            highway,
            restaurant,
            shop,
            place
        }
    }
}
