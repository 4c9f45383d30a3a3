/*
 * Collects an email address and asks the user API to create a password reset token. The outcome is
 * written into a ForgottenPasswordDialogResult supplied by the caller. The dialog runs either
 * inside a Radzen DialogService dialog opened by ShowModal, where it closes itself, or embedded
 * with an OnClose callback that receives the result instead. A non-empty customErrorText blocks
 * OnApply until the email input changes again.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.Extensions;
using MelnoLia.CosmosDb.Model.Texts;
using Radzen;
using Radzen.Blazor;

namespace LorlaRa.Client.Pages.Users.Components
{
    /// <summary>
    /// Mutated in place by the dialog. EmailSend becomes true only after a successful token
    /// creation, and Exception holds any unexpected error from OnApply.
    /// </summary>
    public class ForgottenPasswordDialogResult
    {
        public bool EmailSend { get; set; } = default!;
        public Exception Exception { get; set; } = default!;
    }




    public partial class ForgottenPasswordDialog
    {
        [Parameter] public ForgottenPasswordDialogResult Result { get; set; } = default!;
        /// <summary>
        /// A null value means the dialog is hosted by DialogService and must close itself. A
        /// non-null value hands control to the embedding parent.
        /// </summary>
        [Parameter] public EventCallback<ForgottenPasswordDialogResult>? OnClose { get; set; }

        [Inject] private UserApiService UserApiService { get; set; } = default!;
        [Inject] private DialogService DialogService { get; set; } = default!;
        [Inject] private NotificationService NotificationService { get; set; } = default!;
        [Inject] public SessionService SessionService { get; set; } = default!;

        #region Lng
        private LngService Lng => SessionService.Lng;
        private LngCommonService LngCommon => SessionService.LngCommon;
        #endregion

        #region Model
        public class ForgottenPasswordModel
        {
            public string Email { get; set; } = default!;
        }
        #endregion



        private RadzenTemplateForm<ForgottenPasswordModel> templateForm = default!;
        private ForgottenPasswordModel model = default!;
        private string customErrorText = string.Empty;
        private bool isBusy = false;

        protected override void OnInitialized()
        {
            model = new ForgottenPasswordModel()
            {
                Email = string.Empty
            };
            base.OnInitialized();
        }

        private void OnEmailInputChange()
        {
            customErrorText = string.Empty;
            if (model.Email.Contains(" "))
            {
                model.Email = model.Email.RemoveWhitespace();
                StateHasChanged();
                templateForm.EditContext.Validate();
            }
        }

        public async Task OnApply()
        {
            // Prevents resubmitting the same rejected address until the input has been changed.
            if (!string.IsNullOrEmpty(customErrorText)) return;

            isBusy = true;
            await InvokeAsync(StateHasChanged);
            try
            {
                // The result is tri-state: null means no such user, false means the reset mail
                // could not be generated, and true means the mail was sent. ShopNumber is read
                // null-safely, while Brand is read with Shop asserted non-null.
                bool? tokenCreated = await UserApiService.CreatePasswordResetToken(model.Email, Lng.LngIsoCode, SessionService.Shop?.ShopNumber, SessionService.Shop!.Brand);
                if (tokenCreated == null)
                {
                    customErrorText = Lng.UserApp.ForgottenPasswordDialog.Validation_UserNotFoundDetail;
                }
                else if (!tokenCreated.Value)
                {
                    customErrorText = Lng.UserApp.ForgottenPasswordDialog.Validation_ResetPasswordMailGenerateError;
                }
                else
                {
                    NotificationService.Notify(new NotificationMessage() { Severity = NotificationSeverity.Success, Summary = Lng.UserApp.ForgottenPasswordDialog.Notification_SendResetEmailTitle, Detail = Lng.UserApp.ForgottenPasswordDialog.Notification_SendResetEmailDetails, Duration = AppEnvironment.NotificationDefaultTime });
                    Result.EmailSend = true;
                    if (OnClose == null)
                    {
                        DialogService.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ForgottenPasswordDialog.OnApply -> throw an unexpected exception.", ex, nameof(OnApply));
                Result.Exception = ex;
                if (OnClose == null)
                {
                    DialogService.Close();
                }
            }
            finally
            {
                isBusy = false;
                await InvokeAsync(StateHasChanged);
                // Runs in finally, so an embedding parent receives Result after success, after a
                // validation message and after an exception alike.
                if (OnClose != null) OnClose.Value.InvokeAsync(Result);
            }
        }

        public void OnCancel()
        {
            if (OnClose == null)
            {
                DialogService.Close();
            }
            else
            {
                // Cancel passes null rather than Result, so an embedding parent can tell a cancel
                // apart from a completed attempt.
                OnClose.Value.InvokeAsync(null);
            }
        }

        #region Static
        /// <summary>
        /// Passes a fresh result under the "Result" key, matching the parameter name. After the
        /// dialog closes, it returns that same instance with whatever the dialog wrote into it.
        /// </summary>
        public static async Task<ForgottenPasswordDialogResult> ShowModal(DialogService dService, string dialogTitle)
        {
            ForgottenPasswordDialogResult result = new();
            await dService.OpenAsync<ForgottenPasswordDialog>(dialogTitle, new Dictionary<string, object?>() { { "Result", result } }, new DialogOptions() { Width = $"500px", Height = "auto", AutoFocusFirstElement = false, CloseDialogOnOverlayClick = false, Draggable = true });
            return result;
        }
        #endregion
    }
}
