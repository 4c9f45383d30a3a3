/*
 * Runs the sign-in page and, on first load, acts on one of three query-string tokens: a
 * password-reset token, a Facebook login token or a Google login token. With none of them it only
 * marks the page ready. The reset path prepares navigation and language, checks the token through
 * the user API, and runs the change-password dialog and a result message. It then sends the user
 * back to sign-in. The social paths log in through the session service, falling back to a
 * temporary user, and then redirect away. On each parameter change, the URL suffix decides what
 * the login section component shows, and the main layout's top area is hidden until
 * TryRedirectToDefaultShop shows it again.
 */
using Azure;
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Pages.Users.Components;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Communication;
using MelnoLia.BlazorComponents.Components;

namespace LorlaRa.Client.Pages.Users
{
    #region Classes

    [Route("{ConfigParameter}/sign-in")]
    [Route("{ConfigParameter}/user/sign-in")]
    [Route("{ConfigParameter}/user/sign-in/pass-forgot")]
    [Route("{ConfigParameter}/user/sign-in/pass-error")]
    [Route("{ConfigParameter}/user/sign-in/pass-success")]
    [Route("{ConfigParameter}/user/sign-in/tc")]
    [Route("{ConfigParameter}/user/sign-in/pp")]
    [Route("sign-in")]
    [Route("user/sign-in")]
    public partial class UserSignInPage : BasePage
    {
        #region Fields

        /// <summary>
        /// These query names bind the three token properties below, so renaming one changes which
        /// URL parameter the page reads.
        /// </summary>
        private const string QueryTokenReset = "token-reset";
        private const string QueryTokenLoginFacebook = "token-login-facebook";
        private const string QueryTokenLoginGoogle = "token-login-google";
        private bool isBusy = false;

        #endregion


        #region Properties

        [Inject]
        public UserApiService UserApiService { get; set; }

        [Inject]
        public OrderApiService OrderApiService { get; set; }

        [Inject]
        public SocialApiService SocialApiService { get; set; }

        [Inject]
        protected BrowserHelperService BrowserHelperService { get; set; }

        /// <summary>
        /// Used only to initialize the navigation service on the reset path, where the base
        /// initialization is skipped.
        /// </summary>
        [Inject]
        private NavigationManager NavigationManager { get; set; }


