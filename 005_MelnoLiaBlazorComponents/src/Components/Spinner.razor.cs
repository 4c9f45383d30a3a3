/*
 * Renders a loading spinner in one of four variants chosen by SpinnerType, or nothing when Visible
 * is false. Each variant is a container div holding an optional smoky overlay div and a body div,
 * and the variants differ only in their CSS class prefix. Caller classes and styles are appended
 * to the container and to the body. Every element carries the same scope attribute, including the
 * elements inside the raw markup strings, so scoped styles apply to all of them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MelnoLia.BlazorComponents.Components;

public class Spinner : ComponentBase
{
    /// <summary>
    /// Added to every rendered element and repeated literally inside the smoky markup strings; the
    /// constant and those strings must stay identical.
    /// </summary>
    private const string ScopeAttribute = "b-1zqorf16ls";

    /// <summary>
    /// Base is what renders when SpinnerType is left unset, since it is the first member and so the
    /// default value.
    /// </summary>
    public enum Type
    {
        Base,
        Embedded,
        TopAlways,
        TopEmbedded
    }

    [Parameter] public Type SpinnerType { get; set; }
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public string ContainerClass { get; set; }
    [Parameter] public string ContainerStyle { get; set; }
    [Parameter] public string SpinnerClass { get; set; }
    [Parameter] public string SpinnerStyle { get; set; }
    [Parameter] public bool Smoky { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible)
        {
            return;
        }

        // Each branch uses its own range of sequence numbers, so switching SpinnerType makes the
        // diff treat the new variant as different frames rather than patching the old ones. A
        // SpinnerType value outside the four named members matches no branch and renders nothing.
        if (SpinnerType == Type.Base)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ptl-spinner-base-container " + ContainerClass);
            builder.AddAttribute(2, "style", ContainerStyle);
            builder.AddAttribute(3, ScopeAttribute);
            // The overlay is emitted as a sibling placed before the body inside the container.
            if (Smoky)
            {
                builder.AddMarkupContent(4, "<div class=\"ptl-spinner-base-smoky\" b-1zqorf16ls></div>");
            }
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "ptl-spinner-base-body " + SpinnerClass);
            builder.AddAttribute(7, "style", SpinnerStyle);
            builder.AddAttribute(8, ScopeAttribute);
            builder.CloseElement();
            builder.CloseElement();
        }
        else if (SpinnerType == Type.Embedded)
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "ptl-spinner-embedded-container " + ContainerClass);
            builder.AddAttribute(11, "style", ContainerStyle);
            builder.AddAttribute(12, ScopeAttribute);
            if (Smoky)
            {
                builder.AddMarkupContent(13, "<div class=\"ptl-spinner-embedded-smoky\" b-1zqorf16ls></div>");
            }
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "ptl-spinner-embedded-body " + SpinnerClass);
            builder.AddAttribute(16, "style", SpinnerStyle);
            builder.AddAttribute(17, ScopeAttribute);
            builder.CloseElement();
            builder.CloseElement();
        }
        else if (SpinnerType == Type.TopAlways)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "ptl-spinner-top-always-container " + ContainerClass);
            builder.AddAttribute(20, "style", ContainerStyle);
            builder.AddAttribute(21, ScopeAttribute);
            if (Smoky)
            {
                builder.AddMarkupContent(22, "<div class=\"ptl-spinner-top-always-smoky\" b-1zqorf16ls></div>");
            }
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "ptl-spinner-top-always-body " + SpinnerClass);
            builder.AddAttribute(25, "style", SpinnerStyle);
            builder.AddAttribute(26, ScopeAttribute);
            builder.CloseElement();
            builder.CloseElement();
        }
        else if (SpinnerType == Type.TopEmbedded)
        {
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "ptl-spinner-top-embedded-container " + ContainerClass);
            builder.AddAttribute(29, "style", ContainerStyle);
            builder.AddAttribute(30, ScopeAttribute);
            if (Smoky)
            {
                builder.AddMarkupContent(31, "<div class=\"ptl-spinner-top-embedded-smoky\" b-1zqorf16ls></div>");
            }
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "ptl-spinner-top-embedded-body " + SpinnerClass);
            builder.AddAttribute(34, "style", SpinnerStyle);
            builder.AddAttribute(35, ScopeAttribute);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
