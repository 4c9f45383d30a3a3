/*
 * Draws one editor item as a full-frame preview: an SVG with a white background rect, a white
 * frame rect and the item's image placed at the border offset. The SVG sits inside nested divs
 * whose CSS transform and filter come from the item's crop and effect. After the first render with
 * an Item, and on later parameter updates for FullFrame crops, it calls a JavaScript scaler with
 * this instance's random element id and the container class names. InvokeScalerIsRun keeps those
 * interop calls from overlapping, and InvokeScalerRunAfterFirstRender holds back parameter-driven
 * calls until the first call has happened.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using LorlaRa.Client.Interfaces;
using MelnoLia.CosmosDb.Model.Mpk;
using EditorStandardItem = LorlaRa.Client.Interfaces.EditorStandardItem;

namespace LorlaRa.Client.Pages.Editors.Components;

public class StandardEditorFullFramePresenter : ComponentBase
{
    private const string ScopeAttribute = "b-2wf4cm1u1q";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no Item nothing is rendered, so no element carries the Uid id; OnAfterRenderAsync
        // likewise waits for a non-null Item before calling the scaler.
        if (Item == null)
        {
            return;
        }

        // Invariant formatting writes a period as the decimal separator, so a fractional size such
        // as 12.5 cannot become 12,5 in SVG attributes under a comma-decimal culture.
        var displayWidth = Item.FullFrameDisplayWidth.ToString(CultureInfo.InvariantCulture);
        var displayHeight = Item.FullFrameDisplayHeight.ToString(CultureInfo.InvariantCulture);
        var border = Item.FullFrameDisplayBorder.ToString(CultureInfo.InvariantCulture);
        var frameWidth = Item.FullFrameWidth.ToString(CultureInfo.InvariantCulture);
        var frameHeight = Item.FullFrameHeight.ToString(CultureInfo.InvariantCulture);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", Uid);
        // A null Class concatenates as an empty string, leaving only a trailing space after the
        // base class.
        builder.AddAttribute(2, "class", "ptl-standard-editor-full-frame-presenter " + Class);
        builder.AddAttribute(3, ScopeAttribute);

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "ptl-standard-editor-full-frame-presenter-container ");
        builder.AddAttribute(6, ScopeAttribute);

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex flex-fill ptl-standard-editor-full-frame-presenter-container-ratio ratio ratio-1x1");
        // The transform and filter sit on the ratio div, so the whole SVG is mirrored, rotated and
        // tinted together.
        builder.AddAttribute(9, "style", GetNoCropperImageStyle());
        builder.AddAttribute(10, ScopeAttribute);

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex ptl-standard-editor-full-frame-presenter-holder");
        builder.AddAttribute(13, ScopeAttribute);

        builder.OpenElement(14, "svg");
        builder.AddAttribute(15, "xmlns", "http://www.w3.org/2000/svg");
        builder.AddAttribute(16, "xmlns:xlink", "http://www.w3.org/1999/xlink");
        // The viewBox uses the display size, so the border and frame values below share its units;
        // for example, with border 20 both the frame rect and the image start at (20, 20).
        builder.AddAttribute(17, "viewBox", "0 0 " + displayWidth + " " + displayHeight);
        builder.AddAttribute(18, "class", "ptl-svg-product");
        builder.AddAttribute(19, "width", "100%");
        builder.AddAttribute(20, "height", "100%");
        builder.AddAttribute(21, ScopeAttribute);

        builder.OpenElement(22, "rect");
        builder.AddAttribute(23, "width", displayWidth);
        builder.AddAttribute(24, "height", displayHeight);
        builder.AddAttribute(25, "class", "ptl-product-rect");
        builder.AddAttribute(26, "fill", "white");
        builder.AddAttribute(27, ScopeAttribute);
        builder.CloseElement();

        builder.AddMarkupContent(28, "\r\n\r\n                        ");

        builder.OpenElement(29, "rect");
        builder.AddAttribute(30, "x", border);
        builder.AddAttribute(31, "y", border);
        builder.AddAttribute(32, "height", frameHeight);
        builder.AddAttribute(33, "width", frameWidth);
        builder.AddAttribute(34, "class", "ptl-product-image-rect");
        builder.AddAttribute(35, "fill", "white");
        builder.AddAttribute(36, ScopeAttribute);
        builder.CloseElement();

        builder.AddMarkupContent(37, "\r\n\r\n                        ");

        // The image takes the frame rect's exact position and size, so any area the image leaves
        // uncovered shows the white rect beneath it.
        builder.OpenElement(38, "image");
        builder.AddAttribute(39, "x", border);
        builder.AddAttribute(40, "y", border);
        builder.AddAttribute(41, "height", frameHeight);
        builder.AddAttribute(42, "width", frameWidth);
        builder.AddAttribute(43, "href", DisplayItem.ImageUrl);
        builder.AddAttribute(44, ScopeAttribute);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    [Inject] public IJSRuntime JsRuntime { get; set; }

    /// <summary>
    /// Supplies the sizes, crop info, crop kind and effect; a null Item renders nothing and skips
    /// the scaler.
    /// </summary>
    [Parameter] public EditorStandardItem Item { get; set; }
    [Parameter] public EditorStandardItem.DisplayItem DisplayItem { get; set; }
    [Parameter] public string Class { get; set; }
    
    private string GetNoCropperImageStyle()
    {
        return $"transform: {GetTransform()}; filter: {GetEffect()};";
    }

    private string GetTransform()
    {
        // A horizontal flip written before rotate(θ) equals rotating by −θ after the flip, so
        // swapping 90 and 270 makes the result match mirroring first and then rotating by the
        // stored angle. Example: ScaleX -1 with Rotate 90 yields scale(-1, 1) followed by
        // rotate(270deg).
        if (Item?.CropInfo?.ScaleX == -1 && Item?.CropInfo?.Rotate is 270 or 90)
        {
            var rotate = Item.CropInfo.Rotate == 270 ? 90 : 270;
            return $"{(Item?.CropInfo?.ScaleX == -1 ? " scale(-1, 1)" : "")} {$" rotate({rotate}deg)"}";
        }
        
        // General case: mirror when ScaleX is -1, and rotate by the stored angle unless it is 0.
        // Examples: ScaleX 1 with Rotate 180 gives only rotate(180deg), and ScaleX -1 with Rotate
        // 0 gives scale(-1, 1) alone.
        return $"{(Item?.CropInfo?.ScaleX == -1 ? " scale(-1, 1)" : "")} {(Item?.CropInfo?.Rotate is not 0 ? $" rotate({Item?.CropInfo?.Rotate}deg)" : "")}";
    }
    
    private string GetEffect()
    {
        if (Item == null) return string.Empty;
        
        // Maps the effect to a CSS filter. None yields an empty filter, and any unlisted value
        // throws, which propagates out of the render.
        return Item.Effect switch
        {
            Effect.BlackAndWhite => "grayscale(100%)",
            Effect.Sepia => "brightness(85%) sepia(100%)",
            Effect.None => "",
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    protected override async Task OnParametersSetAsync()
    {
        // Parameter updates re-run the scaler only after the after-render call has set the flag,
        // and only for FullFrame crops with crop info. The task is not awaited, so this method
        // continues while the interop call runs.
        if (Item?.CropInfo != null && Item.Crop == Crop.FullFrame && InvokeScalerRunAfterFirstRender)
        {
            InvokeScaler();
        }

        await base.OnParametersSetAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        
        // The first scaler call comes after the first render that has an element, and the flag
        // makes it happen only once.
        if (Item != null && !InvokeScalerRunAfterFirstRender)
        {
            // Setting the flag also opens the OnParametersSetAsync path; unlike that path, this
            // first call does not require Crop to be FullFrame.
            InvokeScalerRunAfterFirstRender = true;
            InvokeScaler();
        }
    }

    private bool InvokeScalerRunAfterFirstRender { get; set; }
    private bool InvokeScalerIsRun { get; set; }

    private async Task InvokeScaler()
    {
        // A call that arrives while a run is in progress, including its trailing delay, returns at
        // once and is dropped rather than queued.
        if (InvokeScalerIsRun)
        {
            return;
        }
        
        InvokeScalerIsRun = true;

        try
        {
            await Task.Delay(6);
            
            try
            {
                // The arguments are evaluated inside this try, so a null CropInfo and a JavaScript
                // failure both land in the empty catch, and the run simply finishes.
                await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ImageFullFrameRotateScaler", Uid,
                    "ptl-standard-editor-full-frame-presenter-container ",
                    "ptl-standard-editor-full-frame-presenter-container-ratio",
                    "ptl-standard-editor-full-frame-presenter-holder",
                    Item.CropInfo.Rotate);
            }
            catch (Exception e)
            {
                // ignored
            }

        }
        finally
        {
            // After every run, whether it succeeded or failed, the flag stays set for this extra
            // delay and is then cleared so later calls can proceed.
            await Task.Delay(5);
            
            InvokeScalerIsRun = false;
        }
    }

    /// <summary>
    /// A fresh lower-case value per component instance; it becomes the root div id that the scaler
    /// receives, tying each JavaScript call to this instance's element.
    /// </summary>
    private string Uid { get; set; } = Guid.NewGuid().ToString().ToLower();
    private Guid Id { get; set; } = Guid.NewGuid();

    private int ViewBoxWidth = 600;
    private int ViewBoxHeight = 600;
}
