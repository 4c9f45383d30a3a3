/*
 * Sets a new password, either through a reset token or for the signed-in user, depending on the
 * mode in the settings. ShowModal creates a result object, passes it with the settings as dialog
 * parameters, waits for the dialog to close and returns that same object. OnApply fills the result
 * with success or an exception before closing. Passwords are hashed with PasswordHasher before any
 * API call.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorlaRa.Client.Pages.Users.Components;

public partial class ChangePasswordDialog
{
    #region Fields

    /// <summary>
    /// Bound to the form's password fields; created in OnInitialized.
    /// </summary>
    private TempPasswordModel model;

    /// <summary>
    /// True while OnApply runs and reset in its finally block.
    /// </summary>
    private bool isBusy;

    #endregion


    #region Props

    [Inject]
    private DialogService DialogService { get; set; }

    [Inject]
    private NotificationService NotificationService { get; set; }


    [Inject]
    public SessionService SessionService { get; set; }

    private LngService Lng => SessionService.Lng;

    private LngCommonService LngCommon => SessionService.LngCommon;


    [Inject]
    private UserApiService UserApiService { get; set; }


    /// <summary>
    /// Shared with the ShowModal caller, who reads Success or Exception after the dialog closes.
    /// </summary>
    [Parameter]
    public ChangePasswordDialogResult Result { get; set; }

    /// <summary>
    /// The property name must match the "Settigns" key used in ShowModal, or the settings are never
    /// bound.
    /// </summary>
    [Parameter]
    public ChangePasswordDialogSettings Settigns { get; set; }

    #endregion


    #region Life Cycle

    /// <summary>
    /// Reading Settigns.Mode throws when no settings were passed; the error is logged and rethrown.
    /// </summary>
    protected override void OnInitialized()
    {
        try {
            model = new TempPasswordModel();

            var mode = Settigns.Mode;

            base.OnInitialized();
        } catch (Exception ex) {
            var errorMessage = $"ChangePasswordDialog.OnInitialized -> throw an unexpected exception.";
            SessionService.SendLogError(errorMessage, ex, "OnInitialized");
            throw;
        }
    }

    #endregion


    #region Callback Methods

    /// <summary>
    /// An Unset mode updates nothing and only closes the dialog. On failure the exception goes into
    /// Result and the dialog still closes, so callers must check both fields.
    /// </summary>
    public async Task OnApply()
    {
        isBusy = true;
        try {
            // RESET PASSWORD
            if (Settigns.Mode == ComponentMode.Reset) {
                var success = await UserApiService.UpdateUserPasswordByResetToken(Settigns.ResetToken, PasswordHasher.HashPassword(model.Password), SessionService.Brand);
                Result.Success = success;
            }
            // CHANGE PASSWORD
            else if (Settigns.Mode == ComponentMode.Change) {
                var user = await UserApiService.UpdateUserPassword(SessionService.User.DocumentLink, PasswordHasher.HashPassword(model.Password), SessionService.User.Uid, SessionService.User.Brand);
                // Success reflects whether the session accepted the updated user, not only the API
                // call.
                Result.Success = await SessionService.UserChange(user);
            }

            DialogService.Close();
        } catch (Exception ex) {
            SessionService.SendLogError("ChangePasswordDialog.OnApply -> throw an unexpected exception.", ex, "OnApply");
            Result.Exception = ex;
            DialogService.Close();
        } finally {
            isBusy = false;

            await InvokeAsync(StateHasChanged);
        }
    }

    private void OnClose()
    {
        DialogService.Close();
    }

    #endregion


    #region Functions

    /// <summary>
    /// The value returned by OpenAsync is discarded; the caller's answer is the result object the
    /// dialog mutated.
    /// </summary>
    public static async Task<ChangePasswordDialogResult> ShowModal(DialogService dialogService, ChangePasswordDialogSettings settings, string title)
    {
        var result = new ChangePasswordDialogResult();

        _ = await dialogService.OpenAsync<ChangePasswordDialog>(title, new Dictionary<string, object> { { "Settigns", settings }, { "Result", result } },
            new DialogOptions() { Width = "700px", Height = "auto", AutoFocusFirstElement = true, CloseDialogOnOverlayClick = false, Draggable = true }
            );

        return result;
    }

    /// <summary>
    /// A blank current password is invalid; otherwise its hash must equal the session user's stored
    /// hash, and a missing user gives false.
    /// </summary>
    private bool IsCurrentPasswordValid() => !string.IsNullOrWhiteSpace(model.PasswordCurrent) && PasswordHasher.HashPassword(model?.PasswordCurrent) == SessionService.User?.PasswordHash;

    /// <summary>
    /// Both new password fields must be non-blank and exactly equal.
    /// </summary>
    private bool IsNewPasswordThisSame() => !string.IsNullOrWhiteSpace(model.Password) && !string.IsNullOrWhiteSpace(model.PasswordConfirm) && model.Password == model.PasswordConfirm;

    #endregion


    #region Nested Types

    private class TempPasswordModel
    {
        public string PasswordCurrent { get; set; }

        public string Password { get; set; }

        public string PasswordConfirm { get; set; }
    }

    public enum ComponentMode
    {
        Unset = 0,
        Change = 1,
        Reset = 2,
    }

    #endregion
}
