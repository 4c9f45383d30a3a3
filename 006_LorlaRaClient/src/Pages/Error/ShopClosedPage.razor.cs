/*
 * Shows the page for a closed shop, reachable with or without a leading ConfigParameter segment.
 * Until IsInitialized is true it renders only a spinner in Full mode. After that it puts the
 * shared error header above an ErrorContentPresenter, whose child content comes from BuildContent:
 * an image, the localized title, message and brand-specific description, and a button back to shop
 * selection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Pages.Error.Components;
using MelnoLia.CosmosDb.Model.Texts;

namespace LorlaRa.Client.Pages.Error;

[Route("{ConfigParameter}/closed/")]
[Route("closed/")]
public class ShopClosedPage : BaseErrorPages
{
    public async Task OnHomePageClick()
    {
        // The target comes from BasePage.GetSelectShopMauiBaseUrl for the current
        // NavigationService. The string passed with it names this handler.
        string uri = BasePage.GetSelectShopMauiBaseUrl(NavigationService);
        NavigationService.NavigateTo(uri, "ShopClosedPage.OnHomePageClick_1", false, true);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The spinner's sequence numbers 21 and 22 stay clear of the 0–5 used below, so the switch
        // after initialization is diffed as a different location.
        if (!IsInitialized)
        {
            builder.OpenComponent<MpkSpinner>(21);
            builder.AddComponentParameter(22, "Mode", MpkSpinner.Modes.Full);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column align-items-center ptg-pages-error");
        builder.OpenComponent<ErrorHeaderPresenter>(2);
        builder.CloseComponent();
        builder.OpenComponent<ErrorContentPresenter>(4);
        // Passing BuildContent as a RenderFragment lets the content presenter run it inside its
        // own layout. Its numbering starts at 6.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(6, "<img class=\"ptg-image-error\" src=\"images/backgrounds/StoreClosed.png\">");

        builder.OpenElement(7, "h1");
        builder.AddContent(8, Lng.ErrorApp.ShopClosedPage.Title);
        builder.CloseElement();

        builder.OpenElement(10, "h3");
        builder.AddContent(11, Lng.ErrorApp.ShopClosedPage.Message);
        builder.CloseElement();

        builder.OpenElement(13, "h5");
        builder.AddContent(14, Lng.ErrorApp.ShopClosedPage.Description.ToSolutionText(SessionService.Brand));
        builder.CloseElement();

        builder.OpenComponent<MpkButton>(16);
        builder.AddComponentParameter(17, "Text", Lng.ErrorApp.ShopClosedPage.Button_GoToHome);
        // The callback's receiver is this page, so the page re-renders once OnHomePageClick
        // finishes.
        builder.AddComponentParameter(18, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnHomePageClick));
        builder.AddComponentParameter(19, "ButtonType", (MpkButtonType?)MpkButtonType.Additional);
        builder.AddComponentParameter(20, "Class", "ptg-go-back");
        builder.CloseComponent();
    }
}
