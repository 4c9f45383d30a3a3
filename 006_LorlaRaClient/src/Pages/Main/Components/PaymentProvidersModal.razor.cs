/*
 * Renders only an empty div with the ptl-payment-methods-modal class and has no parameters, state
 * or logic.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;


namespace LorlaRa.Client.Pages.Main.Components;

public class PaymentProvidersModal : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"ptl-payment-methods-modal\"></div>");
    }
}
