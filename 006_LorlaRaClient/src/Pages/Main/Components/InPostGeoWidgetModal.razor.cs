/*
 * Embeds the InPost map widget inline and reports each chosen point through the OnPointSelect
 * callback. After the first render it passes the container div's id, a .NET reference and ApiToken
 * to the script function InPostFunctions.OnPointSelect, which calls OnInPostMapPointSelect back.
 * The reference is released on Dispose. InPostGeoWidgetResult, the holder that the dialog variant
 * fills, is declared here as well.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using LorlaRa.Client.Interfaces;
using Newtonsoft.Json;
using MelnoLia.Extensions;
using System.Text.Json;


namespace LorlaRa.Client.Pages.Main.Components;

public class InPostGeoWidgetModal : ComponentBase, IDisposable
{
    [Inject] IJSRuntime jSRuntime { get; set; }

    public static string ApiToken = "YOUR_INPOST_GEOWIDGET_TOKEN";

    private string HtmlId { get; set; } = Guid.NewGuid().ToString();

    private DotNetObjectReference<InPostGeoWidgetModal> dotNetReference { get; set; }

    [Parameter] public EventCallback<InPostGeoWidgetPoint> OnPointSelect { get; set; }

    protected override void OnInitialized()
    {
        dotNetReference = DotNetObjectReference.Create(this);
        base.OnInitialized();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await jSRuntime.InvokeVoidAsync("InPostFunctions.OnPointSelect", HtmlId, dotNetReference, ApiToken);
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    [JSInvokable]
    public void OnInPostMapPointSelect(object point)
    {
        try
        {
            if (point != null)
            {
                // The interop payload arrives as a JsonElement and is parsed again with Newtonsoft
                // from its raw text; a null point is ignored and raises no callback.
                JsonElement jel = (JsonElement)point;
                InPostGeoWidgetPoint p = Newtonsoft.Json.JsonConvert.DeserializeObject<InPostGeoWidgetPoint>(jel.GetRawText());
                Console.WriteLine(p.GetStringLog());
                OnPointSelect.InvokeAsync(p);
            }
        }
        catch (Exception ex)
        {
            // Failures are written to the browser console and rethrown, so the interop call from
            // the script still fails.
            Console.WriteLine(ex);
            throw;
        }
    }

    public void Dispose()
    {
        dotNetReference.Dispose();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", HtmlId);
        builder.AddAttribute(2, "class", "ptl-inpost-geowidget");
        builder.CloseElement();
    }
}

public class InPostGeoWidgetResult
{
    /// <summary>
    /// Null until the dialog's OnInPostMapPointSelect sets it, so a dialog closed without a choice
    /// yields null.
    /// </summary>
    public InPostGeoWidgetPoint Point { get; set; }
}
