/*
 * Maps one pickup point as returned by the InPost geowidget, deserialized with Newtonsoft.Json
 * using the widget's snake_case keys. The location, address and address details go into nested
 * types.
 */
using Newtonsoft.Json;

namespace LorlaRa.Client.Interfaces;

public class InPostGeoWidgetPoint
{
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("type")]
    public List<string> Type { get; set; }

    [JsonProperty("location")]
    public InPostGeoWidgetLocation InPostGeoWidgetLocation { get; set; }

    /// <summary>
    /// Typed as object, so Newtonsoft fills it with whatever JSON shape arrives, such as a JToken
    /// for objects or arrays.
    /// </summary>
    [JsonProperty("location_date")]
    public object LocationDate { get; set; }

    [JsonProperty("location_description")]
    public string LocationDescription { get; set; }

    [JsonProperty("opening_hours")]
    public string OpeningHours { get; set; }

    [JsonProperty("address")]
    public InPostGeoWidgetAddress InPostGeoWidgetAddress { get; set; }

    [JsonProperty("address_details")]
    public InPostGeoWidgetAddressDetails InPostGeoWidgetAddressDetails { get; set; }

    [JsonProperty("functions")]
    public List<string> Functions { get; set; }

    /// <summary>
    /// Non-nullable, so a missing partner_id key leaves it at 0.
    /// </summary>
    [JsonProperty("partner_id")]
    public int PartnerId { get; set; }

    [JsonProperty("apm_doubled")]
    public object ApmDoubled { get; set; }

    [JsonProperty("location_247")]
    public bool Location247 { get; set; }

    [JsonProperty("image_url")]
    public string ImageUrl { get; set; }

    [JsonProperty("easy_access_zone")]
    public bool EasyAccessZone { get; set; }
}
