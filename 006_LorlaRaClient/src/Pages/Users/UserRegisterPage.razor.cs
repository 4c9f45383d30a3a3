/*
 * Drives the user registration page, reachable under several routes with or without a config
 * segment. Each time parameters are set, the URL suffix decides whether the consent modal is reset
 * or opened on the terms ("tc") or privacy ("pp") view, and the layout's top area is hidden. A
 * valid form submit creates the account through UserApiService, stores the returned user and token
 * in the session, and navigates back. Failures open an error modal, which pushes an "/error"
 * history entry that hiding the modal pops again. Consent document texts are fetched on demand and
 * cached in properties.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MelnoLia.BlazorComponents.Components;
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using Radzen;
using Radzen.Blazor;
using DorroLor.Communication;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Users.Components;
using LorlaRa.Client.Services;
using MelnoLia.Extensions;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.CosmosDb.Model.MelnoLia;
using LorlaRa.Shared.Communication;


namespace LorlaRa.Client.Pages.Users;

[Route("{ConfigParameter}/register")]
[Route("{ConfigParameter}/user/register")]
[Route("{ConfigParameter}/user/register/tc")]
[Route("{ConfigParameter}/user/register/pp")]
[Route("register")]
[Route("user/register")]
public partial class UserRegisterPage : BasePage
{
    /// <summary>
    /// Set to true by OnNewUserAnyTextBoxChange and never reset on this page.
    /// </summary>
    private bool newUserTextBoxChange;
    private bool userExists;

    [Inject]
    public UserApiService UserApiService { get; set; }
    
    [Inject]
    protected SystemApiService SystemApiService { get; set; }
    
    protected ConsentComponent consentComponent { get; set; }

    #region Base

    /// <summary>
    /// Marks the page ready at once; nothing is loaded up front.
    /// </summary>
    protected override async Task PtOnInitializedAsync()
    {
        IsInitialized = true;
    }

    protected override async Task PtOnParametersSetAsync()
    {
        try
        {
            // Returns before the base call too, so no parameter handling runs while a redirect is
            // under way.
            if(IsRedirecting) return;
            
            // The three suffixes are mutually exclusive; while consentComponent is still null,
            // none of the branches runs.
            if (NavigationService.Uri.EndsWith("register") && consentComponent != null)
            {
                consentComponent.ResetModal();

                IsModalErrorActive = false;
            }
            else if (NavigationService.Uri.EndsWith("pp") && consentComponent != null)
            {
                await consentComponent.ClickReceiver("pp");
            }
            else if (NavigationService.Uri.EndsWith("tc") && consentComponent != null)
            {
                await consentComponent.ClickReceiver("tc");
            }
            
            // Refreshes the layout only when the top area was actually shown, so repeated
            // parameter sets cause no extra refresh.
            if (SessionService.ReferenceMainLayout != null && SessionService.ReferenceMainLayout.DisplayTop)
            {
                SessionService.ReferenceMainLayout.DisplayTop = false;
                await SessionService.ReferenceMainLayout.RefreshAsync();
            }

            await base.PtOnParametersSetAsync();
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("UserRegisterPage.PtOnParametersSetAsync -> throw an unexpected exception.",
                ex, "PtOnParametersSetAsync");
            // Rethrows after logging so the failure still reaches the caller.
            throw;
        }
    }
    #endregion
    
    #region Modal

    private bool IsModalErrorActive { get; set; }
    
    private string ModalErrorTitle { get; set; }
    private string ModalErrorMessage { get; set; }
    
    private string ModalMpkPrivacyPolicyText { get; set; }
    private string ModalMpkTermsAndConditionsText { get; set; }

    /// <summary>
    /// The pushed "/error" entry is popped by NativeBack in IsModalErrorHide, so show and hide must
    /// stay paired.
    /// </summary>
    async Task IsModalErrorShow()
    {
        IsModalErrorActive = true;
        await NavigationService.PushState(
            $"{nameof(UserRegisterPage)}.{nameof(IsModalErrorShow)}",
            "/error");
        StateHasChanged();
    }

    async Task IsModalErrorHide()
    {
        IsModalErrorActive = false;
        await NavigationService.NativeBack(
            $"{nameof(UserRegisterPage)}.{nameof(IsModalErrorHide)}");
        StateHasChanged();
    }

    #endregion
    
    #region OnRegister(Valid/Invalid)

    private void OnNewUserAnyTextBoxChange()
    {
        newUserTextBoxChange = true;
    }

    private async Task OnRegisterValid(FormNewUserModel args)
    {
        try
        {
            // With no native app token the long TTL is requested, otherwise the native app TTL;
            // Item1 and Item2 of the result go to SetUser.
            var cu = await UserApiService.CreateUserByNotRegistered(
                args.Email,
                args.PhoneNumber,
                args.Password,
                args.ConsentSystemNewsletter,
                null,
                SessionService.User,
                SessionService.NativeAppUserAuthorizationToken,
                string.IsNullOrEmpty(SessionService.NativeAppUserAuthorizationToken)
                    ? UserApiService.AuthorizationTokenTimeToLiveLong
                    : UserApiService.AuthorizationTokenTimeToLiveNativeApp,
                SessionService.Brand);

            // The freshly created session is remembered (no auto logout), as its token is the
            // long-lived one.
            await SetUser(cu.Item1, cu.Item2, rememberMe: true);
            
            // Leaves the page for the URL that GetUrlBefore returns for "/User/", with a caller
            // tag for navigation tracking.
            await NavigationService.BackNavigateTo(
                NavigationService.GetUrlBefore("/User/"),
                $"{nameof(UserRegisterPage)}.{nameof(OnRegisterValid)}_1");
        }
        catch (Exception ex)
        {
            var mpkEx = ex as MpkRestException;
            // Matches only an MpkRestException whose Code is DataAlreadyExists; any other
            // exception, or a non-Mpk one (mpkEx null), falls through to the generic error.
            if (mpkEx is {Code: ErrorCode.DataAlreadyExists})
            {
                ModalErrorTitle = Lng.UserApp.UserRegisterPage.Notification_UserRegisterExistsTitle;
                ModalErrorMessage =
                    string.Format(Lng.UserApp.UserRegisterPage.Notification_UserRegisterExistsMessage, formNewUserModel.Email + formNewUserModel.PhoneNumber);
                await IsModalErrorShow();
                // Clears email and both password fields but keeps the phone number; this case
                // returns without logging an error.
                formNewUserModel.Email = string.Empty;
                formNewUserModel.Password = string.Empty;
                formNewUserModel.PasswordConfirm = string.Empty;

                return;
            }

            // Every other failure is logged before the generic error modal is shown.
            SessionService.SendLogError("UserRegisterPage.OnRegisterValid -> throw an unexpected exception.", ex, "OnRegisterValid");
            
            ModalErrorTitle = Lng.UserApp.UserRegisterPage.Notification_UserRegisterErrorTitle;
            ModalErrorMessage = Lng.UserApp.UserRegisterPage.Notification_UserRegisterErrorMessage;
            await IsModalErrorShow();
        }
    }

    /// <summary>
    /// Invalid submits need no handling here.
    /// </summary>
    private async Task OnRegisterInvalid(FormInvalidSubmitEventArgs args)
    {
    }

    #endregion
    
    async Task GetConsentTermsAndConditionsText()
    {
        try
        {
            // Fetches only while the cached text is empty; a null response leaves it null, so the
            // next call fetches again.
            if (string.IsNullOrEmpty(ModalMpkTermsAndConditionsText))
            {
                var response = await SystemApiService.GetDocument(SessionService.Shop.Brand,
                    SessionService.Lng.SelectedLng, DocumentTypes.MpkAppTermsAndCondition);
                
                ModalMpkTermsAndConditionsText = response?.HtmlContent;
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError(
                "UserRegisterPage.GetConsentTermsAndConditionsText -> throw an unexpected exception.", ex,
                "GetConsentTermsAndConditionsText");
            throw;
        }
    }
    
        
    /// <summary>
    /// Same lazy, cached fetch as the terms text, but for the privacy policy document.
    /// </summary>
    async Task GetPrivacyPolicyTexts()
    {
        try
        {
            if (string.IsNullOrEmpty(ModalMpkPrivacyPolicyText))
            {
                var response = await SystemApiService.GetDocument(SessionService.Shop.Brand,
                    SessionService.Lng.SelectedLng, DocumentTypes.MpkAppPrivacyPolicy);
                    
                ModalMpkPrivacyPolicyText = response?.HtmlContent;
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("UserRegisterPage.GetPrivacyPolicyTexts -> throw an unexpected exception.", ex,
                "GetPrivacyPolicyTexts");
            throw;
        }
    }
}
