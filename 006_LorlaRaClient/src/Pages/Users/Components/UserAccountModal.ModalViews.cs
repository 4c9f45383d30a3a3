/*
 * Starts Google account linking for the signed-in user by asking the social API for a login URL
 * built from the user's uid and the current shop number. A URL sends the browser there. An empty
 * URL or a thrown exception instead switches the modal to the UpdateError view, pushes a
 * navigation state for that view and sets the error text.
 */
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Pages.Users.Components
{
    public partial class UserAccountModal : ComponentBase
    {
        protected enum ModalViews { None, EditUserNick, EditUserPhone, EditUserEmail, EditUserPassword, DeleteUser, DeleteUserSuccess, UpdateError }

        private async Task LinkGoogle()
        {
            try
            {
                // Uid and Shop are asserted non-null, so a missing user or shop throws here and
                // ends up in the catch below.
                var url = await SocialApiService.GetLoginGoogleUrl(SessionService.User.Uid!, SessionService.Shop!.ShopNumber);

                if (string.IsNullOrEmpty(url))
                {
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.LinkGoogle_1", GetPostfix(CurrentModal));
                    ModalUpdateErrorInfoText = Lng.UserApp.UserSignInLoginSection.Notification_SocialNoRedirectLink;
                    StateHasChanged();
                }
                else
                {
                    // Redirects rather than returning, so on success the rest of the modal state
                    // is left as it is.
                    await BrowserHelperService.Redirect(url);
                }
            }
            catch (Exception e)
            {
                SessionService.SendLogError("UserAccountModal.LinkGoogle -> throw an unexpected exception.", e, "LinkGoogle");

                // Only switches to the error view when it is not already shown, so a repeated
                // failure does not push a second navigation state.
                if (CurrentModal != ModalViews.UpdateError)
                {
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.LinkGoogle_2", GetPostfix(CurrentModal));
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                }
            }
        }
    }
}
