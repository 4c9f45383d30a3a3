/*
 * MainLayout is the shell component that wraps every page and owns the app-wide modals and header
 * actions. In OnInitialized it passes itself to SessionService.ReferenceSetLayout, and much of its
 * data comes from SessionService: shop, order, user, sales channel and texts. Each modal is a flag
 * that a show or close method sets and then re-renders through RefreshAsync, which runs
 * StateHasChanged on the component's dispatcher. Sharing an order and re-accepting consents both
 * save through SessionService and undo their local changes when saving fails. A failed consent
 * save leads into the unexpected-error modal, and closing that modal clears the user and order and
 * returns to the home page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Shared.Communication;
using Microsoft.JSInterop;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Users;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using Newtonsoft.Json;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;
using Radzen;
using Radzen.Blazor;
using System.Runtime.CompilerServices;

namespace LorlaRa.Client.Shared;

public partial class MainLayout : LayoutComponentBase
{
    /// <summary>
    /// The framework fills injected properties before OnInitialized runs, so the Lng and LngCommon
    /// helpers below work only after that point.
    /// </summary>
    [Inject]
    protected MpkClient MpkClient { get; set; }
    [Inject]
    protected IJSRuntime JsRuntime { get; set; }
    [Inject]
    protected NavigationService NavigationService { get; set; }
    [Inject]
    protected NotificationService NotificationService { get; set; }
    [Inject]
    public SessionService SessionService { get; set; }
    /// <summary>
    /// These are read through SessionService on every access rather than cached, so a language
    /// change made there shows up at the next render.
    /// </summary>
    private LngService Lng => SessionService.Lng;
    private LngCommonService LngCommon => SessionService.LngCommon;
    [Inject]
    protected DialogService DialogService { get; set; }
    [Inject]
    private UserApiService UserApiService { get; set; }
    [Inject]
    protected SystemApiService SystemApiService { get; set; }
    /// <summary>
    /// The router cascades this value, and OnBasketClick compares its PageType with the home page
    /// type, so it must be present before the basket button can be used.
    /// </summary>
    [CascadingParameter(Name = "RouteData")]
    public Microsoft.AspNetCore.Components.RouteData RouteData { get; set; }
    public bool DisableAccountIcon { get; set; }
    public bool DisableBasketButton { get; set; }
    public bool DisplayTop { get; set; } = true;
    public bool EnabledGoBack { get; set; }
    public EventCallback? OnGoBack { get; set; }
    /// <summary>
    /// This flag is set to true during the share, unshare and consent-error sequences and reset to
    /// false at their end, with a re-render on each side.
    /// </summary>
    private bool IsLocalRefresh { get; set; }
    private bool DisplayPromoHeader
    {
        get
        {
            // All five conditions must hold, and && stops at the first false one, so each null
            // test protects the member reads that follow it.
            return
                SessionService.ReferenceBasePage != null &&
                SessionService.ReferenceBasePage.IsBaseInitialized &&
                SessionService.Shop != null &&
                SessionService.Shop.PromoHeaderExist &&
                SessionService.BindableShopPromoTextVisible;
        }
    }
    /// <summary>
    /// The markup fills this reference, which can still be null before the first render; that is
    /// why OnParametersSet uses ?. on it.
    /// </summary>
    private ErrorBoundary errorBoundary;
    private string browserUserAgent;
    private string ServerServicePublishToken { get; set; }
    public bool shouldRender = true;
    public MainLayout()
    { }
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }
    protected override void OnInitialized()
    {
        // The call is made in the synchronous OnInitialized, so SessionService gets the layout
        // before OnInitializedAsync runs and before the first render.
        SessionService.ReferenceSetLayout(this);
        base.OnInitialized();
    }
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }
    protected override void OnParametersSet()
    {
        // Every parameter change, such as moving to another page inside this layout, resets the
        // error boundary, so an error caught for earlier content does not stay on screen.
        errorBoundary?.Recover();
        base.OnParametersSet();
    }

    public void Refresh()
    {
        // The call is not awaited. InvokeAsync moves StateHasChanged onto the renderer's
        // dispatcher, so callers on other threads or in event handlers can use it; RefreshAsync is
        // the awaitable form.
        this.InvokeAsync(StateHasChanged);
    }
    public async Task RefreshAsync()
    {
        await this.InvokeAsync(StateHasChanged);
    }

    public async Task OnBasketClick()
    {
        // A sales-channel switch happens only on the home page with an order that has at least one
        // product. For example, if the current channel Uid is A and the order's SalesChannelId is
        // B, SetSalesChannel(B) runs first. On any other page, or with an empty order, the code
        // goes straight to the basket.
        if ((RouteData.PageType == typeof(Pages.Main.HomePage)) && (SessionService.Order != null) && (SessionService.Order.Products.Count > 0))
        {
            if (SessionService.SalesChannel?.Uid != SessionService.Order.SalesChannel.SalesChannelId)
            {
                await SessionService.SetSalesChannel(SessionService.Order.SalesChannel.SalesChannelId);
                SessionService.ReferenceMainLayout?.RefreshAsync();
            }
        }
        // The redirect always happens, whether or not the channel was switched.
        await SessionService.ReferenceBasePage.RedirectToBasket("MainLayout.razor_2");
    }
    /// <summary>
    /// A click on the header's logo and shop name opens the shop's home page; on the home page
    /// itself it does nothing (RedirectToHomePage skips it there).
    /// </summary>
    private async Task OnHeaderLogoClick()
    {
        // Without a shop or a base page to redirect through, the click does nothing.
        if (SessionService.Shop == null || SessionService.ReferenceBasePage == null)
            return;

        await SessionService.ReferenceBasePage.RedirectToHomePage("MainLayout.OnHeaderLogoClick", replaceInHistory: false);
    }
    public PtMaterialIcons GetBasketIcon()
    {
        // Shared order mode shows the outlined cart icon, and every other mode shows the filled
        // one.
        if (SessionService.OrderMode == OrderMode.Shared)
            return PtMaterialIcons.shopping_cart_outlined;
        else
            return PtMaterialIcons.ShoppingCart;
    }
    #region Modal --------------------------------------------------------------------------------------------------------------------------------------
    #region --> UserManageModal --> ModalContent
    public async Task OnModalUserManageShow(UserManageModal.ModalContent modalContent)
    {
        // The user-management modal is opened by navigating to the account URL that the base page
        // builds for the requested content, not by setting a flag.
        NavigationService.NavigateTo(SessionService.ReferenceBasePage.GetUrlRedirectToAccountPage(modalContent), "MainLayout.OnModalUserManageShow_1");
        await RefreshAsync();
    }
    public async Task OnModalUserManageClose()
    {
        // This navigates back to the URL that NavigationService gives as the one before "/user",
        // then re-renders.
        await NavigationService.BackNavigateTo(NavigationService.GetUrlBefore("/user"), "MainLayout.OnModalUserManageClose_1");
        await RefreshAsync();
    }
    #endregion
    #region --> UserAddressError --> ModalUserAddressError
    private bool IsModalUserAddressErrorActive { get; set; }
    private string ModalUserAddressErrorMessage { get; set; }
    private string ModalUserAddressErrorTitle { get; set; }
    public EventCallback OnModalUserAddressErrorClose { get;set;}
    public async Task ModalUserAddressErrorClose()
    {
        IsModalUserAddressErrorActive = false;
        // Title and message are cleared before the re-render, so old text cannot show when the
        // modal opens again. The optional callback runs only after the modal is hidden.
        ModalUserAddressErrorMessage = "";
        ModalUserAddressErrorTitle = "";
        this.StateHasChanged();
        if (OnModalUserAddressErrorClose.HasDelegate) await OnModalUserAddressErrorClose.InvokeAsync();
    }
    public async Task ModalUserAddressErrorShow(string title, string message)
    {
        IsModalUserAddressErrorActive = true;
        ModalUserAddressErrorMessage = message;
        ModalUserAddressErrorTitle = title;
        // StateHasChanged is called directly here, not through InvokeAsync, so callers must
        // already be on the renderer's dispatcher.
        this.StateHasChanged();
    }
    #endregion
    #region --> BetaLog --> ModalBetaLog
    public bool IsModalBetaLogActive { get; set; }
    private async Task OnModalBetaLogShow()
    {
        IsModalBetaLogActive = true;
        await RefreshAsync();
    }
    private async Task OnModalBetaLogClose()
    {
        IsModalBetaLogActive = false;
        await RefreshAsync();
    }
    #endregion
    #region --> NavigationLog --> ModalNavigationLog
    public bool IsModalNavigationLogActive { get; set; }
    private async Task OnModalNavigationLogShow()
    {
        IsModalNavigationLogActive = true;
        // The handler is added only while the log modal is open, so each NavigationService refresh
        // event re-renders the list. OnModalNavigationLogClose removes it again.
        NavigationService.OnRefreshEvent += OnRefreshNavigationHistoryList;
        await RefreshAsync();
    }
    /// <summary>
    /// The event-handler signature forces a void return, so the re-render is awaited inside the
    /// handler.
    /// </summary>
    private async void OnRefreshNavigationHistoryList(object sender, EventArgs args)
    {
        await RefreshAsync();
    }
    private async Task OnModalNavigationLogClose()
    {
        IsModalNavigationLogActive = false;
        NavigationService.OnRefreshEvent -= OnRefreshNavigationHistoryList;
        await RefreshAsync();
    }
    #endregion
    #region --> DevInfo --> ModalDevInfo
    public bool IsModalDevInfoActive { get; set; }
    private async Task OnModalDevInfoShow()
    {
        IsModalDevInfoActive = true;
        await RefreshAsync();
    }
    private async Task OnModalDevInfoClose()
    {
        IsModalDevInfoActive = false;
        await RefreshAsync();
    }
    #endregion
    #region --> ShareOrder --> ModalShareOrder
    public bool IsModalShareOrderActive { get; set; }

    private async Task OnModalShareOrderShow()
    {
        IsModalShareOrderActive = true;
        await RefreshAsync();
    }
    private async Task OnModalShareOrderHide()
    {
        IsModalShareOrderActive = false;
        await RefreshAsync();
    }
    private async Task OnShareOrderClick()
    {
        // IsLocalRefresh is raised and the component rendered before the save starts, so the
        // pending state is on screen while OrderUpdate runs.
        IsLocalRefresh = true;
        await RefreshAsync();
        // A new share id is set locally first and then saved. On failure the id goes back to null,
        // the modal closes and an error notification appears, so the local order is not left
        // marked as shared. On success the modal stays open with the new id.
        SessionService.Order.SharedUId = Guid.NewGuid();
        if (!await SessionService.OrderUpdate(false, "OnShareOrderClick"))
        {
            SessionService.Order.SharedUId = null;
            IsModalShareOrderActive = false;
            NotificationService.Notify(new NotificationMessage
            {
                Duration = AppEnvironment.NotificationDefaultTime,
                Summary = Lng.App.MainLayoutPage.Notification_ShareOrderErrorTitle,
                Detail = Lng.App.MainLayoutPage.Notification_ShareOrderErrorDesc,
                Severity = NotificationSeverity.Error
            });
        }
        IsLocalRefresh = false;
        await RefreshAsync();
    }
    private string GetSharedOrderLink()
    {
        // The order must already have a SharedUId, because .Value on an empty Guid? throws
        // InvalidOperationException. For example, a base URI B and a route "shop/12/main/" give B
        // + "shop/12/main" + "?shared=" + the id, since TrimEnd removes the route's trailing
        // slash.
        var sharedUrl = SessionService.ReferenceBasePage.GetCategoryRoute(shopNumber: SessionService.Shop.ShopNumber, salesChannelFriendlyId: SessionService.SalesChannel.FriendlyId, catFriendlyId: null);
        var sharedQueryString = $"?shared={SessionService.Order.SharedUId.Value}";
        var result = $"{NavigationService.BaseUri}{sharedUrl.TrimEnd('/')}{sharedQueryString}";

        return result;
    }
    private async Task OnSharedOrderLinkClipboard()
    {
        // The copy goes through the browser's navigator.clipboard.writeText over JS interop. If
        // that call throws, the exception propagates and no notification is shown.
        await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", GetSharedOrderLink());

        NotificationService.Notify(new NotificationMessage
        {
            Duration = AppEnvironment.NotificationDefaultTime,
            Summary = Lng.App.MainLayoutPage.Notification_SharedOrderClipboardTitle,
            Detail = Lng.App.MainLayoutPage.Notification_SharedOrderClipboardDesc,
            Severity = NotificationSeverity.Info
        });
    }
    private async Task OnDisableSharedOrderMode()
    {
        IsLocalRefresh = true;
        await RefreshAsync();

        // The old id is kept so it can be put back if the save fails. The modal closes only when
        // the save succeeds.
        var tempSharedUIdValue = SessionService.Order.SharedUId;
        SessionService.Order.SharedUId = null;
        if (!await SessionService.OrderUpdate(false, "OnDisableSharedOrderMode"))
        {
            SessionService.Order.SharedUId = tempSharedUIdValue;
            NotificationService.Notify(new NotificationMessage
            {
                Duration = AppEnvironment.NotificationDefaultTime,
                Summary = Lng.App.MainLayoutPage.Notification_DisableShareOrderErrorTitle,
                Detail = Lng.App.MainLayoutPage.Notification_DisableShareOrderErrorDesc,
                Severity = NotificationSeverity.Error
            });
        }
        else
        {
            IsModalShareOrderActive = false;
        }

        IsLocalRefresh = false;
        await RefreshAsync();
    }
    #endregion
    #region --> MpkConsents --> ModalMpkConsentReAccepting
    /// <summary>
    /// This flag is set when saving consents fails, and OnModalUnexpectedErrorClose reads it to
    /// decide whether to clear the session and go home.
    /// </summary>
    private bool ModalMpkConsentsErrorUpdate { get; set; }
    public bool IsModalMpkConsentReAcceptingActive { get; set; }
    private FormMpkConsentModel ModalMpkConsentFormModel { get; set; }
    private string ModalMpkConsentTitle { get; set; }
    private string ModalMpkConsentMessage { get; set; }
    /// <summary>
    /// These two flags choose the modal's title and message, and they limit which consents
    /// ModalMpkConsentOnSelectAll ticks.
    /// </summary>
    private bool ModalMpkConsentNeedAcceptingTermsAndConditions { get; set; }
    private bool ModalMpkConsentNeedAcceptingPrivacyPolicy { get; set; }

    public void ModalMpkConsentOnSelectAll()
    {
        // Only consents that need acceptance are set to true. Nothing is ever unticked.
        if (ModalMpkConsentNeedAcceptingPrivacyPolicy)
            ModalMpkConsentFormModel.ConsentSystemPrivacyPolicy = true;
        if (ModalMpkConsentNeedAcceptingTermsAndConditions)
            ModalMpkConsentFormModel.ConsentSystemTermsAndConditions = true;
    }
    public async Task OnModalMpkConsentReAcceptingShow()
    {
        if (IsModalMpkConsentReAcceptingActive)  // Se a modal já estive ativa significa que já passou pelo process de verificar datas dos documentos na API.
            return;

        var brand = SessionService.Shop.Brand;
        // Document dates are fetched again each time the check runs, and a null response means the
        // modal is not shown.
        var getDocumentsLastDateResponse = await SystemApiService.GetDocumentLastDate(brand, Lng.SelectedLng);
        if (getDocumentsLastDateResponse != null)
        {
            // A consent needs acceptance when it has no date, when its date is
            // DateTimeOffset.MinValue, when the document has no last date, or when it was accepted
            // before the document's last date, compared in UTC. For example, acceptance on day 10
            // against a document updated on day 12 gives 10 < 12, so it is needed; acceptance on
            // day 12 against the same document is not earlier, so it is not needed.
            ModalMpkConsentNeedAcceptingTermsAndConditions = !SessionService.User.ConsentSystem.TermsAndConditionsAcceptationDate.HasValue ||
                                                             SessionService.User.ConsentSystem.TermsAndConditionsAcceptationDate == DateTimeOffset.MinValue ||
                                                             (getDocumentsLastDateResponse?.TermsAndConditionsDate != null ? SessionService.User.ConsentSystem.TermsAndConditionsAcceptationDate.Value.UtcDateTime < getDocumentsLastDateResponse.TermsAndConditionsDate.Value.UtcDateTime : true);
            ModalMpkConsentNeedAcceptingPrivacyPolicy = !SessionService.User.ConsentSystem.PrivacyPolicyAcceptationDate.HasValue ||
                                                             SessionService.User.ConsentSystem.PrivacyPolicyAcceptationDate == DateTimeOffset.MinValue ||
                                                             (getDocumentsLastDateResponse?.PrivacyPolicyDate != null ? SessionService.User.ConsentSystem.PrivacyPolicyAcceptationDate.Value.UtcDateTime < getDocumentsLastDateResponse.PrivacyPolicyDate.Value.UtcDateTime : true);

            if (ModalMpkConsentNeedAcceptingPrivacyPolicy || ModalMpkConsentNeedAcceptingTermsAndConditions)
            {
                // Each combination gets its own texts: both documents, privacy policy only, or
                // terms and conditions only.
                if (ModalMpkConsentNeedAcceptingPrivacyPolicy && ModalMpkConsentNeedAcceptingTermsAndConditions)
                {
                    ModalMpkConsentTitle = Lng.App.MainLayoutPage.Modal_MpkConsentReAccept_Both_Title;
                    ModalMpkConsentMessage = Lng.App.MainLayoutPage.Modal_MpkConsentReAccept_Both_Message;
                }
                else if (ModalMpkConsentNeedAcceptingPrivacyPolicy)
                {
                    ModalMpkConsentTitle = Lng.App.MainLayoutPage.Modal_MpkConsentReAccept_PrivacyPolicy_Title;
                    ModalMpkConsentMessage = Lng.App.MainLayoutPage.Modal_MpkConsentReAccept_PrivacyPolicy_Message;
                }
                else if (ModalMpkConsentNeedAcceptingTermsAndConditions)
                {
                    ModalMpkConsentTitle = Lng.App.MainLayoutPage.Modal_MpkConsentReAccept_TermsAndCoditions_Title;
                    ModalMpkConsentMessage = Lng.App.MainLayoutPage.Modal_MpkConsentReAccept_TermsAndCoditions_Message;
                }

                // Serializing and deserializing the user with JSON produces a separate copy, so
                // ticking boxes in the form does not change SessionService.User until the save
                // succeeds.
                var copyUser = JsonConvert.DeserializeObject<MpkAppUser>(JsonConvert.SerializeObject(SessionService.User));
                ModalMpkConsentFormModel = new FormMpkConsentModel(copyUser);
                IsModalMpkConsentReAcceptingActive = true;
                // The "/accept" history entry is pushed here so that the NativeBack call in
                // OnModalMpkConsentReAcceptingClose has an entry to remove.
                await NavigationService.PushState("MainLayout.OnModalMpkConsentReAcceptingShow", "/accept");
                await RefreshAsync();
            }
        }
    }
    public async Task OnModalMpkConsentReAcceptingClose()
    {
        IsModalMpkConsentReAcceptingActive = false;
        // NativeBack removes the "/accept" entry pushed by the show method. The cached texts are
        // emptied so that GetTexts fetches them again next time.
        await NavigationService.NativeBack("MainLayout.OnModalMpkConsentReAcceptingClose");
        ModalMpkPrivacyPolicyText = string.Empty;
        ModalMpkTermsAndConditionsText = string.Empty;
        await RefreshAsync();
    }
    private async Task OnModalMpkConsentReAcceptingValid(FormMpkConsentModel args)
    {
        try
        {
            try
            {
                var brand = SessionService.Shop.Brand;
                // Fresh document dates are passed to SetConsentsToModel before the consent system
                // is sent to UserApiService.
                var getDocumentsLastDateResponse = await SystemApiService.GetDocumentLastDate(brand, Lng.SelectedLng);  // Buscar datas dos documentos na API.

                ModalMpkConsentFormModel.SetConsentsToModel(SessionService, getDocumentsLastDateResponse);
                var user = await UserApiService.UpdateUserConsentSystem(SessionService.User.DocumentLink, ModalMpkConsentFormModel.User.ConsentSystem, SessionService.User.Uid, SessionService.User.Brand);
                if (!await SessionService.UserChange(user))
                {
                    // Erro no EditUser. --------------------
                    ModalMpkConsentsErrorUpdate = true;
                    // The consent modal is hidden and rendered first, and the error modal is shown
                    // only in a second render after a 20 ms pause, so the two modals do not change
                    // in the same render.
                    IsModalMpkConsentReAcceptingActive = false;
                    ModalUnexpectedErrorMessage = Lng.App.MainLayoutPage.Modall_UnexpectedError_UserConsentsUpdate;
                    IsLocalRefresh = true;
                    await RefreshAsync();
                    await Task.Delay(20);
                    IsModalUnexpectedErrorActive = true;
                    await RefreshAsync();
                }
                else
                {
                    // On success the normal close path runs, which also removes the "/accept"
                    // history entry.
                    await OnModalMpkConsentReAcceptingClose();
                }
            }
            catch (Exception ex)
            {
                // Erro no EditUser. --------------------
                ModalMpkConsentsErrorUpdate = true;
                IsModalMpkConsentReAcceptingActive = false;
                ModalUnexpectedErrorMessage = Lng.App.MainLayoutPage.Modall_UnexpectedError_Message;
                IsLocalRefresh = true;
                await RefreshAsync();
                await Task.Delay(20);
                IsModalUnexpectedErrorActive = true;
                await RefreshAsync();
            }
        }
        finally
        {
            // The finally block puts IsLocalRefresh back to false on every path, including
            // success, where it was never set.
            IsLocalRefresh = false;
        }
    }
    private async Task OnModalMpkConsentReAcceptingInvalid(FormInvalidSubmitEventArgs args)
    {
    }
    private async Task OnModalMpkConsentReAcceptingAccountClick()
    {
        // The consent modal is closed first, which removes "/accept", and only then does the app
        // navigate to the account page.
        await OnModalMpkConsentReAcceptingClose();
        await OnModalUserManageShow(UserManageModal.ModalContent.Account);
    }
    #endregion
    #region --> Texts --> ModalTexts
    private string ModalMpkPrivacyPolicyText { get; set; }
    private string ModalMpkTermsAndConditionsText { get; set; }

    private async Task GetTexts(DocumentTypes documentTypes)
    {
        // Each document's text is fetched only while its cached value is empty. A null response
        // leaves it null, so the next call tries again, and other document types are ignored.
        if ((documentTypes == DocumentTypes.MpkAppPrivacyPolicy) && string.IsNullOrEmpty(ModalMpkPrivacyPolicyText))
        {
            var response = await SystemApiService.GetDocument(SessionService.Shop.Brand, SessionService.Lng.SelectedLng, documentTypes);
            ModalMpkPrivacyPolicyText = response?.HtmlContent;
        }
        if ((documentTypes == DocumentTypes.MpkAppTermsAndCondition) && string.IsNullOrEmpty(ModalMpkTermsAndConditionsText))
        {
            var response = await SystemApiService.GetDocument(SessionService.Shop.Brand, SessionService.Lng.SelectedLng, documentTypes);
            ModalMpkTermsAndConditionsText = response?.HtmlContent;
        }
    }
    #endregion
    #region --> UnexpectedError --> ModalUnexpectedError
    private bool IsModalUnexpectedErrorActive { get; set; }
    private string ModalUnexpectedErrorMessage { get; set; }
    public async Task OnModalUnexpectedErrorShow()
    {
        IsModalUnexpectedErrorActive = true;
        await RefreshAsync();
    }
    public async Task OnModalUnexpectedErrorClose()
    {
        // After a failed consent save, the flag is cleared first, then the user and order are
        // cleared and the app returns home. If any of that throws, the same redirect is still
        // tried.
        if (ModalMpkConsentsErrorUpdate)
        {
            try
            {
                ModalMpkConsentsErrorUpdate = false;
                await SessionService.UserClear();
                await SessionService.OrderClear();
                if (SessionService.ReferenceBasePage != null)
                    await SessionService.ReferenceBasePage.RedirectToHomePage("MainLayout.OnModalUnexpectedErrorClose_1");
                else
                    NavigationService.NavigateTo(NavigationService.BaseUri.ToString(), "MainLayout.OnModalUnexpectedErrorClose_2");
            }
            catch (Exception ex)
            {
                if (SessionService.ReferenceBasePage != null)
                    await SessionService.ReferenceBasePage.RedirectToHomePage("MainLayout.OnModalUnexpectedErrorClose_3");
                else
                    NavigationService.NavigateTo(NavigationService.BaseUri.ToString(), "MainLayout.OnModalUnexpectedErrorClose_4");
            }
        }

        // The modal is hidden in every case, whether or not the session was reset.
        IsModalUnexpectedErrorActive = false;
        await RefreshAsync();
    }
    #endregion
    #region --> UserDeletedOrNotFound --> ModalUserDeletedOrNotFound
    public bool ModalUserDeletedOrNotFoundIsActive { get; set; }
    public async Task ModalUserDeletedOrNotFoundShow()
    {
        // The guard makes repeated show calls harmless. The close method acts only when the modal
        // is open and then clears the user and order before redirecting home.
        if (!ModalUserDeletedOrNotFoundIsActive)
        {
            ModalUserDeletedOrNotFoundIsActive = true;
            await InvokeAsync(StateHasChanged);
        }
    }
    public async Task ModalUserDeletedOrNotFoundClose()
    {
        if (ModalUserDeletedOrNotFoundIsActive)
        {
            ModalUserDeletedOrNotFoundIsActive = false;
            await SessionService.UserClear();
            await SessionService.OrderClear();
            await SessionService.ReferenceBasePage.RedirectToHomePage("User eTag not found");
            await InvokeAsync(StateHasChanged);
        }
    }
    #endregion
    #region --> TemporaryOrderProduct --> ModalTemporaryOrderProduct
    private bool MoreIconVisible()
    {
        // Verificar se o utilizador for "não-registado" não mostrar o menu.
        if (SessionService.User != null && !SessionService.User.IsNotRegisteredUser)
            return true;
        return false;
    }
    private bool ButtonShareOrderVisible()
    {
        return false;
    }
    #endregion
    #region --> TemporaryOrderProduct --> ModalTemporaryOrderProduct
    private bool IsTemporaryOrderProductModalActive { get; set; }
    private EditorStandard EditorData { get; set; }
    private MpkProduct EditorMpkProduct { get; set; }

    public async Task TemporaryOrderProductCheck()
    {
        var editorData = await SessionService.GetEditorStandardData();
        if (editorData != null)
        {
            // Procurar por items que tem fotos tiradas.
            var showModal = editorData.Items?.Count(x =>
                x.Photo != null &&
                x.Photo.State == OrderResourcePhotoStates.Temporary) > 0;
            if (showModal)
            {
                // The modal opens only when the stored data has a temporary photo and matches both
                // the current shop and the current order. If the shop matches but the order does
                // not, the stored data is cleared; if the shop differs, the data is left as it is.
                if (editorData.ShopNumber == SessionService.Shop?.ShopNumber)
                {
                    if (editorData.OrderUid == SessionService.Order?.Uid)
                    {
                        EditorMpkProduct = await SessionService.GetMpkProduct(editorData.ProductId, editorData.ProductVersion);
                        EditorData = editorData;
                        IsTemporaryOrderProductModalActive = true;
                        await InvokeAsync(StateHasChanged);
                    }
                    else
                        SessionService.ClearEditorData();
                }
            }
        }
    }
    public async Task TemporaryOrderProductFinalize()
    {
        // The modal is hidden before the product is loaded again. The editor then opens with that
        // product's FriendlyId and its template's EditorType, and EditorData is kept.
        IsTemporaryOrderProductModalActive = false;
        await InvokeAsync(StateHasChanged);

        var mpkProduct = await SessionService.GetMpkProduct(EditorData.ProductId, EditorData.ProductVersion);
        await SessionService.ReferenceBasePage.RedirectToProductEditor(
                pfid: mpkProduct.FriendlyId,
                debugInfo: "MainLayout.RedirectToProductEditor_1",
                editorType: mpkProduct.ProductTemplate.EditorType);
    }
    public async Task TemporaryOrderProductDiscard()
    {
        IsTemporaryOrderProductModalActive = false;
        EditorData = null;
        // Discarding clears the stored editor data. The debug skip below only hides the modal and
        // drops the local reference, so stored data stays and the next check can show the modal
        // again.
        await SessionService.ClearEditorData();
        await InvokeAsync(StateHasChanged);
    }
    public async Task TemporaryOrderProductDebugSkip()
    {
        IsTemporaryOrderProductModalActive = false;
        EditorData = null;
        await InvokeAsync(StateHasChanged);
    }

    #endregion
    #endregion
    private string GetCommentVersion()
    {
        // This builds an HTML comment holding "v" followed by the assembly version of the MauiApp
        // type's assembly.
        var version = $"<!--  v{typeof(Microsoft.Maui.Hosting.MauiApp).Assembly.GetName().Version}  !-->";

        return version;
    }
    public void Dispose()
    { }
}
