/*
 * Renders a tile with a fixed square aspect ratio and a shadow, with ChildContent placed inside.
 * The component also accepts many parameters: action callbacks, a download link, footer content,
 * availability, usage count and tooltip render. It injects SessionService and TooltipService and
 * defines helpers that derive language services, an action-icon flag and tooltip options.
 * BuildRenderTree uses only ChildContent and fixed styling.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using LorlaRa.Client.Services;
using Radzen;
using System.Collections.Generic;

namespace LorlaRa.Client.Components;

public class SimpleTailContainer : ComponentBase
{
    [Inject] public SessionService SessionService { get; set; }
    /// <summary>
    /// Both language services are read through SessionService on each access rather than stored.
    /// </summary>
    private LngService Lng => SessionService.Lng;
    private LngCommonService LngCommon => SessionService.LngCommon;
    [Inject] protected TooltipService TooltipService { get; set; }

    [Parameter] public string Class { get; set; }
    [Parameter] public string Style { get; set; }

    [Parameter] public string ClassContainer { get; set; }
    [Parameter] public string StyleContainer { get; set; }
    [Parameter] public string OnDownloadLink { get; set; } = null;
    [Parameter] public string DownloadFileName { get; set; } = null;

    [Parameter] public EventCallback OnEnterClick { get; set; }
    [Parameter] public EventCallback OnEditClick { get; set; }
    [Parameter] public EventCallback OnDeleteClick { get; set; }
    [Parameter] public EventCallback OnReplaceClick { get; set; }
    [Parameter] public EventCallback OnAddClick { get; set; }

    [Parameter] public EventCallback OnBackClick { get; set; }

    [Parameter] public RenderFragment MenuButtonItemsContent { get; set; }

    [Parameter] public bool IconLockTop { get; set; } = false;
    [Parameter] public bool IconLockBottom { get; set; } = false;

    /// <summary>
    /// True as soon as any one of these is set: a non-blank download link, any of the seven action
    /// callbacks with a delegate, menu items, or IconLockTop. For example, only OnEditClick bound
    /// gives true.
    /// </summary>
    bool isAnyActionIcon =>
        string.IsNullOrWhiteSpace(OnDownloadLink) == false ||
        OnEditClick.HasDelegate ||
        OnAddClick.HasDelegate ||
        OnDeleteClick.HasDelegate ||
        OnReplaceClick.HasDelegate ||
        OnBackClick.HasDelegate ||
        OnEnterClick.HasDelegate ||
        MenuButtonItemsContent != null ||
        IconLockTop;

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter] public string ClassChildContent { get; set; }
    [Parameter] public string StyleChildContent { get; set; }

    [Parameter]
    public RenderFragment FooterContent { get; set; }

    [Parameter] public string ClassFooterContent { get; set; }
    [Parameter] public string StyleFooterContent { get; set; }
    [Parameter] public bool VisibleFooterContent { get; set; } = true;

    [Parameter] public Availability Availability { get; set; }
    [Parameter] public string TextBottom { get; set; } = null;

    [Parameter] public bool IsEnabledDelete { get; set; } = true;

    /// <summary>
    /// Pairs a click callback with an optional icon. OnContentActions starts as an empty list, so
    /// it is never null unless a caller passes null.
    /// </summary>
    public class ContentAction
    {
        public EventCallback OnClick { get; set; }
        public PtMaterialIcons? Icon { get; set; }
    }

    [Parameter] public List<ContentAction> OnContentActions { get; set; } = new List<ContentAction>();
    [Parameter] public ContentAction OnContentAction { get; set; }
    [Parameter] public int? UsageCount { get; set; }
    [Parameter] public RenderFragment<TooltipService> UsageTooltipRender { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }

    /// <summary>
    /// Builds tooltip options with fixed settings: shown on the right of the element for a duration
    /// of 450.
    /// </summary>
    private TooltipOptions GeTooltipOptions(string text)
    {
        return new TooltipOptions()
        {
            Duration = 450,
            Position = TooltipPosition.Right,
            Text = text
        };
    }

    /// <summary>
    /// The outer div gives a 10px margin. Sequence numbers are fixed literals, since nothing here
    /// is conditional.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "d-flex flex-column");
        __builder.AddAttribute(2, "style", "margin: 10px");

        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "d-flex flex-column");
        // Percentage padding is measured against the containing block's width, so padding-bottom
        // 100% makes the box as tall as it is wide. position relative anchors any absolutely
        // positioned content inside it.
        __builder.AddAttribute(5, "style", "padding-bottom: 100%; margin: 2px; position: relative; box-shadow: 2px 2px 6px #A0A0A0;");

        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "ptl-child-content");
        __builder.AddContent(8, ChildContent);
        __builder.CloseElement();

        __builder.CloseElement();
        __builder.CloseElement();
    }
}
