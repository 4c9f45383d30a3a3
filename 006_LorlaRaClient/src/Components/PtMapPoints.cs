/*
 * Hosts a JavaScript map in a div with a per-instance id and keeps it in step with a bound
 * location and a list of terminal markers. The markup renders first. After the first render the
 * component registers a .NET reference with the PtMapFunctions script, creates the map, adds
 * markers and centres the view, and only then sets IsMapCreated. Parameter setters send later
 * changes to the script only once that flag is set. The script calls PtMapOnPointChange to write a
 * picked point back into the bound location, and the optional button moves the map to the
 * browser's own position.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using LorlaRa.Shared.Interfaces;
using MelnoLia.CosmosDb.Model.Mpk;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace LorlaRa.Client.Components;

public class PtMapPoints : ComponentBase
{
    /// <summary>
    /// Shape of the JSON string returned by GetGeolocationPosition. The coordinates arrive as text
    /// and are parsed to decimals with NumberCulture.
    /// </summary>
    public class LocalGpsLocation
    {
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }


    /// <summary>
    /// Static and shared by every instance. With en-US the decimal separator is '.', so "52.23"
    /// parses as 52.23 whatever the browser's culture is.
    /// </summary>
    public static CultureInfo NumberCulture { get; set; } = new CultureInfo("en-US");

    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    private bool IsMapCreated { get; set; }
    /// <summary>
    /// Created on the first render and handed to the script, which uses it to call
    /// PtMapOnPointChange.
    /// </summary>
    private DotNetObjectReference<PtMapPoints> dotNetReference { get; set; }

    /// <summary>
    /// Copy of the last position sent to MapSetPosition. Its fields are copied rather than the
    /// object kept, because the bound object can be changed in place.
    /// </summary>
    private GpsLocation gpsLocationOld;
    private GpsLocation gpsLocation;
    [Parameter]
    public GpsLocation GpsLocation
    {
        get => gpsLocation;
        set
        {
            // A null location is accepted and leaves the map as it is.
            if (Equals(value, gpsLocation))
                return;

            gpsLocation = value;
            // Before the map exists the new value is only stored and gpsLocationOld stays as it
            // was; MapCreate later reads GpsLocation directly.
            if (gpsLocation != null && (gpsLocationOld == null || !gpsLocationOld.Equals(gpsLocation)))
            {
                if (!IsMapCreated)
                    return;

                gpsLocationOld ??= new GpsLocation();
                gpsLocationOld.Longitude = gpsLocation.Longitude;
                gpsLocationOld.Latitude = gpsLocation.Latitude;
                JsRuntime.InvokeVoidAsync("PtMapFunctions.MapSetPosition", HtmlMapElementId, gpsLocation.Latitude, gpsLocation.Longitude);
            }
        }
    }



    private List<TalreniaTerminalInfo> gpsViewPoints;
    [Parameter]
    public List<TalreniaTerminalInfo> GpsViewPoints
    {
        get => gpsViewPoints;
        set
        {
            // Setting the list to null or to a new list clears the markers already on the map; a
            // new list's markers are then added once the map exists.
            if (value == null && gpsViewPoints != null)
            {
                gpsViewPoints = null;
                if (IsMapCreated)
                    JsRuntime.InvokeVoidAsync("PtMapFunctions.MapClearMarkers", HtmlMapElementId);
            }
            else if (value != null && gpsViewPoints == null)
            {
                gpsViewPoints = value;
                if (IsMapCreated)
                    _ = AddMarkers();
            }
            else if (value != null && gpsViewPoints != null && !ReferenceEquals(value, gpsViewPoints))
            {
                if (IsMapCreated)
                    JsRuntime.InvokeVoidAsync("PtMapFunctions.MapClearMarkers", HtmlMapElementId);
                gpsViewPoints = value;
                if (IsMapCreated)
                    _ = AddMarkers();
            }
        }
    }


    [Parameter] public string Style { get; set; }
    [Parameter] public string Class { get; set; }
    [Parameter] public string TextButtonLocalizeMe { get; set; }
    [Parameter] public bool DisplayLocalizeMeButton { get; set; }


    private string HtmlMapElementId { get; set; }

    protected override void OnInitialized()
    {
        // A fresh Guid per instance means several maps on one page each target their own element.
        HtmlMapElementId = $"map_{Guid.NewGuid()}";
        base.OnInitialized();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            dotNetReference = DotNetObjectReference.Create(this);

            // Order matters here: the script is given the .NET reference first, then the map is
            // created at the current location (null coordinates when there is none), then markers
            // are added.
            await JsRuntime.InvokeVoidAsync("PtMapFunctions.Init", HtmlMapElementId, dotNetReference);

            await JsRuntime.InvokeVoidAsync("PtMapFunctions.MapCreate", HtmlMapElementId, GpsLocation?.Latitude, GpsLocation?.Longitude);

            await AddMarkers();

            // A latitude or longitude of exactly 0 counts as no location, so the view falls back
            // to the first marker's position. Both cases use zoom level 7.
            if (GpsLocation != null && GpsLocation.Latitude != 0 && GpsLocation.Longitude != 0)
                await JsRuntime.InvokeVoidAsync("PtMapFunctions.SetMapView", HtmlMapElementId, GpsLocation.Latitude, GpsLocation.Longitude, 7);
            else if (gpsViewPoints != null && gpsViewPoints.Count > 0)
                await JsRuntime.InvokeVoidAsync("PtMapFunctions.SetMapView", HtmlMapElementId, gpsViewPoints[0].GpsLocation.Latitude, gpsViewPoints[0].GpsLocation.Longitude, 7);

            // Set only after all the awaits above. Setters that run while those calls are pending
            // just store their values without calling the script.
            IsMapCreated = true;
        }
    }

    /// <summary>
    /// Markers are added one at a time, each call awaited. For a description "Main hall" with
    /// availability "24h" the label is "Main hall - 24h"; with an empty description it is just
    /// "24h".
    /// </summary>
    private async Task AddMarkers()
    {
        if (gpsViewPoints != null)
        {
            foreach (var viewPoint in gpsViewPoints)
            {
                var viewPointInfos = viewPoint.Description;
                if (!string.IsNullOrWhiteSpace(viewPoint.Availability))
                    viewPointInfos = string.IsNullOrWhiteSpace(viewPointInfos) ?
                        viewPoint.Availability :
                        $"{viewPointInfos} - {viewPoint.Availability}";

                await JsRuntime.InvokeVoidAsync("PtMapFunctions.MapAddMarker", HtmlMapElementId, viewPoint.GpsLocation.Latitude, viewPoint.GpsLocation.Longitude, viewPoint.TerminalName, viewPointInfos);
            }
        }
    }

    /// <summary>
    /// The three strings are passed to the script as messages. The returned JSON is read with
    /// System.Text.Json's default case-sensitive names, so it must use "Latitude" and "Longitude".
    /// A coordinate that fails to parse leaves 0 in its variable, and that 0 is written.
    /// </summary>
    private async Task GetGpsByBrowser()
    {
        var ret = System.Text.Json.JsonSerializer.Deserialize<LocalGpsLocation>
            (await JsRuntime.InvokeAsync<string>("PtMapFunctions.GetGeolocationPosition", "Not supported", "Error", "Error"));

        if (ret != null && !string.IsNullOrEmpty(ret.Latitude) && !string.IsNullOrEmpty(ret.Longitude))
        {
            var res1 = decimal.TryParse(ret.Latitude, NumberStyles.Any, NumberCulture, out decimal nLatitude);
            var res2 = decimal.TryParse(ret.Longitude, NumberStyles.Any, NumberCulture, out decimal nLongitude);

            // Assigns through the parameter property when no location exists yet.
            GpsLocation ??= new MelnoLia.CosmosDb.Model.Mpk.GpsLocation();
            // Changing the object in place bypasses the setter, so gpsLocationOld is not updated
            // by this path.
            GpsLocation.Latitude = nLatitude;
            GpsLocation.Longitude = nLongitude;

            await JsRuntime.InvokeVoidAsync("PtMapFunctions.MapSetPosition", HtmlMapElementId, GpsLocation?.Latitude, GpsLocation?.Longitude);
        }
    }

    /// <summary>
    /// Called from the script when a point is picked. It neither triggers a re-render nor sends
    /// MapSetPosition, and a parent holding the same object sees the new values.
    /// </summary>
    [JSInvokable]
    public void PtMapOnPointChange(decimal latitude, decimal longitude)
    {
        // Overwrites the bound object in place; creates one if no location was supplied.
        gpsLocation ??= new GpsLocation();
        GpsLocation.Latitude = latitude;
        GpsLocation.Longitude = longitude;
        return;
    }

    /// <summary>
    /// Sequence numbers are fixed literals. The button appears only when DisplayLocalizeMeButton is
    /// set, and the empty map div with HtmlMapElementId is where the script draws the map.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "d-flex flex-column flex-fill");

        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "d-flex flex-row justify-content-between");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "d-flex flex-row");
        if (DisplayLocalizeMeButton)
        {
            __builder.OpenComponent<RadzenButton>(6);
            __builder.AddComponentParameter(7, "Text", TextButtonLocalizeMe);
            __builder.AddComponentParameter(8, "Size", ButtonSize.Medium);
            __builder.AddComponentParameter(9, "ButtonStyle", ButtonStyle.Secondary);
            __builder.AddComponentParameter(10, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, GetGpsByBrowser));
            __builder.AddComponentParameter(11, "Style", "margin-right: 5px;");
            __builder.CloseComponent();
        }
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.AddMarkupContent(12, "\r\n    ");
        __builder.OpenElement(13, "div");
        __builder.AddAttribute(14, "id", HtmlMapElementId);
        __builder.AddAttribute(15, "class", "ptl-map-poin-select ptl-map " + Class);
        __builder.AddAttribute(16, "style", Style);
        __builder.CloseElement();

        __builder.CloseElement();
    }
}
