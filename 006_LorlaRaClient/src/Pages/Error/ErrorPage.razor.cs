/*
 * Renders the error page and handles its two actions. Until initialization finishes it shows only
 * a full-screen spinner. After that it shows the localized title, message, brand-specific
 * description and the advanced-info line holding errorMessage. A clear-basket button appears only
 * while the session has an order. Clearing the basket tries to remove the order, falls back to
 * clearing it locally, and then runs the same go-back path. Go-back recovers the ErrorBoundary
 * first, then picks the shop home page, the MAUI welcome page through the base page, or the
 * welcome URL, in that order. Exceptions there are caught and ignored.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Pages.Error.Components;
using LorlaRa.Client.PlatformsBase;
using Device = LorlaRa.Client.PlatformsBase.Device;
using MelnoLia.CosmosDb.Model.Texts;
using System.IO;

namespace LorlaRa.Client.Pages.Error
{
    public partial class ErrorPage : BaseErrorPages
    {
        /// <summary>
        /// Runs only with both a shop and an order. Whether or not removal succeeds, the user is
        /// then sent back through OnGoBackClick.
        /// </summary>
        private async Task OnCleanBasket()
        {
            if (SessionService.Shop != null && SessionService.Order != null)
            {
                try
                {
                    await SessionService.RemoveOrder();
                }
                catch (Exception e)
                {
                    // When removing the order fails, the order is cleared from the session
                    // instead, so the basket still ends up empty.
                    await SessionService.OrderClear();
                }
            }

            await OnGoBackClick();
        }

        async Task OnGoBackClick()
        {
            try
            {
                // Recovering resets the boundary so that it renders its child content again after
                // navigation, instead of this error page.
                ErrorBoundary.Recover();

                if (SessionService.Shop != null)
                {
                    var iToken = Device.Instance.InstallationToken();
                    // A forced load reloads the shop home page with the device installation token.
                    // The sales channel is deliberately passed as null.
                    await RedirectToHomePage("ErrorPage_OnGoBackClick_1", SessionService.Shop.ShopNumber, null, forceLoad: true, iToken: iToken);
                }
                else if (SessionService.ReferenceBasePage != null)
                {
                    // Used when no shop is known but a base page is registered in the session.
                    await SessionService.ReferenceBasePage.RedirectToMauiWelcomePage("ErrorPage_OnGoBackClick_2");
                }
                else
                {
                    var myMpkUrl = BasePage.GetWelcomeMauiBaseUrl(NavigationService);
                    NavigationService.NavigateTo(myMpkUrl, "ErrorPage_OnGoBackClick_3");
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals. The optional clear-basket button keeps its own
        /// numbers (22–26), so the diff stays stable whether or not it renders.
        /// </summary>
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
                content.AddMarkupContent(7, "<img class=\"ptg-image-error\" src=\"images/backgrounds/Error.png\">");

                content.OpenElement(8, "h1");
                content.AddContent(9, Lng.ErrorApp.ErrorPage.Title);
                content.CloseElement();

                content.OpenElement(10, "h3");
                // The heading shows the generic localized message; the exception-specific
                // errorMessage appears only in the advanced-info line below.
                content.AddContent(11, Lng.ErrorApp.ErrorPage.Message);
                content.CloseElement();

                content.OpenElement(12, "h5");
                // The description text is adapted to the session's brand before display.
                content.AddContent(13, Lng.ErrorApp.ErrorPage.Description.ToSolutionText(SessionService.Brand));
                content.CloseElement();

                content.OpenElement(14, "div");
                content.AddAttribute(15, "class", "d-flex flex-column ptg-error-dev");
                content.OpenElement(16, "span");
                content.AddContent(17, Lng.ErrorApp.ErrorPage.AdvanceInfo);
                content.AddContent(18, ": ");
                content.AddContent(19, errorMessage);
                content.CloseElement();
                content.CloseElement();

                content.OpenElement(20, "div");
                content.AddAttribute(21, "class", "d-flex flex-row");
                // The clear-basket button is shown only while an order exists in the session.
                if (SessionService.Order != null)
                {
                    content.OpenComponent<MpkButton>(22);
                    content.AddComponentParameter(23, "Text", Lng.ErrorApp.ErrorPage.ClearBasket);
                    content.AddComponentParameter(24, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCleanBasket));
                    content.AddComponentParameter(25, "ButtonType", (MpkButtonType?)MpkButtonType.Additional);
                    content.AddComponentParameter(26, "Class", "ptg-go-back me-2");
                    content.CloseComponent();
                }
                content.OpenComponent<MpkButton>(27);
                content.AddComponentParameter(28, "Text", Lng.ErrorApp.ErrorPage.Button_GoBack);
                content.AddComponentParameter(29, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnGoBackClick));
                content.AddComponentParameter(30, "ButtonType", (MpkButtonType?)MpkButtonType.Additional);
                content.AddComponentParameter(31, "Class", "ptg-go-back");
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
