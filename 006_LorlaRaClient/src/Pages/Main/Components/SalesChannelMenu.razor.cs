/*
 * Builds a shop header menu: a row of inline link and action icons, plus an overflow button menu
 * for whatever does not fit. OnInitialized fills two lists, the shop's external links and the
 * action entries (cart, account or sign-in, four info modals, and shop change inside the MAUI
 * app). It then splits each list into a displayed count and a hidden count, limited by IconMax.
 * BuildRenderTree reads only those counts: the first entries of each list become icons, and the
 * remainder go into MpkButtonMenu. The split runs once per component instance, so parameter
 * changes after initialization do not redistribute the entries.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;

using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Pages.Users;
using LorlaRa.Client.Services;

using Radzen;
using Microsoft.JSInterop;
using System.Runtime.InteropServices.Marshalling;
using Microsoft.Maui.ApplicationModel;


namespace LorlaRa.Client.Pages.Main.Components
{
    /// <summary>
    /// Renders through a hand-written BuildRenderTree rather than markup, so the sequence numbers
    /// passed to the builder must stay constant per call site for Blazor's diffing.
    /// </summary>
    public class SalesChannelMenu : ComponentBase
    {

        #region INJECT

        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] protected SessionService SessionService { get; set; }

        #endregion

        #region PARAMETERS

        [Parameter] public BasePage BasePage { get; set; }
        [Parameter] public MpkShop Shop { get; set; }
        /// <summary>
        /// Upper bound on inline icons; links take the slots first and action entries get whatever
        /// slots remain.
        /// </summary>
        [Parameter] public int IconMax { get; set; }
        [Parameter] public bool DisplayAccount { get; set; }
        [Parameter] public bool DisplayShoppingCard { get; set; }

        [Parameter] public bool EnabledGoBack { get; set; }
        [Parameter] public EventCallback? OnGoBack { get; set; }

        [Parameter] public EventCallback OnModalCompanyData { get; set; }
        [Parameter] public EventCallback OnModalPrivacyPolicyClick { get; set; }
        [Parameter] public EventCallback OnModalTermsAndConditionsClick { get; set; }
        [Parameter] public EventCallback OnModalDeliveryAndPaymentClick { get; set; }

        #endregion

        #region INITIALIZATION

        private int IconDisplayed { get; set; }

        /// <summary>
        /// Counts into LinkElements: the first LinkElementDisplayed entries render inline, and the
        /// next LinkElementHidden entries go to the overflow menu.
        /// </summary>
        private int LinkElementDisplayed { get; set; }
        private int LinkElementHidden { get; set; }

        /// <summary>
        /// Same split for MoreElements; on mobile MoreElementsDisplayed is forced to zero, so every
        /// action lives in the menu.
        /// </summary>
        private int MoreElementsDisplayed { get; set; }
        private int MoreElementsHidden { get; set; }

        /// <summary>
        /// When this exceeds IconMax, not every entry fit inline, so BuildRenderTree adds the
        /// overflow menu.
        /// </summary>
        private int SumElements => LinkElementDisplayed + LinkElementHidden + MoreElementsDisplayed + MoreElementsHidden;

        protected override void OnInitialized()
        {
            // Each link key is stripped of its first four characters and the remainder is tried as
            // an icon name; keys shorter than four characters make Remove throw.
            foreach ((string Culture, Link Link) item in Link.GetShopLinks(Shop))
            {
                string itemStr = item.Culture.Remove(0, 4);

                // The parse ignores case, so the remainder only has to match an enum member's
                // spelling; unknown names fall back to the generic Language icon and keep their
                // raw text as the tooltip.
                if (Enum.TryParse(itemStr, true, out PtMaterialIcons icon))
                {
                    // Only the label is localized here; the icon parsed from the same text is
                    // kept.
                    if (itemStr.Equals("Www")) itemStr = BasePage.Lng.ComponentsApp.MenuSalesChannel.LinkWebsite;
                    LinkElements.Add((itemStr, item.Link.Url, icon));
                }
                else
                {
                    LinkElements.Add((itemStr, item.Link.Url, PtMaterialIcons.Language));
                }
            }
                     
            if (DisplayShoppingCard && SessionService.Order is not null)
            {
                // If Products is null, the lifted comparison yields false, so a null list takes
                // the branch with the notification badge.
                if (SessionService.Order.Products?.Count <= 0)
                {
                    MoreElements.Add((BasePage.Lng.ComponentsApp.MenuSalesChannel.TextCart, EventCallback.Factory.Create(this, () => BasePage.RedirectToBasket("SalesChannelMenu.OnInitialized_1")), PtMaterialIcons.ShoppingCart, null));
                }
                else
                {
                    // The CustomCss marker is matched literally in BuildRenderTree to draw the
                    // product-count badge instead of a plain icon.
                    MoreElements.Add((BasePage.Lng.ComponentsApp.MenuSalesChannel.TextCart, EventCallback.Factory.Create(this, () => BasePage.RedirectToBasket("SalesChannelMenu.OnInitialized_2")), PtMaterialIcons.ShoppingCart, "ptl-shopping-card-notify"));
                }
            }

            if (DisplayAccount && SessionService.User is not null)
            {
                // Guests get a sign-in redirect, while registered users open the account modal
                // through the main layout.
                if (SessionService.User.IsNotRegisteredUser)
                {
                    MoreElements.Add((BasePage.Lng.ComponentsApp.MenuSalesChannel.TextSignIn, EventCallback.Factory.Create(this, () => BasePage.RedirectToSignIn("SalesChannelMenu.OnInitialized_3")), PtMaterialIcons.Person, null));
                }
                else
                {
                    MoreElements.Add((BasePage.Lng.ComponentsApp.MenuSalesChannel.TextAccount, EventCallback.Factory.Create(this, () => SessionService.ReferenceMainLayout.OnModalUserManageShow(UserManageModal.ModalContent.Account)), PtMaterialIcons.Person, null));
                }
            }

            // These four entries are always added and simply forward the parent's callbacks, so an
            // unset callback yields a menu item that does nothing.
            MoreElements.Add((BasePage.Lng.ComponentsApp.MenuSalesChannel.TextCompanyData, OnModalCompanyData, PtMaterialIcons.ContactPage, null));
            MoreElements.Add((BasePage.Lng.ComponentsApp.MenuSalesChannel.TextTermsConditions, OnModalTermsAndConditionsClick, PtMaterialIcons.BookmarkAdd, null));
            MoreElements.Add((BasePage.Lng.ComponentsApp.MenuSalesChannel.TextPrivacyPolicy, OnModalPrivacyPolicyClick, PtMaterialIcons.HealthAndSafety, null));
            MoreElements.Add((BasePage.Lng.ComponentsApp.MenuSalesChannel.TextDeliveryAndPayment, OnModalDeliveryAndPaymentClick, PtMaterialIcons.LocalShipping, null));

            if (SessionService.IsMauiApp)
            {
                MoreElements.Add((BasePage.Lng.ComponentsApp.MenuSalesChannel.TextChangeShop, EventCallback.Factory.Create(this, async () =>
                {
                    try
                    {
                        // A failure while clearing the session is logged and rethrown, which skips
                        // the flag changes and the redirect below.
                        await SessionService.ClearSessionInfo(true);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        throw;
                    }

                    // The page is flagged as redirecting and uninitialized before navigating to
                    // shop selection.
                    BasePage.IsRedirecting = true;
                    BasePage.IsInitialized = false;
                    await BasePage.RedirectToMauiShopSelectPage("SalesChannelMenu.OnInitialized_4");
                }), PtMaterialIcons.ChangeCircle, null));
            }

            // Desktop split. IconDisplayed starts at zero and MoreElementsDisplayed is still zero
            // here, so IconDisplayed equals the link count actually shown.
            if (AppEnvironment.IsMobileDevice != true)
            {
                if (LinkElements.Count() > 0)
                {
                    if (IconMax > LinkElements.Count())
                    {
                        // The LinkElementHidden value computed next is always zero in this branch;
                        // when IconMax equals the link count, the else branch gives the same
                        // result.
                        LinkElementDisplayed = LinkElements.Count();
                        LinkElementHidden = LinkElements.Count() - LinkElementDisplayed;
                        IconDisplayed = LinkElementDisplayed + MoreElementsDisplayed;
                    }
                    else
                    {
                        LinkElementDisplayed = IconMax;
                        LinkElementHidden = LinkElements.Count() - LinkElementDisplayed;
                        IconDisplayed = LinkElementDisplayed + MoreElementsDisplayed;
                    }
                }

                // Example: IconMax 5, 2 links, 6 actions gives 2 links shown, 3 actions shown and
                // 3 hidden, and SumElements of 8 exceeds 5, so the menu appears. If links already
                // fill IconMax, every action is hidden.
                if (IconDisplayed < IconMax)
                {
                    MoreElementsDisplayed = IconMax - IconDisplayed;
                    IconDisplayed = LinkElementDisplayed + MoreElementsDisplayed;
                    MoreElementsHidden = MoreElements.Count - MoreElementsDisplayed;
                }
                else
                {
                    MoreElementsHidden = MoreElements.Count;
                }
            }

            // This block runs after the desktop one and overwrites its counts, which matters when
            // IsMobileDevice is not true but IsMobileMaui() is.
            if (AppEnvironment.IsMobileDevice == true || AppEnvironment.IsMobileMaui() == true)
            {
                try
                {
                    if (LinkElements.Count() > 0)
                    {
                        if (IconMax > LinkElements.Count())
                        {
                            LinkElementDisplayed = LinkElements.Count();
                            LinkElementHidden = LinkElements.Count() - LinkElementDisplayed;
                            IconDisplayed = LinkElementDisplayed;
                        }
                        else
                        {
                            LinkElementDisplayed = IconMax;
                            LinkElementHidden = LinkElements.Count() - LinkElementDisplayed;
                            IconDisplayed = LinkElementDisplayed;
                        }
                    }

                    // On mobile no action icon is inline, so the whole MoreElements list is
                    // assigned to the overflow menu.
                    MoreElementsDisplayed = 0;
                    MoreElementsHidden = MoreElements.Count - MoreElementsDisplayed;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    throw;
                }
            }

            base.OnInitialized();
        }

        /// <summary>
        /// Culture holds the display label, either the localized website text or the stripped key.
        /// </summary>
        private List<(string Culture, string Url, PtMaterialIcons Icon)> LinkElements { get; set; } = new List<(string Culture, string Url, PtMaterialIcons Icon)>();
        /// <summary>
        /// CustomCss is null for plain icons; the cart uses it to choose badge rendering.
        /// </summary>
        private List<(string Text, EventCallback Event, PtMaterialIcons Icon, string CustomCss)> MoreElements { get; set; } = new List<(string Text, EventCallback Event, PtMaterialIcons Icon, string CustomCss)>();

        /// <summary>
        /// Opens through the MAUI Launcher, and any failure is reported via SendLogError instead of
        /// being rethrown to the click handler.
        /// </summary>
        private async Task OpenUrlInNewTab(string url)
        {
            try
            {
                // UriBuilder supplies the http scheme when the stored link has none, so bare host
                // names still open.
                UriBuilder uri = new UriBuilder(url);
                await Launcher.OpenAsync(uri.Uri);
            }
            catch (Exception e)
            {
                await SessionService.SendLogError("Open social media exception", e, "OpenUrlInNewTab");
            }
        }

        #endregion

        #region RENDER

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The colour comes from the session's shop, not the Shop parameter; a null shop yields
            // an empty colour value.
            string iconStyle = "color: " + SessionService.Shop?.LinkIconColor + ";";

            TooltipOptions CreateTooltip(string text) => new TooltipOptions
            {
                Text = text,
                Position = TooltipPosition.Right,
                Duration = AppEnvironment.TooltipDefaultTime
            };

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row align-items-center justify-content-end ptl-menu-shop");

            // LinkElementDisplayed never exceeds the list size, so Take shows at most the links
            // that exist.
            if (IconDisplayed > 0)
            {
                foreach ((string Culture, string Url, PtMaterialIcons Icon) linkElement in LinkElements.Take(LinkElementDisplayed))
                {
                    builder.OpenComponent<PtIcon>(2);
                    builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, () => OpenUrlInNewTab(linkElement.Url)));
                    builder.AddComponentParameter(4, "Src", linkElement.Icon);
                    builder.AddComponentParameter(5, "Class", "ptl-icon");
                    builder.AddComponentParameter(6, "Style", iconStyle);
                    builder.AddComponentParameter(7, "Tooltip", CreateTooltip(linkElement.Culture));
                    builder.CloseComponent();
                }
            }

            // Action icons render only on desktop; on mobile MoreElementsDisplayed is zero, so
            // this whole block is skipped.
            if (MoreElementsDisplayed > 0)
            {
                // The separator depends on the total link count, not the displayed count.
                if (LinkElements.Count() > 0)
                {
                    builder.AddMarkupContent(8, "<span class=\"ptl-separator\"></span>");
                }

                if (!AppEnvironment.IsMobileMaui() && AppEnvironment.IsMobileDevice == false)
                {
                    foreach ((string Text, EventCallback Event, PtMaterialIcons Icon, string CustomCss) moreElement in MoreElements.Take(MoreElementsDisplayed))
                    {
                        // Entries without CustomCss render as plain clickable icons.
                        if (string.IsNullOrEmpty(moreElement.CustomCss))
                        {
                            builder.OpenComponent<PtIcon>(9);
                            builder.AddComponentParameter(10, "Src", moreElement.Icon);
                            builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, moreElement.Event));
                            builder.AddComponentParameter(12, "Class", "ptl-icon");
                            builder.AddComponentParameter(13, "Style", iconStyle);
                            builder.AddComponentParameter(14, "Tooltip", CreateTooltip(moreElement.Text));
                            builder.CloseComponent();
                        }
                        else if (moreElement.CustomCss == "ptl-shopping-card-notify")
                        {
                            // The cart with products is wrapped in a clickable div, so the badge
                            // and the icon share a single click target.
                            builder.OpenElement(15, "div");
                            builder.AddAttribute(16, "class", "ptl-shopping-card-notify");
                            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, moreElement.Event));

                            builder.OpenElement(18, "span");
                            builder.AddAttribute(19, "class", "ptl-shopping-card-notify-text");
                            // The badge reads the session order at render time, so the shown count
                            // follows re-renders even though the entry list was built once.
                            builder.AddContent(20, SessionService.Order?.ProductsCount);
                            builder.CloseElement();

                            builder.OpenComponent<PtIcon>(21);
                            builder.AddComponentParameter(22, "Src", moreElement.Icon);
                            builder.AddComponentParameter(23, "Class", "ptl-icon");
                            builder.AddComponentParameter(24, "Style", iconStyle);
                            builder.AddComponentParameter(25, "Tooltip", CreateTooltip(moreElement.Text));
                            builder.CloseComponent();

                            builder.CloseElement();
                        }
                    }
                }
            }

            // The menu button is always present on mobile, because all actions are hidden there.
            if (SumElements > IconMax || AppEnvironment.IsMobileMaui() || AppEnvironment.IsMobileDevice == true)
            {
                builder.OpenComponent<MpkButtonMenu>(26);
                builder.AddComponentParameter(27, "IconPt", (PtMaterialIcons?)PtMaterialIcons.Menu);
                builder.AddComponentParameter(28, "StyleIcon", iconStyle);
                builder.AddComponentParameter(29, "ChildContent", (RenderFragment)(menuBuilder =>
                {
                    // Hidden links continue in the same order, right after the ones drawn inline.
                    foreach ((string Culture, string Url, PtMaterialIcons Icon) linkElement in LinkElements.Skip(LinkElementDisplayed).Take(LinkElementHidden))
                    {
                        menuBuilder.OpenComponent<MpkButtonMenuItem>(30);
                        menuBuilder.AddComponentParameter(31, "Text", linkElement.Culture);
                        menuBuilder.AddComponentParameter(32, "IconPt", (PtMaterialIcons?)linkElement.Icon);
                        menuBuilder.AddComponentParameter(33, "StyleIcon", iconStyle);
                        menuBuilder.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create(this, () => OpenUrlInNewTab(linkElement.Url)));
                        menuBuilder.CloseComponent();
                    }

                    // Hidden actions follow the hidden links; Take with a zero or negative count
                    // yields nothing.
                    foreach ((string Text, EventCallback Event, PtMaterialIcons Icon, string CustomCss) moreElement in MoreElements.Skip(MoreElementsDisplayed).Take(MoreElementsHidden))
                    {
                        menuBuilder.OpenComponent<MpkButtonMenuItem>(35);
                        menuBuilder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, moreElement.Event));
                        menuBuilder.AddComponentParameter(37, "Text", moreElement.Text);
                        menuBuilder.AddComponentParameter(38, "StyleIcon", iconStyle);
                        menuBuilder.AddComponentParameter(39, "IconPt", (PtMaterialIcons?)moreElement.Icon);
                        menuBuilder.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        #endregion
    }
}
