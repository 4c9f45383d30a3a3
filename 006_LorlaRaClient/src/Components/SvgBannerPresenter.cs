/*
 * Shows a banner image inside an SVG whose viewBox is BannerSvgWidth by BannerSvgHeight. The image
 * address is resolved from SessionService in the background after initialization. The first render
 * therefore has no href, and a second render shows the image once the address arrives.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Threading.Tasks;

namespace LorlaRa.Client.Components;

public class SvgBannerPresenter : ComponentBase
{
    [Inject] protected SessionService SessionService { get; set; }

    [Parameter]
    public ResourceLink Banner { get; set; }


    [Parameter]
    public double BannerSvgWidth { get; set; }

    [Parameter]
    public double BannerSvgHeight { get; set; }

    public string ImageUri { get; set; }


    /// <summary>
    /// The lookup is started and not awaited, so initialization finishes at once. It runs only on
    /// initialization, so the link is resolved once per instance. InvokeAsync moves StateHasChanged
    /// back onto the renderer's context, because the lambda runs through the task scheduler.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _ = Task.Factory.StartNew(async () =>
        {
            ImageUri = await SessionService.GetLinkAsync(Banner, ResourceSize.File1024, false);
            await InvokeAsync(StateHasChanged);
        });

        await base.OnInitializedAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        int alfa = 0;
        __builder.OpenElement(++alfa, "div");
        __builder.AddAttribute(++alfa, "class", @"ptg-components-svg-bannerpresenter");
        __builder.OpenElement(++alfa, "svg");
        __builder.AddAttribute(++alfa, "width", "100%");
        __builder.AddAttribute(++alfa, "height", "100%");
        __builder.AddAttribute(++alfa, "viewBox", "0 0 " + BannerSvgWidth.ToString() + " " + BannerSvgHeight.ToString());
        // meet scales the whole viewBox to fit inside the element, aligned left and centred
        // vertically. The image's own slice setting fills the viewBox and crops from the top-left.
        __builder.AddAttribute(++alfa, "preserveAspectRatio", "xMinYMid meet");
        __builder.AddAttribute(++alfa, "xmlns", "http://www.w3.org/2000/svg");
        __builder.AddAttribute(++alfa, "xmlns:xlink", "http://www.w3.org/1999/xlink");
        __builder.OpenElement(++alfa, "image");
        __builder.AddAttribute(++alfa, "href", ImageUri);
        __builder.AddAttribute(++alfa, "height", "100%");
        __builder.AddAttribute(++alfa, "width", "100%");
        __builder.AddAttribute(++alfa, "preserveAspectRatio", "xMinYMin slice");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }


}
