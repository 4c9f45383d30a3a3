/*
 * Shows and edits the signed-in user's consents: acceptance of the system terms and privacy
 * policy, the system newsletter, and one newsletter per shop. BuildRenderTree draws checkboxes
 * from the user held by SessionService, and each change handler writes the consent date on that
 * shared user object in place. It then sends the consent block or the whole shop map through
 * UserApiService and passes the response to SessionService.UserChange. When an update fails, the
 * handler opens an error modal, pushes "/update-error" into navigation history and calls ResetUser
 * to reload the user from the API. A second modal shows a terms or privacy document fetched from
 * SystemApiService, with "/consent" pushed on open and one native back step on close.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Texts;
using DorroLor.Communication;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Mpk;
using Radzen.Blazor;

namespace LorlaRa.Client.Pages.Users.Components
{
    /// <summary>
    /// Blazor component with no markup file, rendered only through the manual BuildRenderTree
    /// below, whose state is the user object owned by SessionService plus the two modals' flags and
    /// texts.
    /// </summary>
    public class UserConsentsModal : ComponentBase
    {
        #region Inject Services
        /// <summary>
        /// Supplies the current user, shop brand, language texts, logging and the base page whose
        /// NavigationService every handler uses to push and pop history entries.
        /// </summary>
        [Inject] public SessionService SessionService { get; set; }

        /// <summary>
        /// Shortcut to the session's language texts; the null-forgiving operator assumes injection
        /// has already run, so it is only read from handlers and rendering, never from a
        /// constructor.
        /// </summary>
        private LngService Lng
        {
            get
            {
                return this.SessionService!.Lng;
            }
        }

        /// <summary>
        /// Forwards to the session's common text service in the same way as Lng.
        /// </summary>
        private MelnoLia.CosmosDb.Model.Texts.LngCommonService LngCommon
        {
            get
            {
                return this.SessionService!.LngCommon;
            }
        }

        /// <summary>
        /// Reads and writes the user document: consent updates and the full reload done by
        /// ResetUser.
        /// </summary>
        [Inject] private UserApiService UserApiService { get; set; }
        /// <summary>
        /// Gives the latest document dates for the acceptance checks and the HTML bodies of the
        /// terms and privacy documents.
        /// </summary>
        [Inject] protected SystemApiService SystemApiService { get; set; }
        #endregion Inject Services

        #region Local Properties
        
        /// <summary>
        /// Title, HTML body and visibility of the right-side document modal; the open handlers fill
        /// all three and OnModalConsentClose empties them again.
        /// </summary>
        private string ModalConsentTitle { get; set; }
        private string ModalConsentHtml { get; set; }
        /// <summary>
        /// Also works as a guard: while it is true the open handlers do nothing, so a second click
        /// cannot push a second "/consent" entry.
        /// </summary>
        private bool IsModalConsentActive { get; set; } = false;


        /// <summary>
        /// Drives the centered error modal; handlers set it before or right after pushing
        /// "/update-error" and test it in their catch blocks so a later exception does not push a
        /// second error entry.
        /// </summary>
        private bool ModalUpdateErrorIsActive { get; set; } = false;
        /// <summary>
        /// Localized message shown in the error modal, either the concurrency text for a changed
        /// document or the generic unexpected-error text.
        /// </summary>
        public string ModalUpdateErrorInfoText { get; set; } = null;
        /// <summary>
        /// Set by ResetUser when the user could not be reloaded; OnUpdateErrorModalClose then sends
        /// the browser to the home page instead of leaving this view.
        /// </summary>
        public bool IsUserResetException { get; set; } = false;
        #endregion Local Properties
        
        private bool IsBusy { get; set; } = false;


        /// <summary>
        /// Public entry for a parent to hide both modals and empty the document modal; the error
        /// text, IsUserResetException and navigation history stay as they are, and the re-render
        /// makes the cleared state visible at once.
        /// </summary>
        public void ResetModalView()
        {
            this.ModalConsentTitle = string.Empty;
            this.ModalConsentHtml = string.Empty;
            this.IsModalConsentActive = false;
            this.ModalUpdateErrorIsActive = false;

            this.StateHasChanged();
        }

        /// <summary>
        /// Handler of the error modal's OK button: hides the modal, steps one entry back to drop
        /// the "/update-error" state pushed when it opened, and, only when the reload failed,
        /// continues to the home page.
        /// </summary>
        private async Task OnUpdateErrorModalClose()
        {
            this.ModalUpdateErrorIsActive = false;
            // Runs before the redirect so the error entry is gone from history before the home
            // page is requested.
            SessionService.ReferenceBasePage.NavigationService.NativeBack("UserConsentsModal.OnUpdateErrorModalClose_2", 1);

            this.StateHasChanged();

            if (this.IsUserResetException)
            {
                await this.SessionService.ReferenceBasePage.RedirectToHomePage("UserConsentsModal.OnUpdateErrorModalClose_1");
            }
        }

        /// <summary>
        /// Records acceptance of the system terms; it only ever sets a date and never clears one,
        /// which matches the checkbox being disabled once a real date exists.
        /// </summary>
        private async Task OnChangeSystemTermsAndConditions()
        {
            try
            {
                var brand = this.SessionService.Shop.Brand;
                // Gets the latest change dates of the legal documents for the current shop brand
                // and selected language; if this call throws, the outer catch logs and rethrows
                // before anything is changed.
                var requestLastDateResponse = await this.SystemApiService.GetDocumentLastDate(brand, Lng.SelectedLng);
                
                // Acceptance is written when no date is stored, when the stored date is
                // DateTimeOffset.MinValue, or when the stored date is at or before the document's
                // last change date. For example, a date stored at time T and a document changed at
                // T or later gives a new acceptance; a document changed before T leaves everything
                // untouched and sends no request.
                if(!this.SessionService.User.ConsentSystem!.TermsAndConditionsAcceptationDate.HasValue ||
                   this.SessionService.User.ConsentSystem!.TermsAndConditionsAcceptationDate.Value == DateTimeOffset.MinValue ||
                   (requestLastDateResponse.TermsAndConditionsDate.HasValue && this.SessionService.User.ConsentSystem!.TermsAndConditionsAcceptationDate.Value <= requestLastDateResponse.TermsAndConditionsDate.Value))
                {
                    // Changes the session's user object before the server call, so if the update
                    // fails the new date stays there until ResetUser replaces the user.
                    this.SessionService.User.ConsentSystem!.TermsAndConditionsAcceptationDate = DateTimeOffset.Now;

                    try
                    {
                        // Sends the whole ConsentSystem block, not just the changed field, along
                        // with the user's document link, uid and brand.
                        var responseUpdate = await this.UserApiService.UpdateUserConsentSystem(this.SessionService.User.DocumentLink!, this.SessionService.User.ConsentSystem, this.SessionService.User.Uid!, this.SessionService.User.Brand);
                        // UserChange takes the server's response into the session; a false result
                        // is handled as a failed update, the same as an exception.
                        var updateAccountResult = await this.SessionService.UserChange(responseUpdate);
                        if (!updateAccountResult)
                        {
                            // The flag is set before the awaited PushState so that an exception
                            // thrown after this point finds it set and the catch blocks do not
                            // push a second error entry.
                            this.ModalUpdateErrorIsActive = true;

                            await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemTermsAndConditions_1", "/update-error");

                            this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;

                            // Reloads the user so the locally set date is replaced by what the
                            // server holds.
                            await this.ResetUser();
                        }
                    }
                    catch (MpkRestException mpkRestException)
                    {
                        this.SessionService.SendLogError("UserConsentsModal.OnChangeSystemTermsAndConditions_1 -> throw an unexpected exception.", mpkRestException, nameof(OnChangeSystemTermsAndConditions));
                        if (!this.ModalUpdateErrorIsActive)
                        {
                            // DocumentChanged means the stored user changed since it was loaded,
                            // so the message asks the user about the concurrent change rather than
                            // reporting an unknown error.
                            if (mpkRestException.Code == ErrorCode.DocumentChanged)
                            {
                                this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_ConcurrencyCheck;
                                this.ModalUpdateErrorIsActive = true;
                                await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemTermsAndConditions_2", "/update-error");
                            }
                            else
                            {
                                this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                                this.ModalUpdateErrorIsActive = true;
                                await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemTermsAndConditions_3", "/update-error");
                            }
                        }

                        // Runs whether or not the error modal was already open, so the local copy
                        // is always replaced after a failed request.
                        await this.ResetUser();
                    }
                    catch (Exception ex)
                    {
                        this.SessionService.SendLogError("UserConsentsModal.OnChangeSystemTermsAndConditions_2 -> throw an unexpected exception.", ex, nameof(OnChangeSystemTermsAndConditions));
                        if (!this.ModalUpdateErrorIsActive)
                        {
                            this.ModalUpdateErrorIsActive = true;
                            await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemTermsAndConditions_4", "/update-error");
                            this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                        }

                        await this.ResetUser();
                    }
                    finally
                    {
                        // Re-renders after success or failure so the checkbox, date text and any
                        // error modal reflect the final state.
                        StateHasChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for failures before the update request, mainly the document date lookup;
                // after logging, the exception is rethrown to the caller of the event.
                this.SessionService.SendLogError("UserConsentsModal.OnChangeSystemTermsAndConditions_3 -> throw an unexpected exception.", ex, nameof(OnChangeSystemTermsAndConditions));
                throw;
            }
        }

        /// <summary>
        /// Opens the document modal with the terms; the title is set first, the body after the
        /// fetch, and the modal becomes visible only when the fetch returned without throwing.
        /// </summary>
        private async Task OnOpenSystemTermsAndConditions()
        {
            try
            {
                if (!this.IsModalConsentActive)
                {
                    this.ModalConsentTitle = Lng.CommonApp.DialogTitleTermsAndConditions;
                    // The document is requested for the shop brand and selected language, the same
                    // pair used for the last-date check.
                    var response = await SystemApiService.GetDocument(SessionService.Shop.Brand, Lng.SelectedLng, DocumentTypes.MpkAppTermsAndCondition);
                    // A null response leaves the body null, and the modal still opens with only
                    // the title.
                    this.ModalConsentHtml = response?.HtmlContent;
                    this.IsModalConsentActive = true;
                    // Pushes "/consent" so the single back step in OnModalConsentClose has an
                    // entry of its own to remove.
                    await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnOpenSystemTermsAndConditions_1", "/consent");
                }
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("UserConsentsModal.OnOpenSystemTermsAndConditions -> throw an unexpected exception.", ex, nameof(OnOpenSystemTermsAndConditions));
                throw;
            }
        }

        /// <summary>
        /// Same flow as OnChangeSystemTermsAndConditions, applied to the privacy policy date and
        /// the privacy policy's last change date; it likewise only records acceptance and never
        /// clears it.
        /// </summary>
        private async Task OnChangeSystemPrivacyPolicy()
        {
            try
            {
                var brand = this.SessionService.Shop.Brand;
                var requestLastDateResponse = await this.SystemApiService.GetDocumentLastDate(brand, Lng.SelectedLng);

                // Same three-way test as for the terms: no date, a MinValue date, or a date at or
                // before the policy's last change date leads to a new acceptance.
                if (!this.SessionService.User.ConsentSystem!.PrivacyPolicyAcceptationDate.HasValue ||
                    this.SessionService.User.ConsentSystem!.PrivacyPolicyAcceptationDate.Value == DateTimeOffset.MinValue ||
                    (requestLastDateResponse.PrivacyPolicyDate.HasValue && this.SessionService.User.ConsentSystem!.PrivacyPolicyAcceptationDate.Value <= requestLastDateResponse.PrivacyPolicyDate.Value))
                {
                    // Written on the session user before the request and only undone by the reload
                    // in ResetUser.
                    this.SessionService.User.ConsentSystem!.PrivacyPolicyAcceptationDate = DateTimeOffset.Now;

                    try
                    {
                        var responseUpdate = await this.UserApiService.UpdateUserConsentSystem(this.SessionService.User.DocumentLink!, this.SessionService.User.ConsentSystem, this.SessionService.User.Uid!, this.SessionService.User.Brand);
                        var updateAccountResult = await this.SessionService.UserChange(responseUpdate);
                        if (!updateAccountResult)
                        {
                            // Set before the awaited push so later catch blocks see the modal as
                            // already open.
                            this.ModalUpdateErrorIsActive = true;

                            await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemPrivacyPolicy_1", "/update-error");

                            this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;

                            await this.ResetUser();
                        }
                    }
                    catch (MpkRestException mpkRestException)
                    {
                        this.SessionService.SendLogError("UserConsentsModal.OnChangeSystemPrivacyPolicy_1 -> throw an unexpected exception.", mpkRestException, nameof(OnChangeSystemPrivacyPolicy));
                        if (!this.ModalUpdateErrorIsActive)
                        {
                            // A changed server document gets the concurrency message; every other
                            // REST error gets the generic one.
                            if (mpkRestException.Code == ErrorCode.DocumentChanged)
                            {
                                this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_ConcurrencyCheck;
                                this.ModalUpdateErrorIsActive = true;
                                await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemPrivacyPolicy_2", "/update-error");
                            }
                            else
                            {
                                this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                                this.ModalUpdateErrorIsActive = true;
                                await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemPrivacyPolicy_3", "/update-error");

                            }
                        }

                        // Always reloads after a REST error so the privacy date shown matches the
                        // server.
                        await this.ResetUser();
                    }
                    catch (Exception ex)
                    {
                        this.SessionService.SendLogError("UserConsentsModal.OnChangeSystemPrivacyPolicy_2 -> throw an unexpected exception.", ex, nameof(OnChangeSystemPrivacyPolicy));
                        if (!this.ModalUpdateErrorIsActive)
                        {
                            this.ModalUpdateErrorIsActive = true;
                            await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemPrivacyPolicy_4", "/update-error");
                            this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                        }

                        await this.ResetUser();
                    }
                    finally
                    {
                        // Re-renders the privacy row and any error modal regardless of outcome.
                        StateHasChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("UserConsentsModal.OnChangeSystemPrivacyPolicy_3 -> throw an unexpected exception.", ex, nameof(OnChangeSystemPrivacyPolicy));
                throw;
            }
        }

        /// <summary>
        /// Opens the document modal with the privacy policy in the same way as the terms, reading
        /// the language through SessionService.Lng, which is the same object the Lng property
        /// returns.
        /// </summary>
        private async Task OnOpenSystemPrivacyPolicy()
        {
            try
            {
                if (!this.IsModalConsentActive)
                {
                    this.ModalConsentTitle = Lng.CommonApp.DialogTitlePrivacyPolicy;
                    var response = await SystemApiService.GetDocument(SessionService.Shop.Brand, SessionService.Lng.SelectedLng, DocumentTypes.MpkAppPrivacyPolicy);
                    this.ModalConsentHtml = response?.HtmlContent;
                    // Visibility is switched on only after the fetch, so a failing fetch leaves
                    // the modal closed and no history entry pushed.
                    this.IsModalConsentActive = true;
                    await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnOpenSystemPrivacyPolicy_1", "/consent");
                }
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("UserConsentsModal.OnOpenSystemPrivacyPolicy -> throw an unexpected exception.", ex, nameof(OnOpenSystemPrivacyPolicy));
                throw;
            }
        }

        /// <summary>
        /// Closes the document modal: empties title and body, steps back once to remove the
        /// "/consent" entry, and re-renders through InvokeAsync so StateHasChanged runs on the
        /// renderer's dispatcher.
        /// </summary>
        private async Task OnModalConsentClose()
        {
            try
            {
                this.ModalConsentTitle = string.Empty;
                this.ModalConsentHtml = string.Empty;
                this.IsModalConsentActive = false;
                SessionService.ReferenceBasePage.NavigationService.NativeBack("UserConsentsModal.OnModalConsentClose_1", 1);
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("UserConsentsModal.OnModalConsentClose -> throw an unexpected exception.", ex, nameof(OnModalConsentClose));
                throw;
            }
        }

        /// <summary>
        /// Toggles the system newsletter: it has no document date check and no outer rethrow, so
        /// every failure, including one in the update call, is handled here.
        /// </summary>
        private async Task OnChangeSystemNewsletter()
        {
            try
            {
                // Both a missing date and MinValue count as not subscribed and lead to a fresh
                // subscription; any other stored date is cleared to null.
                if (!this.SessionService.User.ConsentSystem.NewsletterAcceptationDate.HasValue ||
                   this.SessionService.User.ConsentSystem!.NewsletterAcceptationDate.Value == DateTimeOffset.MinValue)
                {
                    this.SessionService.User.ConsentSystem!.NewsletterAcceptationDate = DateTimeOffset.Now;
                }
                else
                {
                    this.SessionService.User.ConsentSystem!.NewsletterAcceptationDate = null;
                }
                // Sends the full consent block with the toggled newsletter field; the terms and
                // privacy dates go along unchanged.
                var responseUpdate = await this.UserApiService.UpdateUserConsentSystem(this.SessionService.User.DocumentLink!, this.SessionService.User.ConsentSystem, this.SessionService.User.Uid!, this.SessionService.User.Brand);
                var updateAccountResult = await this.SessionService.UserChange(responseUpdate);
                // A false result from UserChange is treated as a failed save and shows the generic
                // error.
                if (!updateAccountResult)
                {
                    this.ModalUpdateErrorIsActive = true;
                    await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemNewsletter_1", "/update-error");
                    this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;

                    await this.ResetUser();
                }
            }
            catch (MpkRestException mpkRestException)
            {
                this.SessionService.SendLogError("UserConsentsModal.OnChangeSystemNewsletter_1 -> throw an unexpected exception.", mpkRestException, nameof(OnChangeSystemNewsletter));
                if (!this.ModalUpdateErrorIsActive)
                {
                    // The concurrency message is chosen only for DocumentChanged; a modal that is
                    // already open keeps its earlier message.
                    if (mpkRestException.Code == ErrorCode.DocumentChanged)
                    {
                        this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_ConcurrencyCheck;
                        this.ModalUpdateErrorIsActive = true;
                        await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemNewsletter_2", "/update-error");
                    }
                    else
                    {
                        this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                        this.ModalUpdateErrorIsActive = true;
                        await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemNewsletter_3", "/update-error");
                    }
                }

                // Reloading replaces the toggled date with the server's value so the checkbox
                // falls back to the stored state.
                await this.ResetUser();
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("UserConsentsModal.OnChangeSystemNewsletter_2 -> throw an unexpected exception.", ex, nameof(OnChangeSystemNewsletter));
                if (!this.ModalUpdateErrorIsActive)
                {
                    this.ModalUpdateErrorIsActive = true;
                    await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeSystemNewsletter_4", "/update-error");
                    this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                }

                await this.ResetUser();
            }
            finally
            {
                // The final re-render covers success, the error paths and the state after
                // ResetUser.
                StateHasChanged();
            }
        }

        /// <summary>
        /// Toggles one shop's newsletter; shopData is the entry object from the session user's
        /// ShopsData passed by the render loop, so the change lands directly in the map that is
        /// then sent.
        /// </summary>
        private async Task OnChangeShopNewsletter(MpkAppUserShopData shopData)
        {
            try
            {
                // Same toggle rule as the system newsletter: null or MinValue becomes the current
                // time, any other date becomes null.
                if (!shopData.NewsletterAcceptationDate.HasValue ||
                    shopData.NewsletterAcceptationDate.Value == DateTimeOffset.MinValue)
                {
                    shopData.NewsletterAcceptationDate = DateTimeOffset.Now;
                }
                else
                {
                    shopData.NewsletterAcceptationDate = null;
                }
                // Sends the complete ShopsData map, so every shop's current newsletter state goes
                // to the server, not just the toggled one.
                var responseUpdate = await this.UserApiService.UpdateUserConsentShop(this.SessionService.User.DocumentLink!, this.SessionService.User.ShopsData, this.SessionService.User.Uid!, this.SessionService.User.Brand);
                var updateAccountResult = await this.SessionService.UserChange(responseUpdate);
                // As in the other handlers, a false UserChange result opens the generic error and
                // reloads the user.
                if (!updateAccountResult)
                {
                    this.ModalUpdateErrorIsActive = true;
                    await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeShopNewsletter_1", "/update-error");
                    this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;

                    await this.ResetUser();
                }
            }
            catch (MpkRestException mpkRestException)
            {
                this.SessionService.SendLogError("UserConsentsModal.OnChangeShopNewsletter_1 -> throw an unexpected exception.", mpkRestException, nameof(OnChangeShopNewsletter));
                if (!this.ModalUpdateErrorIsActive)
                {
                    // DocumentChanged gets the concurrency text; other REST errors get the generic
                    // text, and only when no error modal is open yet.
                    if (mpkRestException.Code == ErrorCode.DocumentChanged)
                    {
                        this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_ConcurrencyCheck;
                        this.ModalUpdateErrorIsActive = true;
                        await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeShopNewsletter_2", "/update-error");
                    }
                    else
                    {
                        this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                        this.ModalUpdateErrorIsActive = true;
                        await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeShopNewsletter_3", "/update-error");
                    }
                }

                // The reload discards the local toggle so the row shows what the server holds.
                await this.ResetUser();
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("UserConsentsModal.OnChangeShopNewsletter_2 -> throw an unexpected exception.", ex, nameof(OnChangeShopNewsletter));
                if (!this.ModalUpdateErrorIsActive)
                {
                    this.ModalUpdateErrorIsActive = true;
                    await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnChangeShopNewsletter_4", "/update-error");
                    this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                }

                await this.ResetUser();
            }
            finally
            {
                // Re-renders the shop list and any error modal after the update attempt.
                StateHasChanged();
            }
        }

        /// <summary>
        /// Sums up all shop newsletters as a tri-state value: true when every shop has a date,
        /// false when none has, null when mixed. With three shops of which two have dates, the
        /// first test fails and the second fails, giving null. An empty map returns true because
        /// All is true for no elements; MinValue counts as a date here.
        /// </summary>
        private bool? GetShopTriStateCheckBoxValue()
        {
            var userAcceptedAll = this.SessionService.User.ShopsData.All(x => x.Value.NewsletterAcceptationDate.HasValue);
            if(userAcceptedAll) return true;

            var userDoesNotAcceptedAll = this.SessionService.User.ShopsData.All(x => !x.Value.NewsletterAcceptationDate.HasValue);
            if (userDoesNotAcceptedAll) return false;

            return null;
        }

        /// <summary>
        /// Subscribes every shop (true) or unsubscribes every shop (false) and saves them with one
        /// shop-map update instead of one call per shop.
        /// </summary>
        private async Task OnAllShopNewslettersChange(bool value)
        {
            try
            {
                if(!value)
                {
                    foreach (var shopData in this.SessionService.User.ShopsData)
                    {
                        // Clears every date, including ones that were already null.
                        shopData.Value.NewsletterAcceptationDate = null;
                    }
                }
                else
                {
                    foreach (var shopData in this.SessionService.User.ShopsData)
                    {
                        // Already subscribed shops also get a new timestamp, and each shop reads
                        // DateTimeOffset.Now on its own, so the times can differ slightly between
                        // shops.
                        shopData.Value.NewsletterAcceptationDate = DateTimeOffset.Now;
                    }
                }

                // One request with the whole map; if it fails, the reload in ResetUser restores
                // all shops at once.
                var responseUpdate = await this.UserApiService.UpdateUserConsentShop(this.SessionService.User.DocumentLink!, this.SessionService.User.ShopsData, this.SessionService.User.Uid!, this.SessionService.User.Brand);
                var updateAccountResult = await this.SessionService.UserChange(responseUpdate);
                if (!updateAccountResult)
                {
                    this.ModalUpdateErrorIsActive = true;
                    await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnAllShopNewslettersChange_1", "/update-error");
                    this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;

                    await this.ResetUser();
                }
            }
            catch (MpkRestException mpkRestException)
            {
                this.SessionService.SendLogError("UserConsentsModal.OnAllShopNewslettersChange_1 -> throw an unexpected exception.", mpkRestException, nameof(OnAllShopNewslettersChange));
                if (!this.ModalUpdateErrorIsActive)
                {
                    // DocumentChanged gives the concurrency message, anything else the generic
                    // one, as in the single-shop handler.
                    if (mpkRestException.Code == ErrorCode.DocumentChanged)
                    {
                        this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_ConcurrencyCheck;
                        this.ModalUpdateErrorIsActive = true;
                        await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnAllShopNewslettersChange_2", "/update-error");
                    }
                    else
                    {
                        this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                        this.ModalUpdateErrorIsActive = true;
                        await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnAllShopNewslettersChange_3", "/update-error");
                    }
                }

                // Reloading after a REST error brings back every shop's stored state, since all of
                // them were changed locally.
                await this.ResetUser();
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("UserConsentsModal.OnAllShopNewslettersChange_2 -> throw an unexpected exception.", ex, nameof(OnAllShopNewslettersChange));
                if (!this.ModalUpdateErrorIsActive)
                {
                    this.ModalUpdateErrorIsActive = true;
                    await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.OnAllShopNewslettersChange_4", "/update-error");
                    this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                }

                await this.ResetUser();
            }
            finally
            {
                // Re-renders all shop rows after the bulk change or its failure.
                StateHasChanged();
            }
        }

        /// <summary>
        /// Replaces the session user with a fresh copy from the API after a failed update; when
        /// that is impossible it opens the error modal and marks IsUserResetException so closing
        /// the modal leads to the home page.
        /// </summary>
        private async Task ResetUser()
        {
            try
            {
                // Uses the uid, brand and document link of the current, possibly locally changed,
                // user; the request cannot be cancelled.
                var user = await UserApiService.GetUser(this.SessionService.User.Uid!, this.SessionService.User.Brand, this.SessionService.User.DocumentLink, CancellationToken.None);
                if (user != null)
                {
                    // UserInitialize installs the reloaded user in the session, which undoes the
                    // local date changes the handlers made before their failed request.
                    await this.SessionService.UserInitialize(user);
                    await InvokeAsync(StateHasChanged);
                }
                else
                {
                    // A null user opens the error modal only if no handler opened it already, but
                    // the reset failure is marked in either case.
                    if (!this.ModalUpdateErrorIsActive)
                    {
                        this.ModalUpdateErrorIsActive = true;
                        await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.ResetUser_1", "/update-error");
                        this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                    }
                    this.IsUserResetException = true;
                }
            }
            catch (Exception ex)
            {
                // An exception while reloading always opens the error modal with the generic text
                // and marks the reset as failed.
                this.SessionService.SendLogError("UserConsentsModal.ResetUser -> throw an unexpected exception.", ex, nameof(ResetUser));
                this.ModalUpdateErrorIsActive = true;
                await SessionService.ReferenceBasePage.NavigationService.PushState("UserConsentsModal.ResetUser_2", "/update-error");
                this.ModalUpdateErrorInfoText = Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_UnexpectedException;
                this.IsUserResetException = true;
            }
            finally
            {
                // Re-renders even when reloading succeeded and already requested a render, so the
                // error state set in the catch path is also drawn.
                StateHasChanged();
            }
        }

        /// <summary>
        /// Builds the panel by hand: a title section, the system section with terms, privacy and
        /// newsletter rows, the shop newsletter section with select and unselect all, then the
        /// document modal and the error modal. The sequence numbers are fixed per source position;
        /// the shop loop reuses 101 to 123 on each pass, which the Blazor diff expects for repeated
        /// content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Read once per render; every system row below uses this object, which the handlers
            // change in place and ResetUser replaces.
            var consentSystem = this.SessionService.User.ConsentSystem;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column justify-content-center ptl-modal-consents");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-column ptl-page-container");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container-fluid container-md ");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-12");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "d-flex flex-column  ptl-page-container");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "row ");
            // Page title section with no leading line.
            builder.OpenComponent<PtSection>(14);
            builder.AddComponentParameter(15, "Title", Lng.UserApp.UserConsentsModal.Title);
            builder.AddComponentParameter(16, "Start", PtSection.LineStart.None);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "row ptl-section-consents-system");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "col-12");
            builder.OpenComponent<PtSection>(21);
            // The system section title is passed through ToSolutionText with the session brand.
            builder.AddComponentParameter(22, "Title", Lng.UserApp.UserConsentsModal.SectionConsentsSystem.ToSolutionText(this.SessionService.Brand));
            builder.AddComponentParameter(23, "Start", PtSection.LineStart.None);
            builder.AddComponentParameter(24, "Size", PtSection.Sizes.Medium);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "col-12");

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "d-flex flex-row align-items-center justify-content-between ptl-consent-item");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "d-flex flex-row align-items-center justify-content-start");
            builder.OpenComponent<RadzenCheckBox<bool>>(31);
            // The checkbox shows ticked for any stored date, including MinValue.
            builder.AddComponentParameter(32, "Value", consentSystem.TermsAndConditionsAcceptationDate.HasValue);
            builder.AddAttribute(33, "class", "ptl-checkbox");
            // Disabled once a real acceptance exists, so terms can be ticked but never unticked
            // here; a MinValue date keeps it enabled so acceptance can be recorded again.
            builder.AddComponentParameter(34, "Disabled", consentSystem.TermsAndConditionsAcceptationDate.HasValue && consentSystem.TermsAndConditionsAcceptationDate.Value != DateTimeOffset.MinValue);
            // The checkbox's new bool is ignored; the handler decides from the stored date alone.
            builder.AddComponentParameter(35, "Change", EventCallback.Factory.Create<bool>(this, args => this.OnChangeSystemTermsAndConditions()));
            builder.CloseComponent();
            builder.OpenComponent<MpkButtonSimple>(36);
            // Link-style button that opens the terms text in the document modal.
            builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(this.OnOpenSystemTermsAndConditions)));
            builder.AddComponentParameter(38, "Text", Lng.UserApp.UserConsentsModal.TermsAndConditions);
            builder.AddComponentParameter(39, "UseDefaultStyle", false);
            builder.AddComponentParameter(40, "IsLinkButton", true);
            builder.AddComponentParameter(41, "LinkButtonVerticalOnMobile", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "d-flex flex-row");
            builder.OpenElement(44, "span");
            builder.AddAttribute(45, "class", "ptl-date");
            // Shows the acceptance time formatted by the session for the user's local time zone.
            builder.AddContent(46, this.SessionService.GetUserLocalDateTimeText(consentSystem.TermsAndConditionsAcceptationDate));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "d-flex flex-row align-items-center justify-content-between ptl-consent-item");
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "d-flex flex-row align-items-center justify-content-start");
            builder.OpenComponent<RadzenCheckBox<bool>>(51);
            builder.AddComponentParameter(52, "Value", consentSystem.PrivacyPolicyAcceptationDate.HasValue);
            builder.AddAttribute(53, "class", "ptl-checkbox");
            // Same lock as for the terms: enabled while there is no date or only a MinValue date.
            builder.AddComponentParameter(54, "Disabled", consentSystem.PrivacyPolicyAcceptationDate.HasValue && consentSystem.PrivacyPolicyAcceptationDate.Value != DateTimeOffset.MinValue);
            builder.AddComponentParameter(55, "Change", EventCallback.Factory.Create<bool>(this, args => this.OnChangeSystemPrivacyPolicy()));
            builder.CloseComponent();
            builder.OpenComponent<MpkButtonSimple>(56);
            builder.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(this.OnOpenSystemPrivacyPolicy)));
            builder.AddComponentParameter(58, "Text", Lng.UserApp.UserConsentsModal.PrivacyPolicy);
            builder.AddComponentParameter(59, "UseDefaultStyle", false);
            builder.AddComponentParameter(60, "IsLinkButton", true);
            builder.AddComponentParameter(61, "LinkButtonVerticalOnMobile", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "d-flex flex-row");
            builder.OpenElement(64, "span");
            builder.AddAttribute(65, "class", "ptl-date");
            builder.AddContent(66, this.SessionService.GetUserLocalDateTimeText(consentSystem.PrivacyPolicyAcceptationDate));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "d-flex flex-row align-items-center justify-content-between ptl-consent-item");
            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "d-flex flex-row align-items-center justify-content-start");
            builder.OpenComponent<RadzenCheckBox<bool>>(71);
            // The newsletter checkbox has no Disabled parameter, so it can be toggled in both
            // directions.
            builder.AddComponentParameter(72, "Value", consentSystem.NewsletterAcceptationDate.HasValue);
            builder.AddAttribute(73, "class", "ptl-checkbox");
            builder.AddComponentParameter(74, "Change", EventCallback.Factory.Create<bool>(this, args => this.OnChangeSystemNewsletter()));
            builder.CloseComponent();
            builder.OpenElement(75, "span");
            builder.AddAttribute(76, "class", "ptl-span");
            builder.AddContent(77, Lng.UserApp.UserConsentsModal.Newsletter);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "d-flex flex-row");
            builder.OpenElement(80, "span");
            builder.AddAttribute(81, "class", "ptl-date");
            // Shows the newsletter acceptance time, which becomes empty text or a new time after
            // each toggle as the session formats it.
            builder.AddContent(82, this.SessionService.GetUserLocalDateTimeText(consentSystem.NewsletterAcceptationDate));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "col-12 col-md-10 col-xl-8");
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "ptl-consent-system-info");
            builder.OpenElement(87, "span");
            // Explanatory text for the system consents, shown under the system section.
            builder.AddContent(88, Lng.UserApp.UserConsentsModal.ConsentSystemInfo);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "row ptl-section-newsletter-shops");
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "col-12");
            builder.OpenComponent<PtSection>(93);
            builder.AddComponentParameter(94, "Title", Lng.UserApp.UserConsentsModal.SectionNewsletterShops);
            builder.AddComponentParameter(95, "Start", PtSection.LineStart.None);
            builder.AddComponentParameter(96, "Size", PtSection.Sizes.Medium);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(97, "div");
            builder.AddAttribute(98, "class", "col-12");
            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", "row ptl-section-consents");
            // One row per entry of the user's ShopsData map, in the map's enumeration order.
            foreach (var shopData in this.SessionService.User.ShopsData)
            {
                // Local copy captured by the Change lambda, so each row's handler receives its own
                // shop entry.
                var shopDataCache = shopData;
                builder.OpenElement(101, "div");
                builder.AddAttribute(102, "class", "col-12");
                builder.OpenElement(103, "div");
                builder.AddAttribute(104, "class", "d-flex flex-row align-items-center justify-content-between ptl-consent-item");
                builder.OpenElement(105, "div");
                builder.AddAttribute(106, "class", "d-flex flex-row align-items-center justify-content-start");
                builder.OpenComponent<RadzenCheckBox<bool>>(107);
                builder.AddComponentParameter(108, "Value", shopDataCache.Value.NewsletterAcceptationDate.HasValue);
                builder.AddAttribute(109, "class", "ptl-checkbox");
                // Passes the entry's value object, which the handler changes in place inside the
                // map.
                builder.AddComponentParameter(110, "Change", EventCallback.Factory.Create<bool>(this, args => this.OnChangeShopNewsletter(shopDataCache.Value)));
                builder.CloseComponent();
                builder.OpenElement(111, "div");
                builder.AddAttribute(112, "class", "d-flex flex-row align-items-center");
                builder.OpenElement(113, "span");
                builder.AddAttribute(114, "class", "ptl-span");
                // The label reads "#", the shop key, a space and the shop name, written as
                // separate content frames.
                builder.AddContent(115, "#");
                builder.AddContent(116, shopDataCache.Key);
                builder.AddContent(117, " ");
                builder.AddContent(118, shopDataCache.Value.ShopName);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(119, "div");
                builder.AddAttribute(120, "class", "d-flex flex-row");
                builder.OpenElement(121, "span");
                builder.AddAttribute(122, "class", "ptl-date");
                // The subscription time of this shop, formatted like the system dates.
                builder.AddContent(123, this.SessionService.GetUserLocalDateTimeText(shopDataCache.Value.NewsletterAcceptationDate));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "col-12");
            builder.OpenElement(126, "div");
            builder.AddAttribute(127, "class", "d-flex flex-row mt-2");
            builder.OpenComponent<MpkButtonSimple>(128);
            // Both bulk buttons call the same handler; this one subscribes every shop.
            builder.AddComponentParameter(129, "OnClick", EventCallback.Factory.Create(this, () => this.OnAllShopNewslettersChange(true)));
            builder.AddComponentParameter(130, "Text", Lng.UserApp.UserConsentsModal.ShopNewslettersSelectAll);
            builder.AddComponentParameter(131, "UseDefaultStyle", false);
            builder.AddComponentParameter(132, "IsLinkButton", true);
            builder.AddComponentParameter(133, "LinkButtonVerticalOnMobile", true);
            builder.CloseComponent();
            builder.OpenElement(134, "span");
            builder.AddAttribute(135, "class", "mx-2");
            builder.AddContent(136, "/");
            builder.CloseElement();
            builder.OpenComponent<MpkButtonSimple>(137);
            // Unsubscribes every shop in one request.
            builder.AddComponentParameter(138, "OnClick", EventCallback.Factory.Create(this, () => this.OnAllShopNewslettersChange(false)));
            builder.AddComponentParameter(139, "Text", Lng.UserApp.UserConsentsModal.ShopNewslettersUnselectAll);
            builder.AddComponentParameter(140, "UseDefaultStyle", false);
            builder.AddComponentParameter(141, "IsLinkButton", true);
            builder.AddComponentParameter(142, "LinkButtonVerticalOnMobile", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Right-side modal for the terms or privacy text; visibility comes from
            // IsModalConsentActive and closing runs OnModalConsentClose, which also drops the
            // "/consent" history entry.
            builder.OpenComponent<MpkModal>(143);
            builder.AddComponentParameter(144, "IsActive", this.IsModalConsentActive);
            builder.AddComponentParameter(145, "Class", "ptl-modal");
            builder.AddComponentParameter(146, "OnClose", EventCallback.Factory.Create(this, new Func<Task>(this.OnModalConsentClose)));
            builder.AddComponentParameter(147, "Title", this.ModalConsentTitle);
            builder.AddComponentParameter(148, "Type", MpkModal.ModalType.Right);
            // The body is rendered by TextViewerPresenter from the fetched HTML, which may be null
            // or empty.
            builder.AddAttribute(149, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<TextViewerPresenter>(150);
                contentBuilder.AddComponentParameter(151, "Text", this.ModalConsentHtml);
                contentBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Centered error modal that cannot be closed by clicking outside it, so leaving it
            // goes through the OK button and its history and redirect logic.
            builder.OpenComponent<MpkModal>(152);
            builder.AddComponentParameter(153, "Type", MpkModal.ModalType.Center);
            builder.AddComponentParameter(154, "Title", Lng.UserApp.UserConsentsModal.Modal_ErrorUpdate_Title);
            builder.AddComponentParameter(155, "ClassContent", "ptl-modal-error");
            builder.AddComponentParameter(156, "EnableClickOverModal", false);
            builder.AddComponentParameter(157, "IsActive", this.ModalUpdateErrorIsActive);
            // Writes any visibility change reported by the modal back into the flag the handlers
            // test.
            builder.AddComponentParameter(158, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => { this.ModalUpdateErrorIsActive = value; }));
            builder.AddAttribute(159, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenElement(160, "div");
                contentBuilder.AddAttribute(161, "class", "container");
                contentBuilder.OpenElement(162, "div");
                contentBuilder.AddAttribute(163, "class", "row ptl-row-item");
                contentBuilder.OpenElement(164, "div");
                contentBuilder.AddAttribute(165, "class", "col-12");
                contentBuilder.OpenElement(166, "div");
                contentBuilder.AddAttribute(167, "class", "d-flex flex-column");
                contentBuilder.OpenElement(168, "span");
                contentBuilder.AddContent(169, this.ModalUpdateErrorInfoText);
                contentBuilder.CloseElement();
                contentBuilder.OpenComponent<MpkButton>(170);
                contentBuilder.AddComponentParameter(171, "Class", "");
                contentBuilder.AddComponentParameter(172, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                contentBuilder.AddComponentParameter(173, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Button);
                // OK runs OnUpdateErrorModalClose, which steps back in history and, after a failed
                // reload, redirects home.
                contentBuilder.AddComponentParameter(174, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.OnUpdateErrorModalClose()));
                contentBuilder.AddComponentParameter(175, "Text", Lng.UserApp.UserAccountModal.Button_ModalErrorOk);
                contentBuilder.CloseComponent();
                contentBuilder.CloseElement();
                contentBuilder.CloseElement();
                contentBuilder.CloseElement();
                contentBuilder.CloseElement();
            }));
            builder.CloseComponent();

            // Closes the outer container opened first, so both modals are rendered inside it.
            builder.CloseElement();
        }
    }
}
