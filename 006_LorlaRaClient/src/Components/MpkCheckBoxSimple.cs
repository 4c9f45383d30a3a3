/*
 * Renders a clickable row that pairs a Radzen checkbox with optional text and ChildContent, placed
 * left or right by ContentLocation. Clicking anywhere on the outer div toggles Value through its
 * setter, which raises ValueChanged, and then raises OnClick. Both steps are skipped while
 * Disabled is true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Components;
using Radzen;
using Radzen.Blazor;

namespace LorlaRa.Client.Components;

public class MpkCheckBoxSimple : ComponentBase
{
	private bool _value;

	[Parameter]
	public string Class { get; set; }

	[Parameter]
	public string Style { get; set; }

	[Parameter]
	public string ClassCheckBox { get; set; }

	[Parameter]
	public string StyleCheckBox { get; set; }

	[Parameter]
	public string ClassText { get; set; }

	[Parameter]
	public string StyleText { get; set; }

	[Parameter]
	public bool Visible { get; set; } = true;

	[Parameter]
	public bool Disabled { get; set; }

	[Parameter]
	public EventCallback OnClick { get; set; }

	[Parameter]
	public bool Value
	{
		get => _value;
		// The setter ignores equal values and raises ValueChanged without awaiting it. Because
		// Blazor assigns parameters through this setter, a differing value pushed in by the parent
		// also raises ValueChanged.
		set
		{
			if (EqualityComparer<bool>.Default.Equals(value, _value))
			{
				return;
			}

			_value = value;

			if (ValueChanged.HasDelegate)
			{
				ValueChanged.InvokeAsync(_value);
			}
		}
	}

	[Parameter]
	public EventCallback<bool> ValueChanged { get; set; }

	[Parameter]
	public string Text { get; set; }

	[Parameter]
	public RenderFragment ChildContent { get; set; }

	[Parameter]
	public ContentLocation ContentLocation { get; set; }

	private async Task Click()
	{
		if (!Disabled)
		{
			Value = !Value;

			if (OnClick.HasDelegate)
			{
				await OnClick.InvokeAsync();
			}
		}
	}

	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
	{
		if (!Visible)
		{
			return;
		}

		// Example: Disabled true and Class "c" give "d-flex flex-row align-items-center
		// justify-content-center ptl-mpk-button-checkbox ptl-mpk-button-checkbox-disabled c". When
		// enabled, the empty string leaves a double space.
		var disabledClass = Disabled ? "ptl-mpk-button-checkbox-disabled" : "";

		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex flex-row align-items-center justify-content-center ptl-mpk-button-checkbox " + disabledClass + " " + Class);
		builder.AddAttribute(2, "style", Style);
		builder.AddAttribute(3, "onclick", EventCallback.Factory.Create(this, Click));
		builder.AddAttribute(4, "b-yf7zwz8rof");

		if (ContentLocation == ContentLocation.Left)
		{
			// The inner checkbox gets Value and Disabled but no change callback, so Value changes
			// here come from the outer div's Click.
			builder.OpenComponent<RadzenCheckBox<bool>>(5);
			builder.AddComponentParameter(6, "Value", Value);
			builder.AddComponentParameter(7, "class", "ptl-checkbox ptl-checkbox-left");
			builder.AddComponentParameter(8, "Disabled", Disabled);
			builder.CloseComponent();

			if (ChildContent != null)
			{
				builder.AddContent(9, ChildContent);
			}
		}

		if (!string.IsNullOrEmpty(Text))
		{
			builder.OpenElement(10, "span");
			builder.AddAttribute(11, "class", "ptl-text " + ClassText);
			builder.AddAttribute(12, "style", StyleText);
			builder.AddAttribute(13, "b-yf7zwz8rof");
			builder.AddContent(14, Text);
			builder.CloseElement();
		}

		if (ContentLocation == ContentLocation.Right)
		{
			if (ChildContent != null)
			{
				builder.AddContent(15, ChildContent);
			}

			builder.OpenComponent<RadzenCheckBox<bool>>(16);
			builder.AddComponentParameter(17, "Value", Value);
			builder.AddComponentParameter(18, "class", "ptl-checkbox ptl-checkbox-right");
			builder.AddComponentParameter(19, "Disabled", Disabled);
			builder.CloseComponent();
		}

		builder.CloseElement();
	}
}
