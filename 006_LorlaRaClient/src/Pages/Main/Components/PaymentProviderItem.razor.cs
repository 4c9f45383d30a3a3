/*
 * Renders one payment provider as a radio option with its localized name and, when selected, its
 * image and details text. Choosing the radio raises OnRadioCheck with the provider; the parent
 * decides which item is Checked and re-renders, since the component keeps no selection of its own.
 * Provider must be set before rendering, because its Type feeds the input id, the label text and
 * the image path.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;


namespace LorlaRa.Client.Pages.Main.Components;

public class PaymentProviderItem : ComponentBase
{
    [Inject] public SessionService SessionService { get; set; }

    [Parameter] public PaymentProviderDisplay Provider { get; set; }

    [Parameter] public bool Checked { get; set; }

    [Parameter] public EventCallback<PaymentProviderDisplay> OnRadioCheck { get; set; }

    public string ProviderImageUrl
    {
        get
        {
            // Appends internalresources/paymentproviders/ plus the type and .png to a fixed base,
            // so a provider whose Type is Card loads Card.png.
            return $"{"https://resources.example/"}internalresources/paymentproviders/{Provider.Type}.png";
        }
    }

    [Parameter] public bool Disabled { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column mx-2 ptl-item");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-row");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "form-check flex-grow-1");
        // The two branches differ only in the disabled attribute. They use separate sequence
        // numbers, so toggling Disabled makes the diff replace the input element rather than patch
        // it.
        if (!Disabled)
        {
            builder.OpenElement(6, "input");
            builder.AddAttribute(7, "type", "radio");
            builder.AddAttribute(8, "class", "form-check-input");
            // The id ties the label below to this input; it stays unique only while provider types
            // differ among the listed items.
            builder.AddAttribute(9, "id", "radio_" + Provider.Type);
            // Every item shares this group name, so the browser keeps at most one of these radios
            // checked at a time.
            builder.AddAttribute(10, "name", "paymentOpt");
            builder.AddAttribute(11, "checked", Checked);
            builder.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
                async () => await OnRadioCheck.InvokeAsync(Provider)));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(13, "input");
            builder.AddAttribute(14, "type", "radio");
            builder.AddAttribute(15, "class", "form-check-input");
            builder.AddAttribute(16, "id", "radio_" + Provider.Type);
            builder.AddAttribute(17, "name", "paymentOpt");
            builder.AddAttribute(18, "checked", Checked);
            builder.AddAttribute(19, "disabled");
            builder.AddAttribute(20, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
                async () => await OnRadioCheck.InvokeAsync(Provider)));
            builder.CloseElement();
        }
        builder.OpenElement(21, "label");
        // The checked item's name gets the bold class; the others get the plain name class.
        builder.AddAttribute(22, "class", "form-check-label " + (Checked ? "ptl-item-nameBold" : "ptl-item-name"));
        builder.AddAttribute(23, "for", "radio_" + Provider.Type);
        // The label text is the localized name looked up by provider type in the session's common
        // language resources.
        builder.AddContent(24, SessionService.LngCommon.Enums.PaymentProviderTypes.GetValue(Provider.Type));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "d-flex flex-row justify-content-between");
        // Image and details are built only for the checked item, so every other item shows just
        // its radio and name.
        if (Checked)
        {
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "d-flex ptl-img");
            builder.OpenElement(29, "img");
            builder.AddAttribute(30, "src", ProviderImageUrl);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "d-flex flex-fill flex-grow-1 align-items-center");
            builder.OpenElement(33, "span");
            builder.AddAttribute(34, "class", "ptl-item-details");
            builder.AddContent(35, Provider.Details);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }
}
