/*
 * Code-behind for a Blazor component that lets the user choose an upload type, read the privacy
 * policy or terms and conditions in a modal, or go to sign-in. UploadType is a two-way bindable
 * parameter whose setter reports changes back through UploadTypeChanged. The two consent handlers
 * fetch a document for the current shop brand and selected language, then fill ModalTitle,
 * ModalHtmlConsent and IsModalConsentActive. OnConsentModalClose clears that same state. By
 * default each open pushes a browser history entry and each close steps back once. Every handler
 * logs failures and then rethrows them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared;
using LorlaRa.Shared.Communication;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static LorlaRa.Client.Pages.Editors.StandardEditorBasePage;

namespace LorlaRa.Client.Pages.Editors.Components
{
    public partial class UsePhotoPresenter : ComponentBase
    {
        
        [Inject] public SessionService SessionService { get; set; }
        [Inject] protected IJSRuntime JsRuntime { get; set; }
        [Inject] protected SystemApiService SystemApiService { get; set; }
        /// <summary>
        /// Both shortcuts read through SessionService on every access, so they follow whatever
        /// language the session currently holds.
        /// </summary>
        private LngService Lng => SessionService.Lng;
        private LngCommonService LngCommon => SessionService.LngCommon;


        [Parameter] public Dictionary<string, object> LabelAttributes { get; set; }
        [Parameter] public string LabelFor { get; set; } = "ptInput";
        [Parameter] public EventCallback OnCancelClick { get; set; }
        [Parameter] public EventCallback OnAddLocalPhoto { get; set; }
        [Parameter] public EventCallback OnOpenGalleryView { get; set; }
        [Parameter] public bool AllowSetUploadType { get; set; }
        /// <summary>
        /// Backing field for UploadType; assign through the property so the bound parent is told of
        /// the change.
        /// </summary>
        private UploadTypes uploadType;
        [Parameter]
        public virtual UploadTypes UploadType
        {
            get
            {
                return uploadType;
            }
            set 
            {
                // Returning early on an equal value stops a parent that re-renders with the same
                // value from raising UploadTypeChanged again and again.
                if (Equals(value, uploadType))
                {
                    return;
                }
                uploadType = value;
                // The callback is started but not awaited, so the setter returns before the
                // parent's handler finishes.
                if(UploadTypeChanged.HasDelegate)
                    UploadTypeChanged.InvokeAsync(uploadType);                
            }
        }
        [Parameter] public EventCallback<UploadTypes> UploadTypeChanged { get; set; }

        public string ModalTitle { get; set; }
        public string ModalHtmlConsent { get; set; }
        private bool IsModalConsentActive { get; set; }

        /// <summary>
        /// With ignoreJsNavi true the modal still opens but no "/pp" history entry is pushed; the
        /// matching close should then also pass true so history stays balanced.
        /// </summary>
        public async Task OnConsentPrivacyPolicyClick(bool ignoreJsNavi = false)
        {
            try
            {
                ModalTitle = Lng.CommonApp.DialogTitlePrivacyPolicy;
                var response = await SystemApiService.GetDocument(SessionService.Shop.Brand, SessionService.Lng.SelectedLng, DocumentTypes.MpkAppPrivacyPolicy);
                // A null response still opens the modal, only with a null body.
                ModalHtmlConsent = response?.HtmlContent;
                IsModalConsentActive = true;
                if (!ignoreJsNavi)
                {
                    await SessionService.ReferenceBasePage.NavigationService.PushState(nameof(UsePhotoPresenter) + "." + nameof(OnConsentPrivacyPolicyClick), "/pp");
                }
                // Re-renders after the awaited calls so the newly set modal state shows.
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception exc)
            {
                // The exception is logged with the method name as its origin, then rethrown so the
                // caller still sees the failure.
                PtMpkLogger.Create("Unexpected error on consent privacy policy click", SessionService, nameof(UsePhotoPresenter) + "." + nameof(OnConsentPrivacyPolicyClick))
                    .SetException(exc)
                    .Send();
                throw;
            }
        }
        /// <summary>
        /// Same steps as OnConsentPrivacyPolicyClick, but with the terms document and a "/tc"
        /// history entry.
        /// </summary>
        public async Task OnConsentTermsAndConditionsClick(bool ignoreJsNavi = false)
        {
            try
            {
                ModalTitle = Lng.CommonApp.DialogTitleTermsAndConditions;
                var response = await SystemApiService.GetDocument(SessionService.Shop.Brand, SessionService.Lng.SelectedLng, DocumentTypes.MpkAppTermsAndCondition);
                ModalHtmlConsent = response?.HtmlContent;
                IsModalConsentActive = true;
                if (!ignoreJsNavi)
                {
                    await SessionService.ReferenceBasePage.NavigationService.PushState(nameof(UsePhotoPresenter) + "." + nameof(OnConsentTermsAndConditionsClick), "/tc");
                }
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception exc)
            {
                PtMpkLogger.Create("Unexpected error on consent terms and conditions click", SessionService, nameof(UsePhotoPresenter) + "." + nameof(OnConsentTermsAndConditionsClick))
                    .SetException(exc)
                    .Send();
                throw;
            }
        }
        /// <summary>
        /// Unless ignoreJsNavi is true, this steps the browser back once to undo the entry pushed
        /// by the open handler. Opening with one flag value and closing with the other leaves an
        /// extra history entry or removes one too many.
        /// </summary>
        public async Task OnConsentModalClose(bool ignoreJsNavi = false)
        {
            try
            {
                IsModalConsentActive = false;
                if (!ignoreJsNavi)
                {
                    await SessionService.ReferenceBasePage.NavigationService.NativeBack(nameof(UsePhotoPresenter) + "." + nameof(OnConsentModalClose));
                }                
                // Title and body are cleared only after the back navigation has been awaited.
                ModalTitle = string.Empty;
                ModalHtmlConsent = string.Empty;
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception exc)
            {
                PtMpkLogger.Create("Unexpected error on consent modal close click", SessionService, nameof(UsePhotoPresenter) + "." + nameof(OnConsentModalClose))
                    .SetException(exc)
                    .Send();
                throw;
            }
        }

        private async Task OnSignInClick()
        {
            try
            {
                // Any open modal is hidden before the redirect, so none stays on screen over the
                // sign-in page.
                await SessionService.ReferenceBasePage.NavigationService.HideModal(null);
                // The "_1" suffix tags this call site in the identifier passed to the redirect.
                await SessionService.ReferenceBasePage.RedirectToSignIn(nameof(UsePhotoPresenter) + "." + nameof(OnSignInClick) + "_1");
            }
            catch (Exception exc)
            {
                PtMpkLogger.Create("Unexpected error on sign in click", SessionService, nameof(UsePhotoPresenter) + "." + nameof(OnSignInClick))
                    .SetException(exc)
                    .Send();
                throw;
            }
        }
    }
}
