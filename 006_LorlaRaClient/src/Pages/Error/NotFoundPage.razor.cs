/*
 * Renders the 404 page. Until initialization finishes it shows a full spinner, then the localized
 * title, message and brand-adapted description. The single button depends on ShopNumber. Without a
 * shop, it leaves the app for the customer welcome page in the lng language. With a shop, it
 * returns to that shop's home route through RedirectToHomePage. ShopNumber comes from the route
 * parameter or the session fallbacks, so the same URL can show either button depending on session
 * state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Error;
using LorlaRa.Client.Pages.Error.Components;
using MelnoLia.CosmosDb.Model.Texts;

namespace LorlaRa.Client.Pages.Error
{
    public partial class NotFoundPage
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!IsInitialized)
            {
                builder.OpenComponent<MpkSpinner>(0);
                builder.AddComponentParameter(1, "Mode", MpkSpinner.Modes.Full);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-column align-items-center ptg-pages-error");
            builder.OpenComponent<ErrorHeaderPresenter>(4);
            builder.CloseComponent();
            builder.OpenComponent<ErrorContentPresenter>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(7, "<img class=\"ptg-image-error\" src=\"images/backgrounds/404.png\">");

                content.OpenElement(8, "h1");
                content.AddContent(9, Lng.ErrorApp.NotFoundPage.Title);
                content.CloseElement();

                content.OpenElement(10, "h3");
                content.AddContent(11, Lng.ErrorApp.NotFoundPage.Message);
                content.CloseElement();

                content.OpenElement(12, "h5");
                content.AddContent(13, Lng.ErrorApp.NotFoundPage.Description.ToSolutionText(SessionService.Brand));
                content.CloseElement();

                // An empty ShopNumber means neither the route nor the session identified a shop,
                // so only the generic welcome page can be offered.
                if (string.IsNullOrEmpty(ShopNumber))
                {
                    content.OpenComponent<MpkButton>(14);
                    content.AddComponentParameter(15, "Text", Lng.ErrorApp.NotFoundPage.Button_GoToHome);
                    // Language is the raw "lng" query value and may be null when the query has
                    // none.
                    content.AddComponentParameter(16, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => RedirectToCustomerPage(Language, "NotFoundPage.razor_1")));
                    content.AddComponentParameter(17, "ButtonType", (MpkButtonType?)MpkButtonType.Additional);
                    content.AddComponentParameter(18, "Class", "ptg-go-back");
                    content.CloseComponent();
                }
                else
                {
                    content.OpenComponent<MpkButton>(19);
                    content.AddComponentParameter(20, "Text", Lng.ErrorApp.NotFoundPage.Button_GoToShop);
                    // Only the shop number is passed. Any decoded sales channel is not forwarded,
                    // and the redirect uses the defaults: it replaces history without a forced
                    // reload.
                    content.AddComponentParameter(21, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => RedirectToHomePage("NotFoundPage.razor_2", ShopNumber)));
                    content.AddComponentParameter(22, "ButtonType", (MpkButtonType?)MpkButtonType.Additional);
                    content.AddComponentParameter(23, "Class", "ptg-go-back");
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