        /// <summary>
        /// Filled from the token-reset query value. When it is non-empty it takes precedence over
        /// both social tokens, and base.OnInitializedAsync is not called.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = QueryTokenReset)]
        public string TokenResetPassword { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = QueryTokenLoginFacebook)]
        public string TokenLoginFacebook { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = QueryTokenLoginGoogle)]
        public string TokenLoginGoogle { get; set; }


        /// <summary>
        /// Reference to the login section component. It can be null, so every call on it in
        /// PtOnParametersSetAsync is guarded.
        /// </summary>
        protected UserSignInSectionLogin userSignInSectionLogin { get; set; }

        #endregion


        #region Init

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // A redirect is already under way, set through SetRedirectingFlag, so no token
                // handling or rendering is started.
                if (IsRedirecting)
                {
                    return;
                }

                if (string.IsNullOrEmpty(TokenResetPassword) == false)
                {
                    try
                    {
                        // The reset branch bypasses base.OnInitializedAsync, so the navigation
                        // service is set up here only if nothing has done so yet.
                        if (NavigationService.IsInitialized == false)
                        {
                            await NavigationService.InitializeCatchAction(NavigationManager, BrowserHelperService, JsRuntime, "/shop");
                        }

                        await Decode();

                        // A language from the route always wins; otherwise the browser language is
                        // used only when nothing is selected yet. For example, with SelectedLng
                        // "en" and no route language, the selection is left as is.
                        if (string.IsNullOrEmpty(SessionService.Lng.SelectedLng) || string.IsNullOrEmpty(Language) == false)
                        {
                            if (string.IsNullOrEmpty(Language) == false)
                            {
                                await SessionService.AutoSelectLanguage(Language);
                            }
                            else
                            {
                                await SessionService.AutoSelectLanguageByBrowser();
                            }
                        }

                        // The result is nullable. A null result counts like false and leads to the
                        // invalid-token message in the else branch.
                        bool? tokenIsValid = await UserApiService.CheckPasswordResetTokenExists(TokenResetPassword);

                        if (tokenIsValid.HasValue && tokenIsValid.Value)
                        {
                            ChangePasswordDialogSettings settings = new ChangePasswordDialogSettings();
                            settings.Mode = ChangePasswordDialog.ComponentMode.Reset;
                            settings.ResetToken = TokenResetPassword;

                            ChangePasswordDialogResult response = await ChangePasswordDialog.ShowModal(DialogService, settings, Lng.UserApp.ChangePasswordDialog.Title);

                            // The dialog reports failures through its result. Rethrowing lets the
                            // catch below log the failure, and the finally block still redirects.
                            if (response.Exception != null)
                            {
                                throw response.Exception;
                            }

                            // The change ran without an exception. The result text depends only on
                            // Success.
                            if (response.Success)
                            {
                                ConfirmDialogSettings modalSettings = new ConfirmDialogSettings
                                {
                                    DialogMode = ConfirmDialogSettings.Mode.OnlyApprove,
                                    TextButtonConfirm = Lng.UserApp.UserSignInPage.Confirm_SuccessPasswordChangeButton,
                                    TextDisplay = Lng.UserApp.UserSignInPage.Confirm_SuccessPasswordChangeText
                                };

                                await ConfirmDialog.ShowModal(DialogService, modalSettings);
                            }
                            else
                            {
                                ConfirmDialogSettings modalSettings = new ConfirmDialogSettings
                                {
                                    DialogMode = ConfirmDialogSettings.Mode.OnlyApprove,
                                    TextButtonConfirm = Lng.UserApp.UserSignInPage.Confirm_ErrorPasswordChangeButton,
                                    TextDisplay = Lng.UserApp.UserSignInPage.Confirm_ErrorPasswordChangeText
                                };

                                await ConfirmDialog.ShowModal(DialogService, modalSettings);
                            }
                        }
                        else
                        {
                            ConfirmDialogSettings modalSettings = new ConfirmDialogSettings
                            {
                                DialogMode = ConfirmDialogSettings.Mode.OnlyApprove,
                                TextButtonConfirm = Lng.UserApp.UserSignInPage.Confirm_ErrorAuthorizationButton,
                                TextDisplay = Lng.UserApp.UserSignInPage.Confirm_ErrorResetTokenText
                            };

                            await ConfirmDialog.ShowModal(DialogService, modalSettings);
                        }
                    }
                    catch (Exception exc)
                    {
                        // The error is logged and rethrown, but the finally block runs first, so
                        // the redirect is still attempted.
                        SessionService.SendLogError(GetType().Name + ".OnInitializedAsync_1 -> throw an unexpected exception.", exc, nameof(OnInitializedAsync));

                        throw;
                    }
                    finally
                    {
                        // Runs after success, after failure and after an exception. The reset URL
                        // is therefore always left for a plain sign-in page.
                        await RedirectToSignIn(ShopNumber, GetType().Name + ".OnInitializedAsync_1", true, true, null);
                    }
                }
                else
                {
                    await base.OnInitializedAsync();

                    if (string.IsNullOrEmpty(TokenLoginFacebook) == false)
                    {
                        // Removes the "#_=_" text from the token before it is used for login.
                        TokenLoginFacebook = TokenLoginFacebook.Replace("#_=_", "");

                        await SocialLoginUserByAuthorizationToken(TokenLoginFacebook);
                        // Passing false means the shop redirect does not force a reload.
                        await TryRedirectToDefaultShop(false);
                    }
                    else if (string.IsNullOrEmpty(TokenLoginGoogle) == false)
                    {
                        await SocialLoginUserByAuthorizationToken(TokenLoginGoogle);

                        // Only the Google path checks for a stored redirect URL. When one exists,
                        // it replaces the default shop redirect.
                        string redirectUrl = await SessionService.GetInstantSocialRedirectUrl();

                        if (string.IsNullOrEmpty(redirectUrl) == false)
                        {
                            // The flag is set before navigating so that lifecycle calls made
                            // during the redirect return early.
                            await SetRedirectingFlag();
                            NavigationService.NavigateTo(redirectUrl, GetType().Name + ".OnInitializedAsync_4", false, true);
                            return;
                        }

                        await TryRedirectToDefaultShop(false);
                    }
                    else if (string.IsNullOrEmpty(TokenResetPassword) && string.IsNullOrEmpty(TokenLoginFacebook) && string.IsNullOrEmpty(TokenLoginGoogle))
                    {
                        IsInitialized = true;
                        StateHasChanged();
                    }
                }
            }
            catch (Exception exc)
            {
                SessionService.SendLogError(GetType().Name + ".OnInitializedAsync_2 -> throw an unexpected exception.", exc, nameof(OnInitializedAsync));

                throw;
            }
        }

        /// <summary>
        /// Runs on every parameter change, including moves between the sign-in route variants,
        /// which keep the same page instance.
        /// </summary>
        protected override async Task PtOnParametersSetAsync()
        {
            try
            {
                #region Exclude

                if (IsRedirecting)
                {
                    return;
                }

                #endregion

                #region Include

                await base.PtOnParametersSetAsync();

                // The URL ending picks the modal. "…/sign-in" and "…/user/sign-in" reset it,
                // "…/pp" and "…/tc" open the matching consent text, and the pass-forgot,
                // pass-error and pass-success routes match none of these.
                if (NavigationService.Uri.EndsWith("sign-in") && userSignInSectionLogin != null)
                {
                    userSignInSectionLogin.ResetModal();
                }
                else if (NavigationService.Uri.EndsWith("pp") && userSignInSectionLogin != null)
                {
                    userSignInSectionLogin.ShowConsentModal("pp");
                }
                else if (NavigationService.Uri.EndsWith("tc") && userSignInSectionLogin != null)
                {
                    userSignInSectionLogin.ShowConsentModal("tc");
                }

                // Hides the layout's top area while on sign-in. The layout is refreshed only when
                // the flag actually changes.
                if (SessionService.ReferenceMainLayout != null && SessionService.ReferenceMainLayout.DisplayTop)
                {
                    SessionService.ReferenceMainLayout.DisplayTop = false;
                    await SessionService.ReferenceMainLayout.RefreshAsync();
                }

                #endregion
            }
            catch (Exception exc)
            {
                SessionService.SendLogError(GetType().Name + ".PtOnParametersSetAsync -> throw an unexpected exception.", exc, nameof(PtOnParametersSetAsync));

                throw;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Sends the user to the last used shop's home page, or to the customer page when no shop
        /// number is stored. It also shows the layout's top area again, which
        /// PtOnParametersSetAsync hid.
        /// </summary>
        private async Task TryRedirectToDefaultShop(bool forceReload = true)
        {
            try
            {
                string shopNumber = await SessionService.GetShopLastNumber();

                if (SessionService.ReferenceMainLayout != null)
                {
                    SessionService.ReferenceMainLayout.DisplayTop = true;
                    // The refresh is started without being awaited, so the redirect below does not
                    // wait for it.
                    SessionService.ReferenceMainLayout.RefreshAsync();
                }

                if (string.IsNullOrEmpty(shopNumber) == false)
                {
                    await RedirectToHomePage(GetType().Name + ".TryRedirectToDefaultShop_1", shopNumber, null, true, forceReload, false);
                }
                else
                {
                    // With no remembered shop, the currently selected language decides the
                    // customer page.
                    await RedirectToCustomerPage(SessionService.Lng.SelectedLng, GetType().Name + ".TryRedirectToDefaultShop_2");
                }
            }
            catch (Exception exc)
            {
                SessionService.SendLogError(GetType().Name + ".TryRedirectToDefaultShop -> throw an unexpected exception.", exc, nameof(TryRedirectToDefaultShop));

                throw;
            }
        }

        /// <summary>
        /// Logs in with a social authorization token and stores the returned user. When no user
        /// comes back it creates a temporary user for ShopNumber instead. Either way, a session
        /// user must exist afterwards.
        /// </summary>
        private async Task SocialLoginUserByAuthorizationToken(string loginAuthorizationToken)
        {
            try
            {
                // The busy state is set and rendered only once, even if this method is entered
                // again while already refreshing.
                if (IsRefreshing == false)
                {
                    IsRefreshing = true;
                    await InvokeAsync(() => StateHasChanged());
                }

                LoginResponse loginResponse = await SessionService.UserRegisteredLogin(loginAuthorizationToken, true, false);

                // A null response, or one without a user, falls through to the temporary-user path
                // instead of failing.
                if (loginResponse?.User != null)
                {
                    // The token may be null if the response carries no authorization; SetUser
                    // receives it as is.
                    await SetUser(loginResponse.User, loginResponse.Authorization?.Token, true);
                }
                else
                {
                    await SessionService.UserTempCreate(ShopNumber);
                }
            }
            catch (Exception exc)
            {
                SessionService.SendLogError(GetType().Name + ".SocialLoginUserByAuthorizationToken -> throw an unexpected exception.", exc, nameof(SocialLoginUserByAuthorizationToken));

                throw;
            }

            // This check sits outside the try block, so its exception is not logged here but by
            // the caller's catch in OnInitializedAsync.
            if (SessionService.User == null)
            {
                throw new Exception(Lng.App.Base.Exception_UserNotInitialized);
            }
        }

        #endregion
    }

    #endregion
}
