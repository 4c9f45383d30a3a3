/*
 * Shows the InPost map widget in a Radzen dialog and returns the point the user picks. ShowModal
 * opens the dialog and passes in a new result object and the dialog service. The component renders
 * an empty div with its own id. After the first render it hands that id and a .NET reference to
 * the script function inPostGeoWidgetInit. The script calls OnInPostMapPointSelect back, which
 * stores the point on the shared result and closes the dialog, so the awaited OpenAsync ends and
 * ShowModal returns that same result object.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using LorlaRa.Client.Interfaces;
using Newtonsoft.Json;
using Radzen;
using System.Text.Json;


namespace LorlaRa.Client.Pages.Main.Components;

public class InPostGeoWidgetDialog : ComponentBase, IDisposable
{
    [Inject] IJSRuntime jSRuntime { get; set; }

    [Parameter] public InPostGeoWidgetResult Result { get; set; }

    [Parameter] public DialogService DialogService { get; set; }

    /// <summary>
    /// A new GUID per instance keeps each widget's container id distinct from any other on the
    /// page.
    /// </summary>
    private string HtmlId { get; set; } = Guid.NewGuid().ToString();

    private DotNetObjectReference<InPostGeoWidgetDialog> dotNetReference { get; set; }

    protected override void OnInitialized()
    {
        dotNetReference = DotNetObjectReference.Create(this);
        base.OnInitialized();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await jSRuntime.InvokeVoidAsync("inPostGeoWidgetInit", HtmlId, dotNetReference);
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    [JSInvokable]
    public void OnInPostMapPointSelect(object point)
    {
        if (point != null)
        {
            // JS interop delivers an object parameter as a System.Text.Json JsonElement; its raw
            // JSON text is parsed again with Newtonsoft into the point type. A null point skips
            // this and leaves Result.Point null, but the dialog still closes.
            JsonElement jel = (JsonElement)point;
            InPostGeoWidgetPoint p = JsonConvert.DeserializeObject<InPostGeoWidgetPoint>(jel.GetRawText());
            Result.Point = p;
        }
        DialogService.Close();
    }

    public static async Task<InPostGeoWidgetResult> ShowModal(DialogService dialogService, string title)
    {
        InPostGeoWidgetResult result = new InPostGeoWidgetResult();
        await dialogService.OpenAsync<InPostGeoWidgetDialog>
        (
            title,
            new Dictionary<string, object>() { { "Result", result }, { "DialogService", dialogService } },
            new DialogOptions()
            {
                Style = "width: 50vw; min-width: 200px;",
                Height = "auto",
                Draggable = true,
                AutoFocusFirstElement = false,
            }
        );
        return result;
    }

    public void Dispose()
    {
        dotNetReference.Dispose();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", HtmlId);
        builder.AddAttribute(2, "style", "width: 100%; height:100%;");
        builder.CloseElement();
    }
}
