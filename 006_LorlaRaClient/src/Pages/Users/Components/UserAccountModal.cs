/*
 * Links and unlinks external social sign-in accounts from the user account modal, and reloads the
 * user when an unlink goes wrong. Linking asks the social API for a login URL for the session
 * user's Uid and redirects the browser to it. Each unlink method marks the modal busy, calls the
 * user API with the session user's document link, Uid and brand, and passes the returned user to
 * SessionService.UserChange. A false result or an exception switches the modal to the UpdateError
 * view with a localized message, then calls ResetUser to reload the user from the server. Error
 * paths check CurrentModal first, so an error view already shown keeps its message and no second
 * history state is pushed.
 */
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Services.Api;
using LorlaRa.Client.Services;
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model;
using System.Runtime;

namespace LorlaRa.Client.Pages.Users.Components
{
    public partial class UserAccountModal : ComponentBase
    {
        #region SECTION: SOCIAL METHODS 

        /// <summary>
        /// On success the method ends with the browser redirect and triggers no re-render; only the
        /// empty-link and exception paths switch the modal view.
        /// </summary>
        private async Task LinkFacebook()
        {
            try
            {
                var link = await SocialApiService.GetLoginFacebookUrl(SessionService.User.Uid);
                // A null or empty URL counts as a failure and is shown with the social
                // no-redirect-link text instead of the generic message.
                if (string.IsNullOrEmpty(link))
                {
                    // CurrentModal is set before PushState because the history postfix is computed
                    // from it, so the pushed state matches the UpdateError view.
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.LinkFacebook_1", GetPostfix(CurrentModal));
                    ModalUpdateErrorInfoText = Lng.UserApp.UserSignInLoginSection.Notification_SocialNoRedirectLink;
                    StateHasChanged();
                    return;
                }
                await BrowserHelperService.Redirect(link);
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("UserAccountModal.LinkFacebook -> throw an unexpected exception.", ex, nameof(LinkFacebook));
                // Keeps the more specific empty-link text when that branch had already switched to
                // UpdateError before a later call threw.
                if (CurrentModal != ModalViews.UpdateError)
                {
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.LinkFacebook_2", GetPostfix(CurrentModal));
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                }
            }
        }

        /// <summary>
        /// Unlinks the social account and commits the returned user to the session; every failure
        /// path calls ResetUser so the session user and the forms are rebuilt from the server copy.
        /// </summary>
        private async Task UnlinkFacebook()
        {
            try
            {
                // Busy is set and rendered first, and the 2 ms delay yields so the busy state can
                // appear before the API call is awaited.
                IsBusy = true;
                await InvokeAsync(StateHasChanged);
                await Task.Delay(2);
                var user = await UserApiService.UnlinkFacebookAccount(SessionService.User.DocumentLink, SessionService.User.Uid, SessionService.User.Brand);
                // A false result from UserChange is handled like a failed request: error view,
                // generic message and a reload of the user.
                if (!await SessionService.UserChange(user))
                {
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.UnlinkFacebook_1", GetPostfix(CurrentModal));
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                    await ResetUser();
                    return;
                }
                RefreshAllForms();
            }
            catch (MpkRestException ex)
            {
                SessionService.SendLogError("UserAccountModal.UnlinkFacebook_1 -> throw an unexpected exception.", ex, nameof(UnlinkFacebook));
                if (CurrentModal != ModalViews.UpdateError)
                {
                    // This catch has to stay above the general Exception catch. A ConcurrencyCheck
                    // code gets its own message, and any other code gets the generic one.
                    if (ex.Code == ErrorCode.ConcurrencyCheck)
                    {
                        ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_ConcurrencyCheck;
                        CurrentModal = ModalViews.UpdateError;
                        await NavigationService.PushState("UserAccountModal.UnlinkFacebook_2", GetPostfix(CurrentModal));
                    }
                    else
                    {
                        ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                        CurrentModal = ModalViews.UpdateError;
                        await NavigationService.PushState("UserAccountModal.UnlinkFacebook_3", GetPostfix(CurrentModal));
                    }
                }
                // The reload runs even when an error view was already showing, so the session user
                // is refreshed after every failure.
                await ResetUser();
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("UserAccountModal.UnlinkFacebook_2 -> throw an unexpected exception.", ex, nameof(UnlinkFacebook));
                if (CurrentModal != ModalViews.UpdateError)
                {
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.UnlinkFacebook_4", GetPostfix(CurrentModal));
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                }
                await ResetUser();
            }
            finally
            {
                // Runs on success, after the early return and after either catch, so
                // OnUserPasswordModalClose is called and IsBusy is cleared on every path.
                await OnUserPasswordModalClose();
                IsBusy = false;
                await InvokeAsync(StateHasChanged);
                await Task.Delay(2);
            }
        }

