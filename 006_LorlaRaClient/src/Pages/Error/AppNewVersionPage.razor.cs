/*
 * Shows a page telling the user that a new version of the app is available, with a button to
 * reload. Until the inherited IsInitialized flag is true, the page renders only a full-screen
 * spinner. Once it is true, it renders a header presenter and a content presenter holding an
 * image, three localized texts and a button. The button runs OnRefresh, which asks
 * NavigationService for the URL recorded before "/newversion" and navigates back to it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Pages.Error.Components;
using LorlaRa.Client.Services;
using System.Threading.Tasks;

namespace LorlaRa.Client.Pages.Error
{
    [Route("/newversion/")]
    [Route("{ConfigParameter}/newversion/")]
    public class AppNewVersionPage : BaseErrorPages
    {
        [Inject] private NavigationService navigationService { get; set; }

        /// <summary>
        /// Bound to the button's Click callback below; the string argument tags this navigation
        /// call with the site name "AppNewVersionPage.OnRefresh_1".
        /// </summary>
        public async Task OnRefresh()
        {
            navigationService.NavigateTo(navigationService.GetUrlBefore("/newversion"), $"{nameof(AppNewVersionPage)}.{nameof(OnRefresh)}_1", true, true);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The early return inside this branch keeps the spinner at the end from rendering once
            // the error content has been drawn.
            if (IsInitialized)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "d-flex flex-column align-items-center ptg-pages-error");

                builder.OpenComponent<ErrorHeaderPresenter>(2);
                builder.CloseComponent();

                builder.AddMarkupContent(3, "\r\n\r\n        ");

                builder.OpenComponent<ErrorContentPresenter>(4);
                // The presenter's body is passed as a RenderFragment lambda, so its markup is
                // built by the presenter's own builder when the presenter renders.
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(6, "<img class=\"ptg-image-error\" src=\"images/backgrounds/AppNewVersion.png\">\r\n            ");

                    content.OpenElement(7, "h1");
                    content.AddContent(8, Lng.ErrorApp.AppNewVersionPage.Title);
                    content.CloseElement();
                    content.AddMarkupContent(9, "\r\n            ");

                    content.OpenElement(10, "h3");
                    content.AddContent(11, Lng.ErrorApp.AppNewVersionPage.Message);
                    content.CloseElement();
                    content.AddMarkupContent(12, "\r\n            ");

                    content.OpenElement(13, "h5");
                    content.AddContent(14, Lng.ErrorApp.AppNewVersionPage.Description);
                    content.CloseElement();
                    content.AddMarkupContent(15, "\r\n\r\n            ");

                    content.OpenComponent<MpkButton>(16);
                    content.AddComponentParameter(17, "Text", Lng.ErrorApp.AppNewVersionPage.Button_Refresh);
                    // The page is the callback's receiver, so the click is routed through this
                    // component's event handling.
                    content.AddComponentParameter(18, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnRefresh));
                    content.AddComponentParameter(19, "ButtonType", (MpkButtonType?)MpkButtonType.Additional);
                    content.AddComponentParameter(20, "Class", "ptg-go-back");
                    content.CloseComponent();
                }));
                builder.CloseComponent();

                builder.CloseElement();
                return;
            }

            builder.OpenComponent<MpkSpinner>(21);
            builder.AddComponentParameter(22, "Mode", MpkSpinner.Modes.Full);
            builder.CloseComponent();
        }
    }
}
