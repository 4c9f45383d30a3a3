/*
 * Renders a logo image clipped into a circle, inside an SVG that scales to its container. Each
 * time parameters are set, a lookup through SessionService that is not awaited turns the Logo
 * resource link into a URL, stores it, and asks for a re-render. Until then, BuildRenderTree
 * renders the pattern image with no URL.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MelnoLia.BlazorComponents;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Components;

public class SvgLogoPresenter : ComponentBase
{
    [Parameter]
    public ResourceLink Logo { get; set; }

    [Parameter]
    public string? Class { get; set; }

    /// <summary>
    /// A Guid keeps the pattern id unique on the page, so several logos do not reference each
    /// other's pattern.
    /// </summary>
    private string imageId = $"image{Guid.NewGuid()}";

    [Inject]
    protected SessionService SessionService { get; set; }

    private string imageUrl;

    private const string ScopeAttribute = "b-19osxhnvfm";

    /// <summary>
    /// Unlike initialization alone, this runs on every parameter update, so a new Logo link is
    /// resolved again. Overlapping lookups store whichever result finishes last.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        _ = Task.Factory.StartNew(async () =>
        {
            this.imageUrl = await SessionService.GetLinkAsync(Logo, ResourceSize.File1024);
            await InvokeAsync(StateHasChanged);
        });

        await base.OnParametersSetAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "ptg-components-svg-logopresenter " + Class);
        builder.AddAttribute(2, ScopeAttribute);

        builder.OpenElement(3, "svg");
        builder.AddAttribute(4, "width", "100%");
        builder.AddAttribute(5, "height", "100%");
        // The outer viewBox matches the pattern's 900×900 image space, so the circle and the logo
        // share one coordinate system.
        builder.AddAttribute(6, "viewBox", "0 0 900 900");
        builder.AddAttribute(7, "preserveAspectRatio", "xMinYMid meet");
        builder.AddAttribute(8, "xmlns", "http://www.w3.org/2000/svg");
        builder.AddAttribute(9, "xmlns:xlink", "http://www.w3.org/1999/xlink");
        builder.AddAttribute(10, ScopeAttribute);

        builder.OpenElement(11, "defs");
        builder.AddAttribute(12, ScopeAttribute);
        builder.OpenElement(13, "pattern");
        builder.AddAttribute(14, "id", imageId);
        builder.AddAttribute(15, "x", "0%");
        builder.AddAttribute(16, "y", "0%");
        builder.AddAttribute(17, "viewBox", "0 0 900 900");
        builder.AddAttribute(18, "height", "100%");
        builder.AddAttribute(19, "width", "100%");
        builder.AddAttribute(20, ScopeAttribute);
        builder.OpenElement(21, "image");
        builder.AddAttribute(22, "x", "0");
        builder.AddAttribute(23, "y", "0");
        builder.AddAttribute(24, "width", "900");
        builder.AddAttribute(25, "height", "900");
        builder.AddAttribute(26, "href", imageUrl);
        builder.AddAttribute(27, ScopeAttribute);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The white circle is drawn first as a backing, and the patterned circle is drawn over it.
        builder.AddMarkupContent(28, "\r\n\r\n        <circle class=\"ptl-test-logo-circle-main\" fill=\"white\" b-19osxhnvfm></circle>\r\n        ");
        builder.OpenElement(29, "circle");
        builder.AddAttribute(30, "class", "ptl-test-logo-circle-image");
        builder.AddAttribute(31, "fill", $"url(#{imageId})");
        builder.AddAttribute(32, ScopeAttribute);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }
}
