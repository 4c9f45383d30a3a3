/*
 * Renders the login section of the sign-in page: an email and password form, a remember-me
 * checkbox, a forgot-password link that drives three modal views and, under some conditions, a
 * Google sign-in button with a consent text. A valid form submit logs in through SessionService,
 * hands the user and token to the registered base page and then either navigates or raises
 * OnSuccessMpkLogin. Social sign-in asks an API for an external URL and leaves the app through
 * NavigateOutsideApp. Busy state reaches the parent through the two-way IsBusy parameter, and
 * login errors are kept in CustomValidationIsActive and CustomValidationText, which the password
 * validators render. Each modal view pushes a browser history entry with a URL postfix when it
 * opens and steps back with NativeBack when it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Main;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Communication;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using Radzen;
using Radzen.Blazor;

namespace LorlaRa.Client.Pages.Users.Components;

/// <summary>
/// Builds its markup by hand in BuildRenderTree. All render state lives in fields of this instance,
/// so every handler updates those fields and then asks for a rerender.
/// </summary>
public class UserSignInSectionLogin : ComponentBase
{
    #region MODEL FIELDS

    /// <summary>
    /// Form model for the forgot-password modal. It is null until the modal is first opened, and a
    /// new instance with an empty Email replaces it every time that modal opens or closes.
    /// </summary>
    public class ForgottenPasswordModel
    {
        public string Email { get; set; }
    }

    /// <summary>
    /// Only one view can be open at a time, because CurrentModal holds a single value. Each value
    /// maps to a URL postfix through GetPostfix.
    /// </summary>
    protected enum ModalViews
    {
        None,
        ForgotPassword,
        ForgotPasswordSuccess,
        ForgotPasswordError
    }

    #endregion

    #region TOP-LEVEL PROPERTIES AND METHODS

    /// <summary>
    /// Backing field for IsBusy. The forgot-password fields read it directly when rendering to
    /// disable the input and buttons.
    /// </summary>
    private bool isBusy;

    private bool _rememberMe;

    /// <summary>
    /// Becomes true on the first Change event from either login text box. Nothing in this class
    /// sets it back to false.
    /// </summary>
    private bool loginTextBoxChange = false;

    /// <summary>
    /// Bound to the login form. The text boxes write into it through their ValueChanged callbacks,
    /// and the form's Submit passes this instance to OnStandardLoginValid.
    /// </summary>
    private LorlaRa.Client.Interfaces.LoginModel loginModel = new LorlaRa.Client.Interfaces.LoginModel();

    private ForgottenPasswordModel forgotPasswordModel = null;

    /// <summary>
    /// While non-empty it does two things: it shows an error span inside the modal and it makes
    /// OnForgotPasswordApply return early. It is cleared when the email input changes and when the
    /// modal is hidden.
    /// </summary>
    private string ForgotPasswordCustomErrorText = string.Empty;

    /// <summary>
    /// Supplies the language texts, the current user, the shop, the login call, logging and the
    /// registered base page with its navigation service.
    /// </summary>
    [Inject]
    public SessionService SessionService { get; set; }

    /// <summary>
    /// Read through the session on every access, so texts always come from the session's current
    /// language object.
    /// </summary>
    private LngService Lng => SessionService.Lng;

    private LngCommonService LngCommon => SessionService.LngCommon;

    [Inject]
    public UserApiService UserApiService { get; set; }

    [Inject]
    public OrderApiService OrderApiService { get; set; }

    [Inject]
    public SocialApiService SocialApiService { get; set; }

    [Inject]
    protected BrowserHelperService BrowserHelperService { get; set; }

    [Inject]
    protected NotificationService NotificationService { get; set; }

    [Inject]
    protected DialogService DialogService { get; set; }

    [Inject]
    protected SystemApiService SystemApiService { get; set; }

    /// <summary>
    /// Two-way bindable parameter. The setter ignores a value equal to the current one and notifies
    /// the parent only on a real change. The callback is started but not awaited, so the parent's
    /// handler may still be running when the caller continues.
    /// </summary>
    [Parameter]
    public bool IsBusy
    {
        get => isBusy;
        set
        {
            if (value == isBusy)
            {
                return;
            }

            isBusy = value;

            if (IsBusyChanged.HasDelegate)
            {
                IsBusyChanged.InvokeAsync(isBusy);
            }
        }
    }

    [Parameter]
    public EventCallback<bool> IsBusyChanged { get; set; }

    [Parameter]
    public EventCallback OnGoBack { get; set; }

    /// <summary>
    /// Raised after a successful password login, but only when UseBackNavigateToOnSuccessMpkLogin
    /// is false.
    /// </summary>
    [Parameter]
    public EventCallback OnSuccessMpkLogin { get; set; }

    [Parameter]
    public Client.Components.PtSection.Sizes Size { get; set; }

    /// <summary>
    /// Used by the password login when back navigation is on. Google sign-in also uses it to decide
    /// whether to save an instant social redirect. Both paths call string methods on it, so it
    /// needs a value when either path runs.
    /// </summary>
    [Parameter]
    public string SuccessRedirectUrl { get; set; }

    [Parameter]
    public bool UseBackNavigateToOnSuccessMpkLogin { get; set; }

    /// <summary>
    /// Filled by the reference capture in RenderSocialLogin. It stays null whenever the social
    /// section is not rendered, which is why the public callers check it for null.
    /// </summary>
    private ConsentComponent consentComponent { get; set; }

    /// <summary>
    /// When true, RenderPasswordValidators shows CustomValidationText as an error span under the
    /// password field. The login and social handlers set it, and a click on the sign-in button
    /// clears it.
    /// </summary>
    private bool CustomValidationIsActive { get; set; }

    private string CustomValidationText { get; set; }

    /// <summary>
    /// Wired to the Change event of both login text boxes.
    /// </summary>
    private void OnLoginAnyTextBoxChange()
    {
        loginTextBoxChange = true;
    }

    // Helper function because exception in Login function did not hide isBusy properly
    private async Task OnStandardLoginValid(LorlaRa.Client.Interfaces.LoginModel args)
    {
        // The inner try/catch/finally handles ordinary failures and always clears the busy flags.
        // The outer catch sees only exceptions thrown from the inner catch or finally, for example
        // a failing layout refresh. It shows the not-found text, logs the error and rethrows.
        try
        {
            try
            {
                // Marks the page as running a background task and refreshes the main layout, so
                // its busy display appears before the network call starts.
                IsBusy = true;
                if (SessionService.ReferenceBasePage != null)
                {
                    SessionService.ReferenceBasePage.IsBackgroundTask = true;
                    if (SessionService.ReferenceMainLayout != null)
                    {
                        await SessionService.ReferenceMainLayout.RefreshAsync();
                    }
                }

                // A null response and a response without a user both count as wrong credentials.
                // The method returns here, and the finally block still resets the busy state.
                LoginResponse loginResult =
                    await SessionService.UserRegisteredLogin(args.EmailAdres, args.Password, RememberMe);
                if (loginResult?.User == null)
                {
                    CustomValidationIsActive = true;
                    CustomValidationText = Lng.UserApp.UserSignInLoginSection.Notification_UserNotFound;
                    StateHasChanged();
                    return;
                }

                // Check if we are on the user choice page
                if (SessionService.ReferenceBasePage != null)
                {
                    // Check if it is the UserAccountChoicePage
                    if (SessionService.ReferenceBasePageType == typeof(Pages.Main.UserAccountChoicePage))
                    {
                        // Save old order with general guest user
                        await SessionService.OrderUpdate(false, "OnStandardLoginValid");
                    }
                }

                // Needs SessionService.ReferenceBasePage to be set at this point. The token passed
                // is null when the response carries no Authorization.
                await SessionService.ReferenceBasePage.SetUser(loginResult.User, loginResult.Authorization?.Token,
                    RememberMe);

                // With back navigation on, a SuccessRedirectUrl containing "user/sign-in" sends
                // the user to the home page, so a successful login does not land on the sign-in
                // page again. Any other URL is reached through BackNavigateTo.
                if (UseBackNavigateToOnSuccessMpkLogin)
                {
                    if (SuccessRedirectUrl.Contains("user/sign-in"))
                    {
                        SessionService.ReferenceBasePage.RedirectToHomePage(
                            "UserSignInSectionLogin.OnStandardLoginValid_1");
                    }
                    else
                        // Use back navigation if possible, so the user is navigating back to where he came from
                    {
                        await SessionService.ReferenceBasePage.NavigationService.BackNavigateTo(
                            SuccessRedirectUrl, "UserSignInSectionLogin.OnStandardLoginValid");
                    }
                }
                else
                {
                    if (OnSuccessMpkLogin.HasDelegate)
                    {
                        await OnSuccessMpkLogin.InvokeAsync();
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the login, SetUser or navigation ends up here. The user sees
                // the unexpected-failure text and the exception is logged but not rethrown.
                CustomValidationIsActive = true;
                CustomValidationText = Lng.UserApp.UserSignInLoginSection.Notification_UnexpectedFailedLogin;
                StateHasChanged();

                SessionService.SendLogError(
                    "UserSignInSectionLogin.OnStandardLoginValid_1 -> throw an unexpected exception.", e,
                    nameof(OnStandardLoginValid));
            }
            finally
            {
                // Runs after success, after failure and after the early return for an unknown
                // user, so the parent and the layout leave the busy state after every attempt.
                IsBusy = false;
                if (SessionService.ReferenceBasePage != null)
                {
                    SessionService.ReferenceBasePage.IsBackgroundTask = false;
                    if (SessionService.ReferenceMainLayout != null)
                    {
                        await SessionService.ReferenceMainLayout.RefreshAsync();
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Only reached when the inner catch or finally throws. Unlike the inner handler, this
            // one rethrows after logging.
            CustomValidationIsActive = true;
            CustomValidationText = Lng.UserApp.UserSignInLoginSection.Notification_UserNotFound;
            StateHasChanged();

            SessionService.SendLogError("UserSignInSectionLogin.OnStandardLoginValid_2 -> throw an unexpected exception.", e, nameof(OnStandardLoginValid));
            throw;
        }
    }

    /// <summary>
    /// Clears the previous login error when the submit button is clicked. The login itself runs
    /// through the form's Submit callback.
    /// </summary>
    private async Task OnButtonSignInClick()
    {
        CustomValidationIsActive = false;
        CustomValidationText = string.Empty;
    }

    /// <summary>
    /// Wired to the form's InvalidSubmit. The field validators render their own messages, so this
    /// handler does nothing more.
    /// </summary>
    private async Task OnStandardLoginInvalid(FormInvalidSubmitEventArgs args)
    {
    }

    /// <summary>
    /// Fetches a Facebook login URL and leaves the app for it. In the presentation environment it
    /// shows the blocked text inline instead and never sets the busy state.
    /// </summary>
    private async Task SignInWithFacebookClick()
    {
        try
        {
            // Inactive on presentation
            if (AppEnvironment.IsPresentation())
            {
                CustomValidationIsActive = true;
                CustomValidationText = Lng.CommonApp.Presentation_FunctionBlockedDescription;
                StateHasChanged();
                return;
            }

            IsBusy = true;
            // Renders the busy state before the awaited calls below.
            await InvokeAsync(StateHasChanged);

            // Save redirect url in case the login does not work properly at first. Then additionally use this redirect Api / instant social redirect url
            if (!string.IsNullOrEmpty(SessionService.NativeAppUserAuthorizationToken))
            {
                await SessionService.SaveNativeAppUserAuthorizationToken(SessionService.NativeAppUserAuthorizationToken);
            }

            // Get redirect url for Facebook
            string redirectUrl = string.Empty;
            // Sends the session user's Uid when a user is present, otherwise Guid.Empty.
            if (SessionService.User != null)
            {
                redirectUrl = await SocialApiService.GetLoginFacebookUrl(SessionService.User.Uid);
            }
            else
            {
                redirectUrl = await SocialApiService.GetLoginFacebookUrl(Guid.Empty);
            }

            // An empty or null URL is treated like a missing user. The finally block still clears
            // the busy state.
            if (string.IsNullOrEmpty(redirectUrl))
            {
                CustomValidationIsActive = true;
                CustomValidationText = Lng.UserApp.UserSignInLoginSection.Notification_UserNotFound;
                StateHasChanged();
                return;
            }

            // Navigate to new url (bypasses blazor navigation system)
            await SessionService.ReferenceBasePage.NavigationService.NavigateOutsideApp(redirectUrl, "UserSignInSectionLogin.SignInWithGoogleClick_1");
        }
        catch (Exception e)
        {
            // Any exception is logged and reported inline with the generic unexpected-error
            // details.
            SessionService.SendLogError("UserSignInSectionLogin.SignInWithFacebookClick -> throw an unexpected exception.", e, nameof(SignInWithFacebookClick));

            CustomValidationIsActive = true;
            CustomValidationText = Lng.App.Notifications.UnexpectedExceptionDetails;
            StateHasChanged();
        }
        finally
        {
            // Also runs after NavigateOutsideApp has been called, so the busy flag is cleared even
            // while the browser is leaving the app.
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Only shows the presentation warning. Outside the presentation environment it returns without
    /// doing anything.
    /// </summary>
    private async Task SignInWithAppleIdClick()
    {
        // Inactive on presentation
        if (AppEnvironment.IsPresentation())
        {
            NotificationService.Notify(new NotificationMessage
            {
                Duration = 5000,
                Severity = NotificationSeverity.Warning,
                Summary = Lng.CommonApp.Presentation_FunctionBlockedTitle,
                Detail = Lng.CommonApp.Presentation_FunctionBlockedDescription
            });
            return;
        }
    }

    /// <summary>
    /// Follows the same steps as the Facebook handler, with three differences: it also sends the
    /// shop number, it reports errors as a toast notification instead of inline text, and it may
    /// save a redirect URL to return to after the external round trip.
    /// </summary>
    private async Task SignInWithGoogleClick()
    {
        try
        {
            // Inactive on presentation
            if (AppEnvironment.IsPresentation())
            {
                NotificationService.Notify(new NotificationMessage
                {
                    Duration = 5000,
                    Severity = NotificationSeverity.Warning,
                    Summary = Lng.CommonApp.Presentation_FunctionBlockedTitle,
                    Detail = Lng.CommonApp.Presentation_FunctionBlockedDescription
                });
                return;
            }

            IsBusy = true;
            await InvokeAsync(StateHasChanged);

            string redirectUrl = string.Empty;

            // Save redirect url in case the login does not work properly at first. Then additionally use this redirect Api / instant social redirect url
            if (!string.IsNullOrEmpty(SessionService.NativeAppUserAuthorizationToken))
            {
                await SessionService.SaveNativeAppUserAuthorizationToken(SessionService.NativeAppUserAuthorizationToken);
            }

            // Get redirect url for Google
            if (SessionService.User != null)
            {
                // SessionService.Shop is read without a null check here, so a shop must be set on
                // both branches.
                redirectUrl = await SocialApiService.GetLoginGoogleUrl(SessionService.User.Uid, SessionService.Shop.ShopNumber);
            }
            else
            {
                redirectUrl =  await SocialApiService.GetLoginGoogleUrl(Guid.Empty, SessionService.Shop.ShopNumber);
            }

            // Unlike the Facebook handler, a missing URL shows the dedicated no-redirect-link
            // text.
            if (string.IsNullOrEmpty(redirectUrl))
            {
                CustomValidationIsActive = true;
                CustomValidationText = Lng.UserApp.UserSignInLoginSection.Notification_SocialNoRedirectLink;
                StateHasChanged();
                return;
            }

            // Save optional back redirect url to keep user "walking in circles" in order flow
            if (!this.SuccessRedirectUrl.EndsWith(SessionService.ReferenceBasePage?.NavigationService.CurrentUrl))
            {
                // Save instant social redirect url, (e.g. iOS native app redirects to order / checkout page instead of MPK Start page
                await SessionService.SaveInstantSocialRedirectUrl(SuccessRedirectUrl);
            }

            // Navigate to new url (bypasses blazor navigation system)
            await SessionService.ReferenceBasePage.NavigationService.NavigateOutsideApp(redirectUrl, "UserSignInSectionLogin.SignInWithGoogleClick_1");
        }
        catch (Exception e)
        {
            // The error is logged and shown as a five-second toast. The inline validation text is
            // left unchanged.
            SessionService.SendLogError("UserSignInSectionLogin.SignInWithGoogleClick -> throw an unexpected exception.", e, nameof(SignInWithGoogleClick));

            NotificationService.Notify(new NotificationMessage
            {
                Duration = 5000,
                Severity = NotificationSeverity.Error,
                Summary = Lng.App.Notifications.UnexpectedExceptionTitle,
                Detail = Lng.App.Notifications.UnexpectedExceptionDetails
            });
        }
        finally
        {
            // Clears the busy state on every path, including the presentation and empty-URL early
            // returns.
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    #region PRIVATE MPK USER LOGIN/SIGN IN FLAGS

    /// <summary>
    /// Passed to UserRegisteredLogin and SetUser when the user logs in. The setter queues
    /// OnRememberMeChange only on a real change and does not await it.
    /// </summary>
    public bool RememberMe
    {
        get => _rememberMe;
        set
        {
            if (_rememberMe != value)
            {
                _rememberMe = value;

                InvokeAsync(OnRememberMeChange);
            }
        }
    }

    /// <summary>
    /// Empty hook that runs after each RememberMe change.
    /// </summary>
    private async Task OnRememberMeChange()
    {
    }

    #endregion

    /// <summary>
    /// Public so a parent can close any open modal, including one opened inside the consent
    /// component. Unlike the hide methods, it does not step back in browser history.
    /// </summary>
    public void ResetModal()
    {
        CurrentModal = ModalViews.None;
        consentComponent?.ResetModal();
        StateHasChanged();
    }
    /// <summary>
    /// Lets a parent open a consent entry by its key, such as "TC" or "PP" from RenderSocialLogin.
    /// It does nothing when the social section, and with it the consent component, was not
    /// rendered.
    /// </summary>
    public async void ShowConsentModal(string param)
    {
        if (this.consentComponent != null)
        {
            await consentComponent.ClickReceiver(param, 0, true);
        }
    }

    /// <summary>
    /// Maps each modal view to the suffix pushed onto the URL. For example, ForgotPassword gives
    /// "/pass-forgot" and None gives an empty string. A value outside the enum throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    protected string GetPostfix(ModalViews mv)
    {
        switch (mv)
        {
            case ModalViews.None:
                return "";
            case ModalViews.ForgotPassword:
                return "/pass-forgot";
            case ModalViews.ForgotPasswordSuccess:
                return "/pass-success";
            case ModalViews.ForgotPasswordError:
                return "/pass-error";
            default:
                throw new ArgumentOutOfRangeException(nameof(mv), mv, null);
        }
    }

    /// <summary>
    /// Defaults to None. During render, each modal's IsActive is worked out by comparing against
    /// this value.
    /// </summary>
    protected ModalViews CurrentModal { get; set; }

    /// <summary>
    /// Opens the forgot-password modal in three steps: it creates a new model, pushes a history
    /// entry carrying "/pass-forgot", and rerenders. The hide method undoes the history entry with
    /// NativeBack.
    /// </summary>
    private async Task IsModalForgotPasswordShow()
    {
        // Reset password model
        forgotPasswordModel = new ForgottenPasswordModel
        {
            Email = string.Empty,
        };

        CurrentModal = ModalViews.ForgotPassword;
        await SessionService.ReferenceBasePage.NavigationService.PushState($"UserSignInSectionLogin.{nameof(IsModalForgotPasswordShow)}", GetPostfix(CurrentModal));
        StateHasChanged();
    }

    /// <summary>
    /// Every show method pushes one history entry and every hide method goes back one with
    /// NativeBack, so show and hide calls must stay paired or the history drifts from CurrentModal.
    /// This method also clears the error text so the next opening starts clean.
    /// </summary>
    private async Task IsModalForgotPasswordHide()
    {
        // Reset password model
        forgotPasswordModel = new ForgottenPasswordModel
        {
            Email = string.Empty,
        };

        CurrentModal = ModalViews.None;

        // Navigate back without forcing reload
        await SessionService.ReferenceBasePage.NavigationService.NativeBack($"UserSignInSectionLogin.{nameof(IsModalForgotPasswordHide)}");

        ForgotPasswordCustomErrorText = string.Empty;

        StateHasChanged();
    }

    /// <summary>
    /// Clearing the error text here also removes the guard in OnForgotPasswordApply, which allows a
    /// new submit.
    /// </summary>
    private void OnFormotPasswordModalEmailInputChange()
    {
        ForgotPasswordCustomErrorText = string.Empty;
    }

    /// <summary>
    /// While the error text from the last attempt is still shown, a submit does nothing until the
    /// email input changes or the modal is reopened.
    /// </summary>
    public async Task OnForgotPasswordApply()
    {
        if (!string.IsNullOrEmpty(ForgotPasswordCustomErrorText))
        {
            return;
        }

        IsBusy = true;
        await InvokeAsync(StateHasChanged);

        try
        {
            // The API result has three states: null means no user was found for the email, false
            // means the reset mail could not be generated, and true means the mail was sent. Shop
            // is read directly for Brand, so a shop must be set.
            bool? result = await UserApiService.CreatePasswordResetToken(forgotPasswordModel.Email, Lng.LngIsoCode,
                SessionService.Shop?.ShopNumber, SessionService.Shop.Brand);
            if (result == null)
            {
                // Keeps the modal open and shows the not-found text. That text then blocks a
                // repeated submit until the email changes.
                ForgotPasswordCustomErrorText = Lng.UserApp.ForgottenPasswordDialog.Validation_UserNotFoundDetail;
            }
            else
            {
                if (result == false)
                {
                    ForgotPasswordCustomErrorText =
                        Lng.UserApp.ForgottenPasswordDialog.Validation_ResetPasswordMailGenerateError;
                }
                else
                {
                    // Close modal
                    await IsModalForgotPasswordHide();

                    // Show success modal
                    await IsModalForgotPasswordSuccessShow();
                }
            }
        }
        catch (Exception e)
        {
            // Any exception closes the form modal and opens the error modal. The hide goes back
            // one history entry and the show pushes a new one, so the history stays one entry
            // deep.
            SessionService.SendLogError("UserSignInSectionLogin.OnForgotPasswordApply -> throw an unexpected exception.", e, nameof(OnForgotPasswordApply));

            // Close password modal
            await IsModalForgotPasswordHide();

            // Show error modal
            await IsModalForgotPasswordErrorShow();
        }
        finally
        {
            // Runs after the modal switches above, so the busy flag is still true while those
            // history steps run.
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Pushes "/pass-success". This is called only after the form modal has been hidden, so the
    /// success view replaces it in history.
    /// </summary>
    private async Task IsModalForgotPasswordSuccessShow()
    {
        CurrentModal = ModalViews.ForgotPasswordSuccess;
        await SessionService.ReferenceBasePage.NavigationService.PushState($"UserSignInSectionLogin.{nameof(IsModalForgotPasswordSuccessShow)}", GetPostfix(CurrentModal));
        StateHasChanged();
    }

    /// <summary>
    /// Reached through the modal's close and through its OK button. Both go back the single history
    /// entry pushed by the show method.
    /// </summary>
    private async Task IsModalForgotPasswordSuccessHide()
    {
        CurrentModal = ModalViews.None;

        // Navigate back without forcing reload
        await SessionService.ReferenceBasePage.NavigationService.NativeBack($"UserSignInSectionLogin.{nameof(IsModalForgotPasswordSuccessHide)}");

        StateHasChanged();
    }

    /// <summary>
    /// Pushes "/pass-error" after the form modal has been hidden.
    /// </summary>
    private async Task IsModalForgotPasswordErrorShow()
    {
        CurrentModal = ModalViews.ForgotPasswordError;
        await SessionService.ReferenceBasePage.NavigationService.PushState(
            $"UserSignInSectionLogin.{nameof(IsModalForgotPasswordErrorShow)}", GetPostfix(CurrentModal));
        StateHasChanged();
    }

    /// <summary>
    /// Closes the error modal and goes back the history entry pushed by
    /// IsModalForgotPasswordErrorShow.
    /// </summary>
    private async Task IsModalForgotPasswordErrorHide()
    {
        CurrentModal = ModalViews.None;

        // Navigate back without forcing reload
        await SessionService.ReferenceBasePage.NavigationService.NativeBack(
            $"UserSignInSectionLogin.{nameof(IsModalForgotPasswordErrorHide)}");

        StateHasChanged();
    }

    /// <summary>
    /// HTML of the consent documents. Each stays null until its loader runs, and RenderSocialLogin
    /// passes the current value into the consent parameters on every render.
    /// </summary>
    private string ModalMpkTermsAndConditionsText { get; set; }

    private string ModalMpkPrivacyPolicyText { get; set; }

    /// <summary>
    /// Called by the consent component through its "PP" entry. It loads the app privacy policy for
    /// the shop's brand and the selected language. A failure is only logged, so the text loaded
    /// earlier stays in place.
    /// </summary>
    private async Task OpenConsentSystemPrivacyPolicy()
    {
        try
        {
            IsBusy = true;
            GetDocumentResponse response =
                await SystemApiService.GetDocument(SessionService.Shop.Brand, SessionService.Lng.SelectedLng, MelnoLia.CosmosDb.Model.MelnoLia.DocumentTypes.MpkAppPrivacyPolicy);

            // A null response leaves the text null. StateHasChanged passes the new value on to the
            // consent component.
            ModalMpkPrivacyPolicyText = response?.HtmlContent;
            StateHasChanged();
        }
        catch (Exception e)
        {
            SessionService.SendLogError("UserSignInSectionLogin.OpenConsentSystemPrivacyPolicy -> throw an unexpected exception.", e, nameof(OpenConsentSystemPrivacyPolicy));
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Same flow as the privacy-policy loader, for the "TC" entry and the terms-and-conditions
    /// document.
    /// </summary>
    private async Task OpenConsentSystemTermsAndConditions()
    {
        try
        {
            IsBusy = true;
            GetDocumentResponse response =
                await SystemApiService.GetDocument(SessionService.Shop.Brand, SessionService.Lng.SelectedLng, MelnoLia.CosmosDb.Model.MelnoLia.DocumentTypes.MpkAppTermsAndCondition);

            ModalMpkTermsAndConditionsText = response?.HtmlContent;
            StateHasChanged();
        }
        catch (Exception e)
        {
            SessionService.SendLogError("UserSignInSectionLogin.OpenConsentSystemTermsAndConditions -> throw an unexpected exception.", e, nameof(OpenConsentSystemTermsAndConditions));
        }
        finally
        {
            IsBusy = false;
        }
    }
    #endregion

    #region RENDERING

    /// <summary>
    /// Added as a valueless attribute to each element this class emits, so stylesheet rules scoped
    /// to that attribute match these elements.
    /// </summary>
    private const string CssScope = "b-iu0m9e6j3r";

    /// <summary>
    /// Sequence numbers are fixed literals, so the renderer's diff can match frames between
    /// renders. They rise across the helper methods in call order. New frames should get unused
    /// numbers instead of renumbering existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column  ptl-user-component-signin-login");
        builder.AddAttribute(2, CssScope);

        builder.OpenComponent<Client.Components.PtSection>(3);
        builder.AddComponentParameter(4, "Title", Lng.UserApp.UserSignInLoginSection.SectionLogin);
        builder.AddComponentParameter(5, "Start", Client.Components.PtSection.LineStart.Left);
        builder.AddComponentParameter(6, "Size", Size);
        builder.CloseComponent();

        RenderStandardLogin(builder);

        // The social section renders only for the default brand value, only outside a custom
        // domain and only outside the MAUI host. When it is skipped, consentComponent stays null.
        if (SessionService.Brand == default(MpkBrand) && !SessionService.IsCustomDomain && !AppEnvironment.IsMaui())
        {
            RenderSocialLogin(builder);
        }

        // All three modals are always part of the tree. CurrentModal decides which one is active.
        RenderForgotPasswordModal(builder);
        RenderForgotPasswordErrorModal(builder);
        RenderForgotPasswordSuccessModal(builder);

        builder.CloseElement();
    }

    private void RenderStandardLogin(RenderTreeBuilder builder)
    {
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-column align-items-center justify-content-center ptl-content-login-standard");
        builder.AddAttribute(10, CssScope);

        // Submit fires only when all registered validators pass. Otherwise InvalidSubmit fires.
        builder.OpenComponent<RadzenTemplateForm<LorlaRa.Client.Interfaces.LoginModel>>(11);
        builder.AddComponentParameter(12, "Data", loginModel);
        builder.AddComponentParameter(13, "Submit",
            EventCallback.Factory.Create<LorlaRa.Client.Interfaces.LoginModel>(this, OnStandardLoginValid));
        builder.AddComponentParameter(14, "InvalidSubmit",
            EventCallback.Factory.Create<FormInvalidSubmitEventArgs>(this, OnStandardLoginInvalid));
        builder.AddComponentParameter(15, "Style", "width: 100%;");
        // The EditContext argument is not used. The fields render from this component's own state.
        builder.AddAttribute(16, "ChildContent", (RenderFragment<EditContext>)(context => RenderLoginFields));
        builder.CloseComponent();

        RenderLoginOptions(builder);

        builder.CloseElement();
    }

    private void RenderLoginFields(RenderTreeBuilder builder)
    {
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "d-flex flex-column align-items-center justify-content-center");
        builder.AddAttribute(19, CssScope);

        builder.OpenComponent<MpkTextBox>(20);
        builder.AddComponentParameter(21, "Name", "Login_TextBoxEmail");
        builder.AddComponentParameter(22, "Placeholder", Lng.UserApp.UserSignInLoginSection.LoginPlaceholder);
        builder.AddComponentParameter(23, "IconPt", (PtMaterialIcons?)PtMaterialIcons.Email);
        builder.AddComponentParameter(24, "Class", "ptl-form-box-item");
        builder.AddComponentParameter(25, "AutoCompleteType", AutoCompleteType.Email);
        builder.AddComponentParameter(26, "Change",
            EventCallback.Factory.Create<string>(this, (string text) => OnLoginAnyTextBoxChange()));
        // Value, ValueChanged and ValueExpression together form the expanded version of a two-way
        // binding. The expression identifies the field for the form's validation.
        builder.AddComponentParameter(27, "Value", loginModel.EmailAdres);
        builder.AddComponentParameter(28, "ValueChanged",
            EventCallback.Factory.Create<string>(this, (string value) => { loginModel.EmailAdres = value; }));
        builder.AddComponentParameter(29, "ValueExpression", (Expression<Func<string>>)(() => loginModel.EmailAdres));
        builder.AddAttribute(30, "ChildContent", (RenderFragment)RenderEmailValidators);
        builder.CloseComponent();

        builder.OpenComponent<MpkTextBox>(40);
        builder.AddComponentParameter(41, "Name", "Login_TextBoxPassword");
        builder.AddComponentParameter(42, "AutoCompleteType", AutoCompleteType.CurrentPassword);
        // Passes the HTML type attribute so the browser masks the input.
        builder.AddComponentParameter(43, "Attributes", new Dictionary<string, object> { { "type", "password" } });
        builder.AddComponentParameter(44, "Placeholder", Lng.UserApp.UserSignInLoginSection.PasswordPlaceholder);
        builder.AddComponentParameter(45, "IconPt", (PtMaterialIcons?)PtMaterialIcons.Lock);
        builder.AddComponentParameter(46, "Class", "ptl-form-box-item");
        builder.AddComponentParameter(47, "Change",
            EventCallback.Factory.Create<string>(this, (string text) => OnLoginAnyTextBoxChange()));
        builder.AddComponentParameter(48, "Value", loginModel.Password);
        builder.AddComponentParameter(49, "ValueChanged",
            EventCallback.Factory.Create<string>(this, (string value) => { loginModel.Password = value; }));
        builder.AddComponentParameter(50, "ValueExpression", (Expression<Func<string>>)(() => loginModel.Password));
        builder.AddAttribute(51, "ChildContent", (RenderFragment)RenderPasswordValidators);
        builder.CloseComponent();

        builder.OpenComponent<MpkButton>(63);
        builder.AddComponentParameter(64, "Class", "mt-3");
        builder.AddComponentParameter(65, "Text", Lng.UserApp.UserSignInLoginSection.Button_SignIn);
        builder.AddComponentParameter(66, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
        builder.AddComponentParameter(67, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Submit);
        builder.AddComponentParameter(68, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnButtonSignInClick));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Renders nothing until the email contains "@". For example, "abc" gets no validators, while
    /// "abc@" gets the required and format validators, and the format validator then rejects it
    /// through IsValidEmail.
    /// </summary>
    private void RenderEmailValidators(RenderTreeBuilder builder)
    {
        if (!(loginModel.EmailAdres?.Contains("@") ?? false))
        {
            return;
        }

        builder.OpenComponent<RadzenRequiredValidator>(31);
        builder.AddComponentParameter(32, "Component", "Login_TextBoxEmail");
        builder.AddComponentParameter(33, "Text", Lng.App.Validations.RequiredFields);
        builder.CloseComponent();

        builder.OpenComponent<RadzenCustomValidator>(34);
        builder.AddComponentParameter(35, "Validator", (Func<bool>)(() => StringValidationExtension.IsValidEmail(loginModel.EmailAdres)));
        builder.AddComponentParameter(36, "Component", "Login_TextBoxEmail");
        builder.AddComponentParameter(37, "Text", Lng.App.Validations.IncorrectEmail);
        // This is always true here, because the text already contains "@".
        builder.AddComponentParameter(38, "Visible", !string.IsNullOrEmpty(loginModel.EmailAdres));
        builder.CloseComponent();
    }

    /// <summary>
    /// The password always has a required validator. The login error span is rendered after it.
    /// </summary>
    private void RenderPasswordValidators(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenRequiredValidator>(52);
        builder.AddComponentParameter(53, "Component", "Login_TextBoxPassword");
        builder.AddComponentParameter(54, "Text", Lng.App.Validations.RequiredFields);
        builder.CloseComponent();

        // Shows whichever text the last login or social handler set.
        if (CustomValidationIsActive)
        {
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "ptl-form-box-item");
            builder.AddAttribute(57, CssScope);
            builder.OpenElement(58, "span");
            builder.AddAttribute(59, "class", "rz-message rz-messages-error ");
            builder.AddAttribute(60, CssScope);
            builder.AddContent(61, CustomValidationText);
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    private void RenderLoginOptions(RenderTreeBuilder builder)
    {
        builder.OpenElement(70, "div");
        builder.AddAttribute(71, "class", "container-fluid");
        builder.AddAttribute(72, "style", "padding: 0 !important;");
        builder.AddAttribute(73, CssScope);

        builder.OpenElement(74, "div");
        builder.AddAttribute(75, "class", "row");
        builder.AddAttribute(76, CssScope);

        // Remember me column
        builder.OpenElement(77, "div");
        builder.AddAttribute(78, "class", "col-6 my-2");
        builder.AddAttribute(79, CssScope);
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "d-flex flex-column align-items-end ptl-remember-me-container");
        builder.AddAttribute(82, CssScope);
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "d-flex flex-row align-items-center justify-content-center ");
        builder.AddAttribute(85, CssScope);

        // Binds to RememberMe, so each toggle goes through its setter and its change hook.
        builder.OpenComponent<RadzenCheckBox<bool>>(86);
        builder.AddAttribute(87, "class", "ptl-checkbox");
        builder.AddComponentParameter(88, "Value", RememberMe);
        builder.AddComponentParameter(89, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, (bool value) => { RememberMe = value; }));
        builder.AddComponentParameter(90, "ValueExpression", (Expression<Func<bool>>)(() => RememberMe));
        builder.CloseComponent();

        builder.OpenElement(92, "span");
        builder.AddAttribute(93, "class", "ptl-checkbox-text");
        builder.AddAttribute(94, CssScope);
        builder.AddContent(95, Lng.UserApp.UserSignInLoginSection.RememberMe);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Forgot password column
        builder.OpenElement(97, "div");
        builder.AddAttribute(98, "class", "col-6 my-2");
        builder.AddAttribute(99, CssScope);
        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "d-flex align-items-start justify-content-start ptl-forgot-password");
        builder.AddAttribute(102, CssScope);
        builder.OpenElement(103, "span");
        builder.AddAttribute(104, "class", "ptg-text-link");
        // Opens the forgot-password modal and pushes its history entry.
        builder.AddAttribute(105, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IsModalForgotPasswordShow));
        builder.AddAttribute(106, CssScope);
        builder.AddContent(107, Lng.UserApp.UserSignInLoginSection.ForgotPassword);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderSocialLogin(RenderTreeBuilder builder)
    {
        // Built once and inserted on both sides of the separator text. CssScope is interpolated so
        // the raw markup also matches the scoped styles.
        string separatorLine = $"<div class=\"ptl-hr\" {CssScope}></div>";

        builder.OpenElement(108, "div");
        builder.AddAttribute(109, "class", "d-flex flex-row align-items-center justify-content-center ptl-content-login-separator");
        builder.AddAttribute(110, CssScope);
        builder.OpenElement(111, "div");
        builder.AddAttribute(112, "class", "d-flex flex-row align-items-center justify-content-center ptl-content-login-separator-content");
        builder.AddAttribute(113, CssScope);
        builder.AddMarkupContent(114, separatorLine);
        builder.OpenElement(115, "span");
        builder.AddAttribute(116, CssScope);
        builder.AddContent(117, Lng.UserApp.UserSignInLoginSection.SeparatorText);
        builder.CloseElement();
        builder.AddMarkupContent(118, separatorLine);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(119, "div");
        builder.AddAttribute(120, "class", "d-flex flex-column align-items-center justify-content-center ptl-content-login-social");
        builder.AddAttribute(121, CssScope);

        builder.OpenElement(122, "div");
        builder.AddAttribute(123, "class", "d-flex flex-row align-items-center justify-content-center");
        builder.AddAttribute(124, CssScope);
        builder.OpenComponent<MpkButton>(125);
        builder.AddComponentParameter(126, "ButtonType", (MpkButtonType?)MpkButtonType.Additional);
        builder.AddComponentParameter(127, "IconImage", "images/icons/googleIcon.png");
        // Starts the Google flow, which may leave the app.
        builder.AddComponentParameter(128, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, SignInWithGoogleClick));
        builder.CloseComponent();
        builder.CloseElement();

        // Rebuilt on every render so the consent component always receives the latest loaded
        // document HTML. Each entry combines a key, a title, the current text and the callback
        // that loads it.
        ConsentComponent.ConsentParameter[] consentParameters =
        {
            ConsentComponent.ConsentParameter.Create("TC", Lng.CommonApp.DialogTitleTermsAndConditions,
                ModalMpkTermsAndConditionsText, EventCallback.Factory.Create(this, OpenConsentSystemTermsAndConditions)),
            ConsentComponent.ConsentParameter.Create("PP", Lng.CommonApp.DialogTitlePrivacyPolicy,
                ModalMpkPrivacyPolicyText, EventCallback.Factory.Create(this, OpenConsentSystemPrivacyPolicy))
        };

        builder.OpenComponent<ConsentComponent>(130);
        builder.AddComponentParameter(131, "ReadOnly", true);
        builder.AddComponentParameter(132, "Class", "mt-3");
        builder.AddComponentParameter(133, "Text",
            LngExtensions.ToSolutionText(Lng.UserApp.UserSignInLoginSection.TermsAndConditionsAndPrivacyPolicy, SessionService.Brand));
        builder.AddComponentParameter(134, "Parameters", consentParameters);
        // Runs after the component is created and stores the instance that ResetModal and
        // ShowConsentModal use.
        builder.AddComponentReferenceCapture(135, component => consentComponent = (ConsentComponent)component);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderForgotPasswordModal(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MpkModal>(136);
        // Only active while CurrentModal is ForgotPassword. Closing it runs the same hide path as
        // the Cancel button.
        builder.AddComponentParameter(137, "IsActive", CurrentModal == ModalViews.ForgotPassword);
        builder.AddComponentParameter(138, "Class", "ptl-modal-forgot-password");
        builder.AddComponentParameter(139, "OnClose", EventCallback.Factory.Create(this, IsModalForgotPasswordHide));
        builder.AddComponentParameter(140, "Title", Lng.UserApp.ForgottenPasswordDialog.Title);
        builder.AddComponentParameter(141, "Type", MpkModal.ModalType.Center);
        builder.AddAttribute(142, "ChildContent", (RenderFragment)RenderForgotPasswordContent);
        builder.CloseComponent();
    }

    private void RenderForgotPasswordContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(143, "div");
        builder.AddAttribute(144, "class", "container");
        builder.AddAttribute(145, CssScope);
        builder.OpenElement(146, "div");
        builder.AddAttribute(147, "class", "row ptl-row-item");
        builder.AddAttribute(148, CssScope);
        builder.OpenElement(149, "div");
        builder.AddAttribute(150, "class", "col-12");
        builder.AddAttribute(151, CssScope);

        builder.OpenComponent<RadzenTemplateForm<ForgottenPasswordModel>>(152);
        builder.AddComponentParameter(153, "Data", forgotPasswordModel);
        // The form's model argument is not used. OnForgotPasswordApply reads forgotPasswordModel
        // directly.
        builder.AddComponentParameter(154, "Submit", EventCallback.Factory.Create<ForgottenPasswordModel>(this, OnForgotPasswordApply));
        builder.AddComponentParameter(155, "class", "ptg-radzen-form-hideValid");
        builder.AddAttribute(156, "ChildContent", (RenderFragment<EditContext>)(context => RenderForgotPasswordFields));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderForgotPasswordFields(RenderTreeBuilder builder)
    {
        builder.OpenElement(157, "div");
        builder.AddAttribute(158, "class", "d-flex flex-column align-items-center");
        builder.AddAttribute(159, "style", "max-width: 500px;");
        builder.AddAttribute(160, CssScope);

        builder.OpenComponent<RadzenLabel>(161);
        builder.AddComponentParameter(162, "Style", "margin-top: 5px; margin-bottom: 15px;");
        builder.AddComponentParameter(163, "Text", Lng.UserApp.ForgottenPasswordDialog.InfoText);
        builder.CloseComponent();

        builder.OpenComponent<RadzenTextBox>(165);
        builder.AddComponentParameter(166, "Name", "EmailField");
        // Locks the input while the reset request is running.
        builder.AddComponentParameter(167, "Disabled", isBusy);
        builder.AddComponentParameter(168, "Placeholder", Lng.UserApp.ForgottenPasswordDialog.EmailPlaceholder);
        builder.AddComponentParameter(169, "Style", "width: 80%");
        builder.AddComponentParameter(170, "Change", EventCallback.Factory.Create<string>(this, OnFormotPasswordModalEmailInputChange));
        builder.AddComponentParameter(171, "Value", forgotPasswordModel.Email);
        builder.AddComponentParameter(172, "ValueChanged",
            EventCallback.Factory.Create<string>(this, (string value) => { forgotPasswordModel.Email = value; }));
        builder.AddComponentParameter(173, "ValueExpression", (Expression<Func<string>>)(() => forgotPasswordModel.Email));
        builder.CloseComponent();

        builder.OpenComponent<RadzenRequiredValidator>(175);
        builder.AddComponentParameter(176, "Component", "EmailField");
        builder.AddComponentParameter(177, "Text", Lng.App.Validations.RequiredFields);
        builder.CloseComponent();

        // The format check is added only once something has been typed. An empty field is handled
        // by the required validator alone.
        if (!string.IsNullOrEmpty(forgotPasswordModel.Email))
        {
            builder.OpenComponent<RadzenCustomValidator>(178);
            builder.AddComponentParameter(179, "Validator", (Func<bool>)(() => StringValidationExtension.IsValidEmail(forgotPasswordModel.Email)));
            builder.AddComponentParameter(180, "Component", "EmailField");
            builder.AddComponentParameter(181, "Text", Lng.App.Validations.IncorrectEmail);
            builder.CloseComponent();
        }

        // Shows the not-found or mail-generation error from the last attempt.
        if (!string.IsNullOrEmpty(ForgotPasswordCustomErrorText))
        {
            builder.OpenElement(182, "span");
            builder.AddAttribute(183, "class", "ptg-text-validation-error");
            builder.AddAttribute(184, CssScope);
            builder.AddContent(185, ForgotPasswordCustomErrorText);
            builder.CloseElement();
        }

        builder.OpenElement(186, "div");
        builder.AddAttribute(187, "class", "d-flex justify-content-end flex-row ");
        builder.AddAttribute(188, "style", "margin-top: 20px; width: 100%;");
        builder.AddAttribute(189, CssScope);

        // Has no Click handler. As a submit button it triggers the form's Submit, and with it
        // validation.
        builder.OpenComponent<MpkButton>(190);
        builder.AddComponentParameter(191, "Text", Lng.UserApp.ForgottenPasswordDialog.Button_ResetPassword);
        builder.AddComponentParameter(192, "TextBusy", Lng.UserApp.ForgottenPasswordDialog.Button_ResetPassword);
        builder.AddComponentParameter(193, "IsBusy", isBusy);
        builder.AddComponentParameter(194, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Submit);
        builder.AddComponentParameter(195, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
        builder.AddComponentParameter(196, "Class", "me-3");
        builder.CloseComponent();

        // Cancel uses the same hide path as closing the modal, so it also goes back in history.
        builder.OpenComponent<MpkButton>(198);
        builder.AddComponentParameter(199, "Text", Lng.UserApp.ForgottenPasswordDialog.Button_Cancel);
        builder.AddComponentParameter(200, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, IsModalForgotPasswordHide));
        builder.AddComponentParameter(201, "Disabled", isBusy);
        builder.AddComponentParameter(202, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderForgotPasswordErrorModal(RenderTreeBuilder builder)
    {
        // Active only while CurrentModal is ForgotPasswordError. Its close button goes back one
        // history entry.
        builder.OpenComponent<MpkErrorModal>(204);
        builder.AddComponentParameter(205, "IsActive", CurrentModal == ModalViews.ForgotPasswordError);
        builder.AddComponentParameter(206, "Class", "ptl-modal-forgot-password");
        builder.AddComponentParameter(207, "OnClose", EventCallback.Factory.Create(this, IsModalForgotPasswordErrorHide));
        builder.AddComponentParameter(208, "Title", Lng.UserApp.UserSignInLoginSection.ForgotPassword_ErrorTitle);
        builder.AddComponentParameter(209, "Message", Lng.UserApp.UserSignInLoginSection.ForgotPassword_ErrorMessage);
        builder.AddComponentParameter(210, "ButtonCloseText", Lng.UserApp.UserSignInLoginSection.ForgotPassword_ButtonOk);
        builder.CloseComponent();
    }

    private void RenderForgotPasswordSuccessModal(RenderTreeBuilder builder)
    {
        // Active only while CurrentModal is ForgotPasswordSuccess.
        builder.OpenComponent<MpkModal>(212);
        builder.AddComponentParameter(213, "IsActive", CurrentModal == ModalViews.ForgotPasswordSuccess);
        builder.AddComponentParameter(214, "Class", "ptl-modal-forgot-password");
        builder.AddComponentParameter(215, "OnClose", EventCallback.Factory.Create(this, IsModalForgotPasswordSuccessHide));
        builder.AddComponentParameter(216, "Title", Lng.UserApp.UserSignInLoginSection.ForgotPassword_SuccessTitle);
        builder.AddComponentParameter(217, "Type", MpkModal.ModalType.Center);
        builder.AddAttribute(218, "ChildContent", (RenderFragment)RenderForgotPasswordSuccessContent);
        builder.CloseComponent();
    }

    private void RenderForgotPasswordSuccessContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(219, "div");
        builder.AddAttribute(220, "class", "container");
        builder.AddAttribute(221, CssScope);
        builder.OpenElement(222, "div");
        builder.AddAttribute(223, "class", "row ptl-row-item");
        builder.AddAttribute(224, CssScope);
        builder.OpenElement(225, "div");
        builder.AddAttribute(226, "class", "col-12");
        builder.AddAttribute(227, CssScope);
        builder.OpenElement(228, "div");
        builder.AddAttribute(229, "class", "d-flex flex-column");
        builder.AddAttribute(230, CssScope);

        builder.OpenElement(231, "span");
        builder.AddAttribute(232, CssScope);
        builder.AddContent(233, Lng.UserApp.UserSignInLoginSection.ForgotPassword_SuccessMessage);
        builder.CloseElement();

        // A plain button type, so the click only closes the modal and submits nothing.
        builder.OpenComponent<MpkButton>(235);
        builder.AddComponentParameter(236, "Class", "");
        builder.AddComponentParameter(237, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
        builder.AddComponentParameter(238, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Button);
        builder.AddComponentParameter(239, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, IsModalForgotPasswordSuccessHide));
        builder.AddComponentParameter(240, "Text", Lng.UserApp.UserSignInLoginSection.ForgotPassword_ButtonOk);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion
}
