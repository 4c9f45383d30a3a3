/*
 * Drives a Blazor account-settings modal with five views: edit nick, phone, email and password,
 * and delete the account; it also unlinks a linked Google account. Each view is tracked in
 * CurrentModal. Opening a view pushes a URL postfix onto browser history, and closing it steps
 * history back one entry. Save handlers set IsBusy, force a render, call UserApiService with the
 * current user's document link, uid and brand, pass the returned user to SessionService.UserChange
 * and rebuild the form models from SessionService.User. Failures are logged, switch to the
 * UpdateError view with a localized message and await ResetUser. A successful delete opens a
 * success view, and closing it clears the session user and redirects home.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using DorroLor.Communication;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using Radzen;
using Radzen.Blazor;


namespace LorlaRa.Client.Pages.Users.Components;

public partial class UserAccountModal : ComponentBase
{
    #region identify DOM UI elements for the HTML Forms and Inputs

    /// <summary>
    /// Radzen form components, one per form model type declared below, so each view's form can be
    /// reached from code.
    /// </summary>
    public RadzenTemplateForm<FormChangeUserNickModel> refFieldUserNick;
    public RadzenTemplateForm<FormChangeUserPhoneModel> refFieldUserPhone;
    public RadzenTemplateForm<FormChangeUserEmailModel> refFieldUserEmail;
    public RadzenTemplateForm<FormChangeUserPasswordModel> refFieldUserPassword;
    public RadzenTemplateForm<FormDeleteUserModel> refFieldUserDelete;

    #endregion identify DOM UI elements for the HTML Forms and Inputs

    #region Services

    /// <summary>
    /// Shared session state read by every handler: the signed-in user, the language services,
    /// logging and the base page used for redirects.
    /// </summary>
    [Inject]
    [NotNull]
    public SessionService SessionService { get; set; }

    /// <summary>
    /// Resolved from SessionService on every access, so it always follows the session's current
    /// language service.
    /// </summary>
    private LngService Lng => this.SessionService.Lng;
    [NotNull]
    private LngCommonService LngCommon => this.SessionService.LngCommon;

    [Inject]
    [NotNull]
    public NavigationService NavigationService { get; set; }

    /// <summary>
    /// Performs every account change made here; each call receives the current user's DocumentLink,
    /// Uid and Brand.
    /// </summary>
    [Inject]
    [NotNull]
    private UserApiService UserApiService { get; set; }

    [Inject]
    [NotNull]
    private SocialApiService SocialApiService { get; set; }

    [Inject]
    [NotNull]
    protected BrowserHelperService BrowserHelperService { get; set; }

    #endregion Services

    #region Models
    /// <summary>
    /// Models bound to the five forms; RefreshAllForms replaces them with new instances, which
    /// discards any unsaved input.
    /// </summary>
    private FormChangeUserNickModel FieldUserNick { get; set; }
    private FormChangeUserPhoneModel FieldUserPhone { get; set; }
    private FormChangeUserEmailModel FieldUserEmail { get; set; }
    private FormChangeUserPasswordModel FieldUserPassword { get; set; }
    private FormDeleteUserModel FieldUserDelete { get; set; }

    /// <summary>
    /// Set to true before each API call and back to false in the handler's finally block, so a
    /// progress indicator can show while the request runs.
    /// </summary>
    private bool IsBusy { get; set; } = false;
    /// <summary>
    /// Message for the error view; every error path sets it together with CurrentModal =
    /// UpdateError.
    /// </summary>
    public string ModalUpdateErrorInfoText { get; set; }

    /// <summary>
    /// Public, so other code can set it; in this class it is read only by OnUpdateErrorModalClose,
    /// which then also redirects to the home page.
    /// </summary>
    public bool IsUserResetException { get; set; } = false;

    #endregion Models


    #region Fields
    /// <summary>
    /// Which view is open, with None meaning no view. Save handlers treat UpdateError as a flag:
    /// they keep an error already shown instead of replacing it, and they skip the closing step in
    /// finally.
    /// </summary>
    protected ModalViews CurrentModal { get; set; } = ModalViews.None;

    /// <summary>
    /// Maps a view to the suffix pushed onto browser history, e.g. EditUserEmail gives "/email" and
    /// None gives an empty string; an unlisted value throws ArgumentOutOfRangeException, so a new
    /// ModalViews member needs a case here before it can be shown.
    /// </summary>
    protected string GetPostfix(ModalViews mv) => mv switch
    {
        ModalViews.None => "",
        // Edit a user value in the account
        ModalViews.EditUserNick => "/nick",
        ModalViews.EditUserPhone => "/phone",
        ModalViews.EditUserEmail => "/email",
        ModalViews.EditUserPassword => "/pass",
        ModalViews.DeleteUser => "/delete",
        ModalViews.DeleteUserSuccess => "/delete-success",
        ModalViews.UpdateError => "/error",
        _ => throw new ArgumentOutOfRangeException(nameof(mv), mv, null)
    };

    // Method for first load and after one updated of SessionService.User
    private void RefreshAllForms()
    {
        // Reads SessionService.User without a null check, so callers must only run this when a
        // user is loaded, as OnParametersSetAsync ensures.
        FieldUserNick = new FormChangeUserNickModel()
        {
            Nick = SessionService.User.Nick
        };
        FieldUserPhone = new FormChangeUserPhoneModel()
        {
            Phone = SessionService.User.Phone
        };
        // Only the current address is seeded; the save handler sends NewEmail, which starts empty
        // on each refresh.
        FieldUserEmail = new FormChangeUserEmailModel()
        {
            CurrentEmail = SessionService.User.Email
        };
        // Password and delete forms start blank, so nothing typed in them survives a close or a
        // successful save.
        FieldUserPassword = new FormChangeUserPasswordModel();
        FieldUserDelete = new FormDeleteUserModel();
    }

    /// <summary>
    /// Returns to no open view with fresh forms, but unlike the per-view close handlers it does not
    /// step browser history back.
    /// </summary>
    public async void ResetModalView()
    {
        RefreshAllForms();
        CurrentModal = ModalViews.None;
        // InvokeAsync runs the render on the renderer's context, so this works when called from
        // outside a Blazor event.
        await InvokeAsync(StateHasChanged);
    }

    #endregion

    #region BasicMethods

    protected override async Task OnParametersSetAsync()
    {
        // Runs on first load and again whenever the parent passes parameters, so the forms are
        // rebuilt from SessionService.User each time; with no user loaded they keep their previous
        // values.
        if (SessionService.User != null)
        {
            RefreshAllForms();
        }

        await base.OnParametersSetAsync();
    }

    #endregion

    #region EventMethods

    private async Task OnUpdateErrorModalClose()
    {
        try
        {
            // Cleared before the history step, so the render that follows shows no modal.
            CurrentModal = ModalViews.None;
            // Going back one entry undoes the "/error" entry pushed when the error view opened.
            await NavigationService.NativeBack("UserAccountModal.OnUpdateErrorModalClose_2", 1);
            StateHasChanged();
            // The redirect happens only after the modal is closed and history has stepped back.
            if (IsUserResetException)
                await SessionService.ReferenceBasePage.RedirectToHomePage("UserAccountModal.OnUpdateErrorModalClose_1");
        }
        catch (Exception e)
        {
            SessionService.SendLogError("UserAccountModal.OnUpdateErrorModalClose -> throw an unexpected exception.", e);
            // Rethrown after logging, so the caller still sees the failure.
            throw;
        }
    }

    private async Task OnUserNickModalShow()
    {
        // Sets the view first, so GetPostfix returns "/nick" for the history entry.
        CurrentModal = ModalViews.EditUserNick;
        await NavigationService.PushState("UserAccountModal.OnUserNickModalShow_1", GetPostfix(CurrentModal));

        await InvokeAsync(StateHasChanged);
    }

    private async Task OnUserNickModalClose()
    {
        // Rebuilding the forms discards an unsaved nick before the view closes; the history step
        // then removes the "/nick" entry.
        RefreshAllForms();
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("UserAccountModal.OnUserNickModalClose_1", 1);
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Saves the nick. The finally block runs the close handler, including after a catch returns,
    /// unless an error view has opened, which then stays on screen.
    /// </summary>
    private async Task OnUserNickSaveValid(FormChangeUserNickModel args)
    {
        try
        {
            // Stays true until the finally block, whichever path the save takes.
            IsBusy = true;

            await InvokeAsync(StateHasChanged);
            // The short delay yields after the render request, so the busy state can paint before
            // the API call starts.
            await Task.Delay(2);

            // Returns the updated user, which is only applied through SessionService.UserChange
            // below.
            var resultUser = await UserApiService.UpdateUserNick(SessionService.User.DocumentLink,
                args.Nick, SessionService.User.Uid, SessionService.User.Brand);

            // Eliminamos errores de distintas sesiones de un mismo dispositivo
            if (!await SessionService.UserChange(resultUser))
            {
                // The view is switched before PushState, so the pushed suffix is "/error"; because
                // CurrentModal is now UpdateError, the finally block leaves the error view open.
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserNickSaveValid_1", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                await ResetUser();
                return;
            }

            // Forms are rebuilt from the user that UserChange has just accepted.
            RefreshAllForms();
        }
        catch (MpkRestException ex)
        {
            SessionService.SendLogError("UserAccountModal.OnUserNickSaveValid_1 -> throw an unexpected exception.", ex);
            // The guard keeps an error view that is already open, with its message, instead of
            // pushing a second "/error" entry.
            if (CurrentModal != ModalViews.UpdateError)
            {
                // A concurrency failure gets its own message; every other REST error code gets the
                // generic one.
                if (ex.Code == ErrorCode.Concurrency)
                {
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_ConcurrencyCheck;
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.OnUserNickSaveValid_2", GetPostfix(CurrentModal));
                }
                else if (CurrentModal != ModalViews.UpdateError)
                {
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.OnUserNickSaveValid_3", GetPostfix(CurrentModal));
                }
            }
            // Runs for every REST failure, whether or not a new error view was opened.
            await ResetUser();
            return;
        }
        catch (Exception ex)
        {
            // Any other exception, including one thrown while showing an earlier error, ends here
            // with the generic message.
            SessionService.SendLogError("UserAccountModal.OnUserNickSaveValid_2 -> throw an unexpected exception.", ex);
            if (CurrentModal != ModalViews.UpdateError)
            {
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserNickSaveValid_4", GetPostfix(CurrentModal));
            }
            await ResetUser();
            return;
        }
        finally
        {
            // Example: after a successful save CurrentModal is still EditUserNick, so the close
            // runs, rebuilding the forms, setting None and stepping back past "/nick". After a
            // failure it is UpdateError, so history holds "/nick" then "/error" and the error view
            // stays open.
            if (CurrentModal != ModalViews.UpdateError) await OnUserNickModalClose();
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
            // Gives the final render a moment to complete before the handler returns.
            await Task.Delay(2);
        }
    }

    /// <summary>
    /// An invalid submit does nothing here; the view stays open with the entered values.
    /// </summary>
    private async Task OnUserNickSaveInvalid(FormInvalidSubmitEventArgs args)
    {
    }

    private async Task OnUserPhoneModalShow()
    {
        // Sets the phone view, whose history suffix is "/phone".
        CurrentModal = ModalViews.EditUserPhone;
        await NavigationService.PushState("UserAccountModal.OnUserPhoneModalShow_1", GetPostfix(CurrentModal));

        await InvokeAsync(StateHasChanged);
    }

    private async Task OnUserPhoneModalClose()
    {
        // Discards unsaved phone input, then removes the "/phone" history entry.
        RefreshAllForms();
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("UserAccountModal.OnUserPhoneModalClose_1", 1);
        await InvokeAsync(StateHasChanged);
    }

    private async Task OnUserPhoneSaveValid(FormChangeUserPhoneModel args)
    {
        try
        {
            // Same busy-render-delay sequence as the nick save, so the indicator paints before the
            // request.
            IsBusy = true;

            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);


            // Sends the phone number typed into the form; the API returns the updated user.
            var resultUser = await UserApiService.UpdateUserPhone(SessionService.User.DocumentLink,
                args.Phone, SessionService.User.Uid, SessionService.User.Brand);

            // Eliminamos errores de distintas sesiones de un mismo dispositivo
            if (!await SessionService.UserChange(resultUser))
            {
                // A rejected user change opens the error view and resets the user.
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserPhoneSaveValid_1", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                await ResetUser();
                return;
            }

            RefreshAllForms();
        }
        catch (MpkRestException ex)
        {
            SessionService.SendLogError("UserAccountModal.OnUserPhoneSaveValid_1 -> throw an unexpected exception.", ex);
            // A phone already in use shows its own message, and in this branch ResetUser is not
            // called, so the session user is left unchanged.
            if (ex.Code == ErrorCode.PhoneExists)
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserPhoneSaveValid_2", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_ExistsPhone;
            }
            else if (ex.Code == ErrorCode.Concurrency)
            {
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_ConcurrencyCheck;
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserPhoneSaveValid_3", GetPostfix(CurrentModal));
                await ResetUser();
            }
            else
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserPhoneSaveValid_4", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                await ResetUser();
            }

            // This catch has no UpdateError guard, so each branch pushes a new "/error" entry.
            return;
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("UserAccountModal.OnUserPhoneSaveValid_2 -> throw an unexpected exception.", ex);

            // Only opens the error view if none is open yet; ResetUser runs either way.
            if (CurrentModal != ModalViews.UpdateError)
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserPhoneSaveValid_5", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
            }
            await ResetUser();
            return;
        }
        finally
        {
            // On success this closes the phone view and steps back past "/phone"; on any error the
            // error view remains.
            if (CurrentModal != ModalViews.UpdateError) await OnUserPhoneModalClose();
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);
        }
    }

    private async Task OnUserPhoneSaveInvalid(FormInvalidSubmitEventArgs args)
    {
    }

    /// <summary>
    /// Sets the email view, whose history suffix is "/email".
    /// </summary>
    private async Task OnUserEmailModalShow()
    {
        CurrentModal = ModalViews.EditUserEmail;
        await NavigationService.PushState("UserAccountModal.OnUserEmailModalShow_1", GetPostfix(CurrentModal));

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Discards unsaved email input, then removes the "/email" history entry.
    /// </summary>
    private async Task OnUserEmailModalClose()
    {
        RefreshAllForms();
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("UserAccountModal.OnUserEmailModalClose_1", 1);
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Same flow as the phone save, with EmailExists taking the place of PhoneExists.
    /// </summary>
    private async Task OnUserEmailSaveValid(FormChangeUserEmailModel args)
    {
        try
        {
            IsBusy = true;

            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);

            // Sends NewEmail, not the CurrentEmail shown in the form.
            var resultUser = await UserApiService.UpdateUserEmail(SessionService.User.DocumentLink,
                args.NewEmail, SessionService.User.Uid, SessionService.User.Brand);

            // Eliminamos errores de distintas sesiones de un mismo dispositivo
            if (!await SessionService.UserChange(resultUser))
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserEmailSaveValid_1", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                await ResetUser();
                return;
            }

            RefreshAllForms();
        }
        catch (MpkRestException ex)
        {
            SessionService.SendLogError("UserAccountModal.OnUserEmailSaveValid_1 -> throw an unexpected exception.", ex);
            // An address already in use shows its own message and, unlike the other branches here,
            // does not await ResetUser.
            if (ex.Code == ErrorCode.EmailExists)
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserEmailSaveValid_2", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_ExistsEmail;
            }
            else if (ex.Code == ErrorCode.Concurrency)
            {
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_ConcurrencyCheck;
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserEmailSaveValid_3", GetPostfix(CurrentModal));
                await ResetUser();
            }
            else
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserEmailSaveValid_4", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                await ResetUser();
            }

            // Returning from the catch still runs finally, which sees UpdateError and leaves the
            // error view open.
            return;
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("UserAccountModal.OnUserEmailSaveValid_2 -> throw an unexpected exception.", ex);

            if (CurrentModal != ModalViews.UpdateError)
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserEmailSaveValid_5", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
            }
            await ResetUser();
            return;
        }
        finally
        {
            // Only a successful save reaches the close step, which rebuilds the forms and steps
            // back past "/email".
            if (CurrentModal != ModalViews.UpdateError) await OnUserEmailModalClose();
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);
        }
    }

    private async Task OnUserEmailSaveInvalid(FormInvalidSubmitEventArgs args)
    {
    }

    /// <summary>
    /// Sets the password view, whose history suffix is "/pass".
    /// </summary>
    private async Task OnUserPasswordModalShow()
    {
        CurrentModal = ModalViews.EditUserPassword;
        await NavigationService.PushState("UserAccountModal.OnUserPasswordModalShow_1", GetPostfix(CurrentModal));

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Clears any typed password by rebuilding the forms, then steps back past "/pass".
    /// </summary>
    private async Task OnUserPasswordModalClose()
    {
        RefreshAllForms();
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("UserAccountModal.OnUserPasswordModalClose_1", 1);
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Sets or changes the password through one form. The finally block closes the password view
    /// and rebuilds the forms, unless an error view has opened.
    /// </summary>
    private async Task OnUserPasswordChangeOrSetValid(FormChangeUserPasswordModel args)
    {
        try
        {
            IsBusy = true;

            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);

            // Hashed with PasswordHasher before any call, so args.Password itself is never passed
            // to the API.
            var newHashPassword = PasswordHasher.HashPassword(args.Password);
            MpkAppUser resultUser = null;

            // A recorded last change date selects UpdateUserPassword; with no date,
            // SetUserPassword is used instead.
            if (SessionService.User.DatePasswordLastChange.HasValue)
                resultUser = await UserApiService.UpdateUserPassword(SessionService.User.DocumentLink,
                    newHashPassword, SessionService.User.Uid, SessionService.User.Brand);
            else resultUser = await UserApiService.SetUserPassword(SessionService.User.DocumentLink,
                newHashPassword, SessionService.User.Uid, SessionService.User.Brand);

            // Eliminamos errores de distintas sesiones de un mismo dispositivo
            if (!await SessionService.UserChange(resultUser))
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserPasswordChangeOrSetValid_1", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                await ResetUser();
                return;
            }

            // Rebuilt from the new user, so DatePasswordLastChange now reflects the result of this
            // save.
            RefreshAllForms();
        }
        catch (MpkRestException ex)
        {
            SessionService.SendLogError("UserAccountModal.OnUserPasswordChangeOrSetValid_1 -> throw an unexpected exception.", ex);
            // Same guard as in the other handlers: an open error view keeps its message.
            if (CurrentModal != ModalViews.UpdateError)
            {
                if (ex.Code == ErrorCode.Concurrency)
                {
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_ConcurrencyCheck;
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.OnUserPasswordChangeOrSetValid_2", GetPostfix(CurrentModal));
                }
                else
                {
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.OnUserPasswordChangeOrSetValid_3", GetPostfix(CurrentModal));
                }
            }
            await ResetUser();
            return;
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("UserAccountModal.OnUserPasswordChangeOrSetValid_2 -> throw an unexpected exception.", ex);
            if (CurrentModal != ModalViews.UpdateError)
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserPasswordChangeOrSetValid_4", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
            }

            await ResetUser();
            return;
        }
        finally
        {
            // The close also empties the password form, so the typed password is not kept after a
            // successful save.
            if (CurrentModal != ModalViews.UpdateError) await OnUserPasswordModalClose();
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);
        }
    }

    private async Task OnUserPasswordChangeOrSetInvalid(FormInvalidSubmitEventArgs args)
    {
    }

    /// <summary>
    /// Sets the delete view, whose history suffix is "/delete".
    /// </summary>
    private async Task OnUserDeleteModalShow()
    {
        CurrentModal = ModalViews.DeleteUser;
        await NavigationService.PushState("UserAccountModal.OnUserDeleteModalShow_1", GetPostfix(CurrentModal));

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Also called from the failure paths of OnUserDeleteValid, where it sets CurrentModal to None
    /// and steps history back one entry after "/error" was pushed.
    /// </summary>
    private async Task OnUserDeleteModalClose()
    {
        RefreshAllForms();
        CurrentModal = ModalViews.None;
        await NavigationService.NativeBack("UserAccountModal.OnUserDeleteModalClose_1", 1);
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Unlike the other save handlers, the finally block here does not close the view; each branch
    /// manages the view itself.
    /// </summary>
    private async Task OnUserDeleteValid(FormDeleteUserModel args)
    {
        try
        {
            IsBusy = true;

            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);

            var result = await UserApiService.DeleteUser(SessionService.User.DocumentLink,
                SessionService.User.Uid, SessionService.User.Brand);

            // Only an explicit true counts as success; false goes to the error branch.
            if (result == true)
            {
                // The success view is pushed on top of "/delete", so history then holds "/delete"
                // and "/delete-success".
                await OnUserDeleteSuccessModalShow();
            }
            else
            {
                // Sequence: view set to UpdateError, "/error" pushed, then OnUserDeleteModalClose
                // resets CurrentModal to None and steps back one entry, then ResetUser.
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserDeleteValid_1", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                await OnUserDeleteModalClose();
                await ResetUser();
            }
        }
        catch (MpkRestException ex)
        {
            SessionService.SendLogError("UserAccountModal.OnUserDeleteValid_1 -> throw an unexpected exception.", ex);
            if (CurrentModal != ModalViews.UpdateError)
            {
                if (ex.Code == ErrorCode.Concurrency)
                {
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_ConcurrencyCheck;
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.OnUserDeleteValid_2", GetPostfix(CurrentModal));
                }
                else
                {
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.OnUserDeleteValid_3", GetPostfix(CurrentModal));
                }
            }
            // Runs after the error view is set, so CurrentModal ends as None, as in the
            // false-result branch.
            await OnUserDeleteModalClose();
            await ResetUser();
            return;
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("UserAccountModal.OnUserDeleteValid_2 -> throw an unexpected exception.", ex);
            if (CurrentModal != ModalViews.UpdateError)
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.OnUserDeleteValid_4", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
            }
            await OnUserDeleteModalClose();
            await ResetUser();
            return;
        }
        finally
        {
            // Only resets the busy state; the view is already decided by the branch that ran.
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);
        }
    }

    private async Task OnUserDeleteInvalid(FormInvalidSubmitEventArgs args)
    {
    }

    /// <summary>
    /// Sets the success view, whose history suffix is "/delete-success".
    /// </summary>
    private async Task OnUserDeleteSuccessModalShow()
    {
        CurrentModal = ModalViews.DeleteUserSuccess;
        await NavigationService.PushState("UserAccountModal.OnUserDeleteSuccessModalShow_1", GetPostfix(CurrentModal));

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Order matters: the view is closed and history stepped back before UserClear empties the
    /// session user and the base page redirects home.
    /// </summary>
    private async Task OnUserDeleteSuccessModalClose()
    {
        try
        {
            IsBusy = true;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);

            CurrentModal = ModalViews.None;
            await NavigationService.NativeBack("UserAccountModal.OnUserDeleteSuccessModalClose_1", 1);

            // Clearing the user here means RefreshAllForms must not run afterwards, because it
            // reads SessionService.User.
            await SessionService.UserClear();
            await SessionService.ReferenceBasePage.RedirectToHomePage("UserAccountModal.OnUserDeleteSuccessModalClose_1");
        }
        catch (Exception e)
        {
            SessionService.SendLogError("UserAccountModal.OnUserDeleteSuccessModalClose -> throw an unexpected exception.", e);
            // If any step fails, the handler falls back to navigating straight to the
            // application's base URI.
            NavigationService.NavigateTo(NavigationService.BaseUri.ToString(), "UserAccountModal.OnUserDeleteSuccessModalClose_2", true, false);
        }
    }

    /// <summary>
    /// Has no view of its own; the finally block always calls OnUserPasswordModalClose, which
    /// rebuilds the forms, sets CurrentModal to None even after an error view was set, and steps
    /// history back one entry.
    /// </summary>
    private async Task UnlinkGoogle()
    {
        try
        {
            IsBusy = true;

            // Delay para poder mostrar el ProgressBar
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);

            // Returns the user with the Google link removed, which goes through UserChange like
            // the other updates.
            var resultUser = await UserApiService.UnlinkGoogleAccount(SessionService.User.DocumentLink,
                SessionService.User.Uid, SessionService.User.Brand);

            // Eliminamos errores de distintas sesiones de un mismo dispositivo
            if (!await SessionService.UserChange(resultUser))
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.UnlinkGoogle_1", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                await ResetUser();
                return;
            }

            // Rebuilds the forms from the changed user.
            RefreshAllForms();
        }
        catch (MpkRestException ex)
        {
            SessionService.SendLogError("UserAccountModal.UnlinkGoogle_1 -> throw an unexpected exception.", ex);
            // Same Concurrency versus generic split as the nick and password handlers.
            if (CurrentModal != ModalViews.UpdateError)
            {
                if (ex.Code == ErrorCode.Concurrency)
                {
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_ConcurrencyCheck;
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.UnlinkGoogle_2", GetPostfix(CurrentModal));
                }
                else
                {
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.UnlinkGoogle_3", GetPostfix(CurrentModal));
                }
            }
            await ResetUser();
            return;
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("UserAccountModal.UnlinkGoogle_2 -> throw an unexpected exception.", ex);
            if (CurrentModal != ModalViews.UpdateError)
            {
                CurrentModal = ModalViews.UpdateError;
                await NavigationService.PushState("UserAccountModal.UnlinkGoogle_4", GetPostfix(CurrentModal));
                ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
            }
            // ResetUser runs for any failure, whether or not a new error view was opened.
            await ResetUser();
            return;
        }
        finally
        {
            // Runs on both success and failure, before IsBusy is cleared.
            await OnUserPasswordModalClose();
            IsBusy = false;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(2);
        }
    }
    #endregion EventMethods
}
