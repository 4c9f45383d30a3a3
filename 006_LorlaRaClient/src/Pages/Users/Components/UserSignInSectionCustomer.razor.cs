/*
 * Renders the new-customer sign-in panel by hand-building its render tree: a section heading, an
 * intro line, three icon-prefixed info lines and a register button. All visible text comes from
 * the session's language service, read again on every render. The Size parameter is passed
 * straight to the heading section. Clicking the button hands navigation to the page reference held
 * by the session.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Texts;

namespace LorlaRa.Client.Pages.Users.Components;

public class UserSignInSectionCustomer : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to each plain element so scoped styles keyed on it match; the
    /// child components PtSection, PtIcon and MpkButton are not given it.
    /// </summary>
    private const string CssScope = "b-jwubbe41qr";
    /// <summary>
    /// Shared by the intro row and each info line so all rows lay out alike.
    /// </summary>
    private const string InfoRowClass = "d-flex flex-row align-items-center justify-content-start";
    private static readonly PtMaterialIcons InfoLineIcon = (PtMaterialIcons)51;

    [Inject]
    public  SessionService      SessionService  { get; set; }

    /// <summary>
    /// Resolved through SessionService on each access rather than cached, so a render always uses
    /// the session's current language.
    /// </summary>
    private LngService          Lng             => SessionService.Lng;
    private LngCommonService    LngCommon       => SessionService.LngCommon;

    [Parameter]
    public  PtSection.Sizes Size { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Read once per render; every label below comes from this one text group.
        var texts = Lng.UserApp.UserSignInCustomerSection;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column ptl-user-component-signin-new-customer");
        builder.AddAttribute(2, CssScope);

        builder.OpenComponent<PtSection>(3);
        builder.AddComponentParameter(4, "Title", texts.SectionNewCustomer);
        builder.AddComponentParameter(5, "Start", PtSection.LineStart.Left);
        builder.AddComponentParameter(6, "Size", Size);
        builder.CloseComponent();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex flex-column ptl-content-new-customer-info");
        builder.AddAttribute(9, CssScope);

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", InfoRowClass);
        builder.AddAttribute(12, CssScope);
        builder.OpenElement(13, "span");
        builder.AddAttribute(14, "class", "ptl-text-info-1");
        builder.AddAttribute(15, CssScope);
        builder.AddContent(16, texts.NewCustomerInfo);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "d-flex flex-column ps-3");
        builder.AddAttribute(19, CssScope);
        // Each call gets its own outer sequence number (20, 21, 22), so the three lines stay
        // distinct when the tree is diffed.
        AddInfoLine(builder, 20, texts.NewCustomerLine1);
        AddInfoLine(builder, 21, texts.NewCustomerLine2);
        AddInfoLine(builder, 22, texts.NewCustomerLine3);
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenComponent<MpkButton>(23);
        builder.AddComponentParameter(24, "Text", texts.Button_Register);
        builder.AddComponentParameter(25, "Class", "ptl-button-register");
        builder.AddComponentParameter(26, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
        builder.AddComponentParameter(27, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Button);
        // Creating the callback with this as receiver lets the component re-render after the
        // handler finishes.
        builder.AddComponentParameter(28, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnRegisterClickAsync));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private static void AddInfoLine(RenderTreeBuilder builder, int sequence, string text)
    {
        // The region gives the helper its own sequence space, so its inner numbers 0–9 do not
        // clash with the caller's numbers.
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", InfoRowClass);
        builder.AddAttribute(2, CssScope);

        builder.OpenComponent<PtIcon>(3);
        builder.AddComponentParameter(4, "Src", InfoLineIcon);
        builder.AddComponentParameter(5, "Class", "ptl-icon-info-2");
        builder.CloseComponent();

        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", "ptl-text-info-2");
        builder.AddAttribute(8, CssScope);
        builder.AddContent(9, text);
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseRegion();
    }

    private async Task OnRegisterClickAsync()
    {
        // Only forwards to the session's page reference; any error from the redirect propagates to
        // the click handler.
        await SessionService.ReferenceBasePage.RedirectToRegister("UserSignInSectionCustomer.razor_1", false);
    }
}
