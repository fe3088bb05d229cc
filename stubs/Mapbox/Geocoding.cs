// Stand-in for the Mapbox Unity SDK: reverse-geocoding response shapes (Mapbox.Geocoding). No geocoding service is called.
using System.Collections.Generic;
using Mapbox.Utils;
using Newtonsoft.Json;

namespace Mapbox.Geocoding
{
    public class ReverseGeocodeResponse
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("features")]
        public List<Feature> Features { get; set; } = new List<Feature>();
    }

    public class Feature
    {
        [JsonProperty("place_name")]
        public string PlaceName { get; set; }

        /// <summary>Written as [lon, lat] by the Vector2d converter.</summary>
        [JsonProperty("center")]
        public Vector2d Center { get; set; }
    }
}
