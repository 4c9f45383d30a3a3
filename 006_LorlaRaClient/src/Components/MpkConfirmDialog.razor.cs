/*
 * Shows a modal confirmation dialog through Radzen's DialogService and reports whether the user
 * confirmed it. ShowModal creates a result object and passes it, together with the settings, as
 * component parameters, then awaits the dialog's closing and returns that same object. The confirm
 * handler mutates the shared result before closing, while cancel closes without touching it, so
 * the caller sees the result as constructed.
 */
using MelnoLia.BlazorComponents.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Services;
using Radzen;

namespace LorlaRa.Client.Components
{
    public class MpkConfirmDialogSettings
    {
        public string Title { get; set; }
        public Mode DialogMode { get; set; }
        public bool ShowClose { get; set; } = true;
        public string TextDisplay { get; set; }
        public string TextButtonConfirm { get; set; } = "Confirm";
        public string TextButtonCancel { get; set; } = "Cancel";
        public MpkButtonType? ButtonConfirmStyle { get; set; }

        /// <summary>
        /// Selects whether the dialog offers only an approve button or both approve and cancel
        /// buttons.
        /// </summary>
        public enum Mode
        {
            /// <summary>Only "OK" button</summary>
            OnlyApprove,
            /// <summary>"OK" and "Cancel" button</summary>
            Cancellable

        }
    }
    public partial class MpkConfirmDialog : ComponentBase
    {
        [Inject] public DialogService DialogService { get; set; }
        [Parameter] public MpkConfirmDialogSettings Settings { get; set; }
        [Parameter] public MpkConfirmDialogResult Result { get; set; }

        public void OnCancelClick()
        {
            DialogService.Close();
        }

        public void OnConfirmClick()
        {
            // The shared Result instance is the only channel back to ShowModal, so the flag must
            // be set before Close lets the awaiting caller continue.
            Result.Result = MpkConfirmDialogResult.Results.Confirmed;
            DialogService.Close();
        }

        public static async Task<MpkConfirmDialogResult> ShowModal(DialogService dService, MpkConfirmDialogSettings settings)
        {
            var result = new MpkConfirmDialogResult();
            // OpenAsync completes only when the dialog closes, and the dictionary keys must match
            // the parameter property names. The title bar is hidden when Title is null or
            // whitespace.
            await dService.OpenAsync<MpkConfirmDialog>(settings.Title, new Dictionary<string, object>() { { "Settings", settings }, { "Result", result } }, new DialogOptions()
            {
                Width = "auto",
                Height = "auto",
                ShowTitle = !string.IsNullOrWhiteSpace(settings.Title),
                AutoFocusFirstElement = false,
                ShowClose = settings.ShowClose
            });
            return result;
        }
    }
}
