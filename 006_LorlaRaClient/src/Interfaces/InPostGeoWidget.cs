/*
 * Plain data classes that Newtonsoft.Json fills from a geo widget's snake_case JSON: a two-line
 * address, its separate parts, and a longitude and latitude pair.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace LorlaRa.Client.Interfaces
{
    public class InPostGeoWidgetAddress
    {
        [JsonProperty("line1")] public string Line1 { get; set; }

        [JsonProperty("line2")] public string Line2 { get; set; }
    }

    public class InPostGeoWidgetAddressDetails
    {
        [JsonProperty("city")] public string City { get; set; }

        [JsonProperty("province")] public string Province { get; set; }

        [JsonProperty("post_code")] public string PostCode { get; set; }

        [JsonProperty("street")] public string Street { get; set; }

        [JsonProperty("building_number")] public string BuildingNumber { get; set; }

        /// <summary>
        /// Typed as object so that the JSON value can be a string, a number or null without the
        /// mapping failing.
        /// </summary>
        [JsonProperty("flat_number")] public object FlatNumber { get; set; }
    }

    
    public class InPostGeoWidgetLocation
    {
        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        [JsonProperty("latitude")]
        public double Latitude { get; set; }
    }
}
