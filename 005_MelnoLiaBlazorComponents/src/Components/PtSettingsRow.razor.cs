/*
 * Renders one settings row as a Bootstrap grid: an optional info column with title, badges and
 * description, beside a column holding the child content. On each parameter set, OnParametersSet
 * asks the base class whether the info column can render and caches the answer in a field. It then
 * fills any blank layout classes on EffectiveLayout with defaults that depend on that answer.
 * BuildRenderTree and GetPropertiesClass read only the cached flag, so they rely on
 * OnParametersSet having run before the render. The row also cascades itself to its child content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MelnoLia.BlazorComponents.Components.Base;
using MelnoLia.BlazorComponents.Extensions;

namespace MelnoLia.BlazorComponents.Components;

public class PtSettingsRow : PtSettingsBase
{
    /// <summary>
    /// Result of CanRenderInfo captured in SetEffectiveLayout, so the layout defaults and the
    /// rendered markup agree within one render.
    /// </summary>
    private bool cacheCanRenderInfo;

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string Description { get; set; }

    [Parameter] public bool ShowPro { get; set; }
    [Parameter] public bool ShowSA { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public RenderFragment DescriptionContent { get; set; }

    [Parameter]
    public RenderFragment TitleContent { get; set; }

    [Parameter]
    public string Style { get; set; }

    [Parameter]
    public string Class { get; set; }

    protected override void OnParametersSet()
    {
        // Base first, so the base class handles the new parameters before CanRenderInfo and
        // EffectiveLayout are read here.
        base.OnParametersSet();

        SetEffectiveLayout();
    }

    private void SetEffectiveLayout()
    {
        cacheCanRenderInfo = CanRenderInfo();

        // Only null, empty or whitespace-only classes are replaced, so values already on
        // EffectiveLayout win. With info shown and nothing set, info gets col-sm-6 order-sm-1 and
        // properties gets col-sm-6 order-sm-2: two halves from the small breakpoint up, stacked
        // below it.
        if (string.IsNullOrWhiteSpace(EffectiveLayout.InfoClass) && cacheCanRenderInfo)
        {
            EffectiveLayout.SetValues(infoClass: "col-sm-6 order-sm-1");
        }

        if (string.IsNullOrWhiteSpace(EffectiveLayout.PropertiesClass))
        {
            if (cacheCanRenderInfo)
            {
                EffectiveLayout.SetValues(propertiesClass: "col-sm-6 order-sm-2");
            }
            else
            {

                // Without an info column the properties column takes the full row width.
                EffectiveLayout.SetValues(propertiesClass: "col-12");
            }
        }
    }

    /// <summary>
    /// Class for the child-content column. With info shown it is EffectiveLayout.PropertiesClass.
    /// With info hidden, PropertiesClass is not read: PropertiesClassOnSuppressInfo is used
    /// instead, falling back to col-12 when that is null or empty.
    /// </summary>
    private string GetPropertiesClass()
    {
        if (cacheCanRenderInfo)
        {
            return EffectiveLayout.PropertiesClass;
        }

        if (!string.IsNullOrEmpty(EffectiveLayout.PropertiesClassOnSuppressInfo))
        {
            return EffectiveLayout.PropertiesClassOnSuppressInfo;
        }

        return "col-12";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // A null Class leaves only a trailing space after the fixed classes.
        builder.AddAttribute(1, "class", "container-fluid ptg-settings-row " + Class);
        builder.AddAttribute(2, "style", Style);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "row");

        // When the cached flag is false the whole info column is skipped, so Title, TitleContent,
        // the badges and both descriptions are not rendered at all.
        if (cacheCanRenderInfo)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", EffectiveLayout.InfoClass + " ptg-settings-row-header-and-description");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "d-flex flex-column");
            builder.AddAttribute(11, "style", "width: 100%");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex flex-row align-items-center");
            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "class", "ptg-settings-row-header-and-description-text-header");
            builder.AddContent(16, Title);
            builder.CloseElement();

            // Optional extra markup placed right after the title text, inside the same flex row as
            // the badges.
            if (TitleContent != null)
            {
                builder.AddContent(17, TitleContent);
            }

            // The ProMark and SAMark badges each get a left margin class that separates them from
            // the title.
            if (ShowPro)
            {
                builder.OpenComponent<ProMark>(18);
                builder.AddComponentParameter(19, "Class", "ms-2");
                builder.CloseComponent();
            }

            if (ShowSA)
            {
                builder.OpenComponent<SAMark>(20);
                builder.AddComponentParameter(21, "Class", "ms-2");
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.AddMarkupContent(22, "\r\n                          ");

            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "ptg-settings-row-header-and-description-text-description");
            // Description goes through HtmlEncodeEx, and the result is inserted as raw markup via
            // MarkupString, so the renderer does not escape it a second time.
            builder.AddContent(25, (MarkupString)Description.HtmlEncodeEx());
            builder.CloseElement();

            if (DescriptionContent != null)
            {
                builder.AddContent(26, DescriptionContent);
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", GetPropertiesClass() + " ptg-settings-row-childcontent");
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "row");
        // Cascades this row to everything in ChildContent, so descendants can receive it as a
        // cascading parameter of type PtSettingsRow.
        builder.OpenComponent<CascadingValue<PtSettingsRow>>(31);
        builder.AddComponentParameter(32, "Value", this);
        builder.AddComponentParameter(33, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(34, ChildContent)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Closes the inner row div and then the outer container.
        builder.CloseElement();
        builder.CloseElement();
    }
}
