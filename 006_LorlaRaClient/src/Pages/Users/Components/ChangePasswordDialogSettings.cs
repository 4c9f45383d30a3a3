/*
 * Two plain data holders: settings for a change-password dialog (reset token, mode, and a
 * current-password flag that starts true) and its result (a success flag and an optional
 * exception).
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using DorroLor.Communication;
using LorlaRa.Client.Services;
using LorlaRa.Shared;

namespace LorlaRa.Client.Pages.Users.Components
{
    public class ChangePasswordDialogSettings
    {
        public string ResetToken { get; set; }
        public ChangePasswordDialog.ComponentMode Mode { get; set; }
        public bool CheckCurrentPassword { get; set; } = true;
    }

    public class ChangePasswordDialogResult
    {
        /// <summary>
        /// Null unless a caller sets it; it is not tied to Success.
        /// </summary>
        public Exception Exception { get; set; }

        public bool Success { get; set; }
    }
}
