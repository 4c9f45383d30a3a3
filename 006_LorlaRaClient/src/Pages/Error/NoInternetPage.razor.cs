/*
 * Renders the no-connection page: image, localized title and message, and one button that calls
 * OnHomePageClick. Unlike ErrorPage and NotFoundPage, it does not check IsInitialized, so it draws
 * at once, even while the language is still being selected. The button label is taken from the
 * ShopNotFoundPage texts.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Error.Components;

namespace LorlaRa.Client.Pages.Error
{
    public partial class NoInternetPage
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column align-items-center ptg-pages-error");
            builder.OpenComponent<ErrorHeaderPresenter>(2);
            builder.CloseComponent();
            builder.OpenComponent<ErrorContentPresenter>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(5, "<img class=\"ptg-image-error\" src=\"images/backgrounds/NoConnection.png\">");

                content.OpenElement(6, "h1");
                content.AddContent(7, Lng.ErrorApp.NoInternetPage.Title);
                content.CloseElement();

                content.OpenElement(8, "h3");
                content.AddContent(9, Lng.ErrorApp.NoInternetPage.Message);
                content.CloseElement();

                content.OpenComponent<MpkButton>(10);
                // The label reuses the go-to-home text from the ShopNotFoundPage section of the
                // language texts.
                content.AddComponentParameter(11, "Text", Lng.ErrorApp.ShopNotFoundPage.Button_GoToHome);
                content.AddComponentParameter(12, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnHomePageClick));
                content.AddComponentParameter(13, "ButtonType", (MpkButtonType?)MpkButtonType.Additional);
                content.AddComponentParameter(14, "Class", "ptg-go-back");
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
