/*
 * Renders a div-based button made of an optional icon, optional ChildContent and an optional text
 * span, ordered by ContentLocation. GetCssClass assembles its CSS class string from the
 * orientation, UseDefaultStyle, IsLinkButton and Disabled. A click on the div reaches OnClick only
 * while Disabled is false. An empty Id is replaced by a generated GUID on each parameter pass,
 * giving the div a unique id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MelnoLia.BlazorComponents.Components;

namespace LorlaRa.Client.Components;

public class MpkButtonSimple : ComponentBase
{
    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Parameter]
    public bool UseDefaultStyle { get; set; } = true;

    [Parameter]
    public string Id { get; set; }

    [Parameter]
    public bool IsLinkButton { get; set; }

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string Style { get; set; }

    [Parameter]
    public string ClassIcon { get; set; }

    [Parameter]
    public string StyleIcon { get; set; }

    [Parameter]
    public string ClassText { get; set; }

    [Parameter]
    public string StyleText { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool LinkButtonVerticalOnMobile { get; set; }

    [Parameter]
    public bool Visible { get; set; } = true;

    [Parameter]
    public string Text { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public PtMaterialIcons? IconPt { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public ContentLocation ContentLocation { get; set; }

    [Parameter]
    public ContentOrientation ContentOrientation { get; set; }

    private bool JavaScriptInitialized { get; set; }

    protected override void OnParametersSet()
    {
        // A parameter the parent does not supply keeps its earlier value, so a generated Id stays
        // stable across re-renders. It is regenerated only when the parent passes a blank Id
        // again.
        if (string.IsNullOrWhiteSpace(Id))
        {
            Id = Guid.NewGuid().ToString();
        }

        base.OnParametersSet();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        // JavaScriptInitialized stays false through the first render, becomes true after the first
        // later render, and then remains true.
        if (!firstRender && JavaScriptInitialized == false)
        {
            JavaScriptInitialized = true;
        }
    }

    private async Task Click()
    {
        // The onclick handler stays attached in the markup, so Disabled is enforced here rather
        // than by removing the event.
        if (!Disabled)
        {
            if (OnClick.HasDelegate)
            {
                await OnClick.InvokeAsync();
            }
        }
    }

    /// <summary>
    /// Worked example: orientation Horizontally, UseDefaultStyle true, Disabled false and Class "x"
    /// give "d-flex  align-items-center justify-content-center ptl-mpk-button-simple x". Any other
    /// orientation adds flex-column, and a null Class just leaves a trailing space.
    /// </summary>
    private string GetCssClass()
    {
        string cssClass = string.Empty;

        cssClass += "d-flex ";

        if (ContentOrientation != ContentOrientation.Horizontally)
        {
            cssClass += " flex-column";
        }

        if (UseDefaultStyle)
        {
            cssClass += " align-items-center justify-content-center";

            if (Disabled)
            {
                cssClass += " ptl-mpk-button-simple ptl-mpk-button-simple-disabled";
            }
            else
            {
                cssClass += " ptl-mpk-button-simple";
            }
        }
        else
        {
            // With UseDefaultStyle false and IsLinkButton false, no alignment or state class is
            // added, leaving only d-flex, the orientation class and the caller's Class.
            if (IsLinkButton)
            {
                cssClass += " align-items-center justify-content-center";

                if (Disabled)
                {
                    cssClass += " ptg-components-mpk-button-link ptg-components-mpk-button-link-disabled";
                }
                else
                {
                    cssClass += " ptg-components-mpk-button-link";
                }

                if (LinkButtonVerticalOnMobile)
                {
                    cssClass += " ptg-components-mpk-button-link-vertical";
                }
            }
        }

        cssClass += " " + Class;

        return cssClass;
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        if (!Visible)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", Id);
        builder.AddAttribute(2, "class", GetCssClass());
        builder.AddAttribute(3, "style", Style);
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, Click));
        // A valueless attribute of the form Blazor CSS isolation uses to match this component's
        // scoped styles; the text span below carries it too.
        builder.AddAttribute(5, "b-4eala2z3r1");

        // Sequence numbers are fixed per position rather than counted, so each branch keeps the
        // same numbers between renders. Left puts the icon and ChildContent before the text, and
        // Right puts ChildContent and then the icon after it. Any other ContentLocation value
        // renders only the text.
        if (ContentLocation == ContentLocation.Left)
        {
            if (IconPt.HasValue)
            {
                builder.OpenComponent<PtIcon>(6);
                builder.AddComponentParameter(7, "Src", IconPt.Value);
                builder.AddComponentParameter(8, "Class", "ptl-icon-local ptl-icon-left ptl-icon-pt " + ClassIcon);
                builder.AddComponentParameter(9, "Style", StyleIcon);
                builder.CloseComponent();
            }

            if (ChildContent != null)
            {
                builder.AddContent(10, ChildContent);
            }
        }

        if (!string.IsNullOrEmpty(Text))
        {
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "ptl-text " + ClassText);
            builder.AddAttribute(13, "style", StyleText);
            builder.AddAttribute(14, "b-4eala2z3r1");
            builder.AddContent(15, Text);
            builder.CloseElement();
        }

        if (ContentLocation == ContentLocation.Right)
        {
            if (ChildContent != null)
            {
                builder.AddContent(16, ChildContent);
            }

            if (IconPt.HasValue)
            {
                builder.OpenComponent<PtIcon>(17);
                builder.AddComponentParameter(18, "Src", IconPt.Value);
                builder.AddComponentParameter(19, "Class", "ptl-icon-local ptl-icon-right ptl-icon-pt " + ClassIcon);
                builder.AddComponentParameter(20, "Style", StyleIcon);
                builder.CloseComponent();
            }
        }

        builder.CloseElement();
    }
}
