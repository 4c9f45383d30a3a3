/*
 * Shows the image at Link inside an SVG. The image is declared once in defs under a per-instance
 * id and is then drawn by a use element that references that id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace MelnoLia.BlazorComponents.Components;

public class SvgPresenter : ComponentBase
{
    /// <summary>
    /// A new GUID per component instance keeps ids distinct when several presenters share a page,
    /// so each use element finds its own image. The id stays fixed for the instance's lifetime,
    /// across re-renders.
    /// </summary>
    private string imageId = $"image{Guid.NewGuid().ToString()}";

	[Parameter] public string Link { get; set; }
	[Parameter] public string Class { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", Class);
		builder.OpenElement(2, "svg");
		builder.AddAttribute(3, "width", "100%");
		builder.AddAttribute(4, "height", "100%");
		// A 900 by 900 coordinate system, scaled uniformly and centered to fit the div; the image
		// fills all of it at 100% width and height.
		builder.AddAttribute(5, "viewBox", "0 0 900 900");
		builder.AddAttribute(6, "preserveAspectRatio", "xMidYMid meet");
		builder.AddAttribute(7, "xmlns", "http://www.w3.org/2000/svg");
		builder.AddAttribute(8, "xmlns:xlink", "http://www.w3.org/1999/xlink");

		builder.OpenElement(9, "defs");
		builder.OpenElement(10, "image");
		builder.AddAttribute(11, "id", imageId);
		builder.AddAttribute(12, "x", "0");
		builder.AddAttribute(13, "y", "0");
		builder.AddAttribute(14, "width", "100%");
		builder.AddAttribute(15, "height", "100%");
		builder.AddAttribute(16, "href", Link);
		builder.CloseElement();
		builder.CloseElement();

		builder.AddMarkupContent(17, "\r\n        \r\n        ");
		builder.OpenElement(18, "use");
		// Fragment reference to the image in defs; the leading # is what makes the href point at
		// that element's id.
		builder.AddAttribute(19, "href", "#" + imageId);
		builder.CloseElement();

		builder.CloseElement();
		builder.CloseElement();
	}
}