        private async Task LinkApple()
        {
        }

        /// <summary>
        /// Follows the same flow as UnlinkFacebook, but calls UnlinkAppleAccount and uses its own
        /// history state keys.
        /// </summary>
        private async Task UnlinkApple()
        {
            try
            {
                IsBusy = true;
                await InvokeAsync(StateHasChanged);
                await Task.Delay(2);
                var user = await UserApiService.UnlinkAppleAccount(SessionService.User.DocumentLink, SessionService.User.Uid, SessionService.User.Brand);
                if (!await SessionService.UserChange(user))
                {
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.UnlinkApple_1", GetPostfix(CurrentModal));
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                    await ResetUser();
                    return;
                }
                RefreshAllForms();
            }
            catch (MpkRestException ex)
            {
                SessionService.SendLogError("UserAccountModal.UnlinkApple_1 -> throw an unexpected exception.", ex, nameof(UnlinkApple));
                if (CurrentModal != ModalViews.UpdateError)
                {
                    if (ex.Code == ErrorCode.ConcurrencyCheck)
                    {
                        ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_ConcurrencyCheck;
                        CurrentModal = ModalViews.UpdateError;
                        await NavigationService.PushState("UserAccountModal.UnlinkApple_2", GetPostfix(CurrentModal));
                    }
                    else
                    {
                        ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                        CurrentModal = ModalViews.UpdateError;
                        await NavigationService.PushState("UserAccountModal.UnlinkApple_3", GetPostfix(CurrentModal));
                    }
                }
                await ResetUser();
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("UserAccountModal.UnlinkApple_2 -> throw an unexpected exception.", ex, nameof(UnlinkApple));
                if (CurrentModal != ModalViews.UpdateError)
                {
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.UnlinkApple_4", GetPostfix(CurrentModal));
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                }
                await ResetUser();
            }
            finally
            {
                await OnUserPasswordModalClose();
                IsBusy = false;
                await InvokeAsync(StateHasChanged);
                await Task.Delay(2);
            }
        }

        /// <summary>
        /// Reloads the session user from the server by Uid, brand and document link. On success it
        /// reinitializes the session and refreshes the forms; otherwise it shows the generic error
        /// and sets IsUserResetException.
        /// </summary>
        private async Task ResetUser()
        {
            try
            {
                IsBusy = true;
                await InvokeAsync(StateHasChanged);
                await Task.Delay(2);
                var user = await UserApiService.GetUser(SessionService.User.Uid, SessionService.User.Brand,SessionService.User.DocumentLink);
                // A null user means the reload failed. The early return inside the try still runs
                // the finally that clears IsBusy.
                if (user != null)
                {
                    await SessionService.UserInitialize(user);
                    RefreshAllForms();
                    return;
                }
                if (CurrentModal != ModalViews.UpdateError)
                {
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.ResetUser_1", GetPostfix(CurrentModal));
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                }
                // Set on both failure paths, after the error view, to record that the session user
                // could not be reloaded.
                IsUserResetException = true;
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("UserAccountModal.ResetUser -> throw an unexpected exception.", ex, nameof(ResetUser));
                if (CurrentModal != ModalViews.UpdateError)
                {
                    CurrentModal = ModalViews.UpdateError;
                    await NavigationService.PushState("UserAccountModal.ResetUser_1", GetPostfix(CurrentModal));
                    ModalUpdateErrorInfoText = Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_UnexpectedException;
                }
                IsUserResetException = true;
            }
            finally
            {
                // When ResetUser is called from an unlink method, this clears IsBusy before the
                // caller's own finally, which sets it false again after OnUserPasswordModalClose.
                IsBusy = false;
                await InvokeAsync(StateHasChanged);
                await Task.Delay(2);
            }
        }
        #endregion
    }
}
