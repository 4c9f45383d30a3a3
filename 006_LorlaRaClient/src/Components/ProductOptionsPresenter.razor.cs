/*
 * Lists a product's enabled options, ordered by Id, each with a name row, an optional mobile-only
 * preview image and a row of item tiles. On initialization it asks the session to prepare links
 * for all item images before the first full render. Item clicks and hovers are reported to the
 * parent as (item, option) pairs. The preview toggle mutates option.ShowPreview directly on the
 * objects the parent supplied.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using Radzen.Blazor;

namespace LorlaRa.Client.Components;

public class ProductOptionsPresenter : ComponentBase
{
    [Inject] public SessionService SessionService { get; set; }
    [Parameter] public string Title { get; set; }
    [Parameter] public List<Option> Options { get; set; }
    [Parameter] public EventCallback<(OptionItem Item, Option option)> OnOptionItemClick { get; set; }
    [Parameter] public EventCallback<(OptionItem Item, Option option)> OnOptionItemMouseOver { get; set; }
    [Parameter] public EventCallback<(OptionItem Item, Option option)> OnOptionItemMouseOut { get; set; }
    [Parameter] public bool ShowPriceOnItem { get; set; } = true;

    [Parameter]
    public string Class { get; set; }

    /// <summary>
    /// This runs once per component instance, so images of options added later are not passed to
    /// InitLinkAsync.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Items are not filtered by Enabled here, so images of disabled items in enabled
            // options are included as well. DistinctBy on ResourceUId keeps the first occurrence,
            // so two items sharing one image cause a single entry.
            var imageOptions = Options.Where(o => o.Enabled).SelectMany(x => x.Items).Select(x => x.Image)
                .Where(x => x != null)
                .DistinctBy(x => x.ResourceUId).ToList();
            // Any exception from building the list or from InitLinkAsync is caught and ignored, so
            // initialization continues and the component still renders.
            await SessionService.InitLinkAsync(imageOptions);
        }
        catch (Exception)
        {
        }

        await base.OnInitializedAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column ptl-product-options-presenter " + Class);

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", " ptl-product-options-presenter-title ptl-product-right-title ");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "ptl-product-options-presenter-title-text");
        builder.AddContent(6, Title);
        builder.CloseElement();
        builder.CloseElement();

        // Options, each option's Items and each SelectedItem must be non-null by the time this
        // loop runs.
        foreach (var option in Options.Where(o => o.Enabled).OrderBy(o => o.Id))
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "ptl-product-options-presenter-option-name d-flex flex-row flex-grow-1 justify-content-between");

            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "ptl-product-options-presenter-option-name-text");
            builder.AddContent(11, option.Name);
            builder.CloseElement();

            // The toggle is offered only when at least one enabled item has a preview image.
            if (option.Items.Any(i => i.Enabled && i.PreviewImage != null))
            {
                builder.OpenComponent<PtIcon>(12);
                // d-lg-none hides the toggle on large screens; a blank PreviewUrl additionally
                // adds d-none, hiding it everywhere.
                builder.AddComponentParameter(13, "Class", (string.IsNullOrWhiteSpace(option.PreviewUrl) ? "d-none" : "") + " d-lg-none");
                builder.AddComponentParameter(14, "Src", option.ShowPreview ? PtMaterialIcons.VisibilityOff : PtMaterialIcons.Visibility);
                // Creating the callback with this as receiver makes the component re-render after
                // the flip, which swaps the icon and shows or hides the preview block below.
                builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create(this, () => { option.ShowPreview = !option.ShowPreview; }));
                builder.AddComponentParameter(16, "Style", "font-size: 28px; cursor: pointer;");
                builder.CloseComponent();
            }

            builder.CloseElement();

            // The preview also carries d-lg-none, so on large screens it stays hidden even when
            // ShowPreview is true.
            if (option.ShowPreview)
            {
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "d-lg-none");
                builder.AddAttribute(19, "style", "width: 100%; height: 200px; align-content: center");
                builder.OpenComponent<ResourceImage>(20);
                builder.AddComponentParameter(21, "ResourceUrl", option.PreviewUrl);
                builder.AddComponentParameter(22, "CenterImage", true);
                builder.AddComponentParameter(23, "ResourceSize", ResourceSize.File1024);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row ptl-product-options-presenter-option-items");

            // Tiles are produced at one fixed sequence number in a loop without keys, so they are
            // matched to earlier tiles by position when the list changes.
            foreach (var item in option.Items.Where(i => i.Enabled))
            {
                builder.OpenComponent<ProductOptionItemPresenter>(26);
                builder.AddComponentParameter(27, "Item", item);
                // Selection is decided by Code, not reference, so an item with the same Code as
                // SelectedItem counts as selected even if it is a different instance.
                builder.AddComponentParameter(28, "IsSelected", option.SelectedItem.Code == item.Code);
                builder.AddComponentParameter(29, "ShowPrice", ShowPriceOnItem);
                // Each lambda captures its own item and option, since the foreach variable is
                // fresh for every pass. The parent's callback is started but not awaited, and
                // StateHasChanged queues a re-render at once.
                builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, () =>
                {
                    OnOptionItemClick.InvokeAsync((item, option));
                    StateHasChanged();
                }));
                builder.AddComponentParameter(31, "OnMouseOver", EventCallback.Factory.Create(this, () => OnOptionItemMouseOver.InvokeAsync((item, option))));
                builder.AddComponentParameter(32, "OnMouseOut", EventCallback.Factory.Create(this, () => OnOptionItemMouseOut.InvokeAsync((item, option))));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
