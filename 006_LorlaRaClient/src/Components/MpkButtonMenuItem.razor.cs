/*
 * Renders one clickable menu row: an outer div with the menu-item role wraps an MpkButtonSimple
 * that only draws the text and icon, while the div itself handles the click. The click closes the
 * cascaded SplitButton first and then raises OnClick, so the menu is shut before the caller's
 * handler runs. Nothing is rendered while Visible is false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Components;
using Radzen;

namespace LorlaRa.Client.Components;

public class MpkButtonMenuItem : RadzenComponent
{
    [CascadingParameter]
    public MpkButtonMenu SplitButton { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public MpkButtonIconAlign IconLocation { get; set; }

    [Parameter]
    public string IconGoogle { get; set; }

    [Parameter]
    public PtMaterialIcons? IconPt { get; set; }

    [Parameter]
    public string IconPath { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool IsBusy { get; set; }

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string ClassIcon { get; set; }

    [Parameter]
    public string StyleIcon { get; set; }

    [Parameter]
    public string ClassButton { get; set; }

    [Parameter]
    public string StyleButton { get; set; }

    [Parameter]
    public string Text { get; set; } = "";

    [Parameter]
    public string BusyText { get; set; } = "";

    private async Task OnButtonClick()
    {
        // Without a cascaded SplitButton the click is dropped entirely, OnClick included, so the
        // item only acts when it sits inside an MpkButtonMenu.
        if (SplitButton == null)
        {
            return;
        }

        SplitButton.Close();

        if (OnClick.HasDelegate)
        {
            await OnClick.InvokeAsync();
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        if (!Visible)
        {
            return;
        }

        var i = 0;
        builder.OpenElement(i++, "div");
        builder.AddAttribute(i++, "class", "rz-menuitem ");
        builder.AddAttribute(i++, "role", "menuitem");
        builder.AddAttribute(i++, "onclick", EventCallback.Factory.Create(this, OnButtonClick));

        // Caller attributes are added after class, role and onclick, so a caller attribute with
        // the same name takes precedence over these.
        builder.AddMultipleAttributes(i++, Attributes);

        builder.AddMarkupContent(i++, @"
    ");
        builder.OpenComponent<MpkButtonSimple>(i++);
        builder.AddAttribute(i++, "Text", Text);
        builder.AddAttribute(i++, "IconPt", IconPt);
        builder.AddAttribute(i++, "Disabled", Disabled);
        builder.AddAttribute(i++, "Visible", Visible);
        builder.AddAttribute(i++, "ClassIcon", ClassIcon);
        builder.AddAttribute(i++, "StyleIcon", StyleIcon);
        builder.AddAttribute(i++, "Class", "d-flex align-items-center justify-content-start ptg-components-mpk-button-link ptg-components-mpk-button-link-popup-item  " + Class);
        builder.AddAttribute(i++, "Style", Style);
        // With UseDefaultStyle and IsLinkButton both false, MpkButtonSimple adds no alignment or
        // button classes of its own, so the row's layout comes from the Class string built above.
        builder.AddAttribute(i++, "UseDefaultStyle", false);
        builder.AddAttribute(i++, "IsLinkButton", false);
        builder.CloseComponent();
        builder.AddMarkupContent(i++, @"
");
        builder.CloseElement();
        builder.AddMarkupContent(i++, @"
");
    }
}
