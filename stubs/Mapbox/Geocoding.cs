// Stand-in for the Mapbox Unity SDK: reverse-geocoding response shapes (Mapbox.Geocoding). No geocoding service is called.
using System.Collections.Generic;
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
    }
}
