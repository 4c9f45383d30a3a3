/*
 * Renders a wrapper div, or nothing when Visible is false, that can hold inline SVG markup
 * obtained through SvgHelper from Src and an SvgPresenter image for Link; both can appear
 * together.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using MelnoLia.BlazorComponents.Helpers;

namespace MelnoLia.BlazorComponents.Components
{
	public class PtSvg : ComponentBase
	{
		[Parameter] public string Src { get; set; }
		[Parameter] public string Link { get; set; }
		[Parameter] public string Style { get; set; }
		[Parameter] public string Class { get; set; }
		[Parameter] public bool Visible { get; set; } = true;
		[Parameter] public EventCallback OnClick { get; set; }
		[Parameter(CaptureUnmatchedValues = true)]
		public IReadOnlyDictionary<string, object> Attributes { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (!Visible)
			{
				return;
			}

			int seq = 0;
			builder.AddContent(seq++, "    ");
			builder.OpenElement(seq++, "div");
			// When Style is blank or lacks the substring color, color: black is appended, so a
			// null Style yields just that declaration. Any occurrence of color, such as in
			// background-color, leaves Style unchanged.
			builder.AddAttribute(seq++, "style", string.IsNullOrWhiteSpace(Style) || !Style.Contains("color") ? Style + " color: black;" : Style);
			// The extra click class is added only when a handler is bound.
			builder.AddAttribute(seq++, "class", Class + " ptg-components-pt-svg " + (OnClick.HasDelegate ? "ptg-components-pt-svg-click" : ""));
			builder.AddAttribute(seq++, "onclick", OnClick);
			// Unmatched parameters are spread onto the div after the named attributes.
			builder.AddMultipleAttributes(seq++, Attributes);

			if (!string.IsNullOrEmpty(Src))
			{
				// The SvgHelper result is inserted as raw markup, without escaping.
				builder.AddContent(seq++, (MarkupString)SvgHelper.GetImage(Src));
			}

			if (!string.IsNullOrEmpty(Link))
			{
				builder.OpenComponent<SvgPresenter>(seq++);
				builder.AddAttribute(seq++, "Class", Class);
				builder.AddAttribute(seq++, "Link", Link);
				builder.CloseComponent();
			}

			builder.CloseElement();
			builder.AddMarkupContent(seq++, "\r\n");
		}
	}
}
