/*
 * Builds the render trees for four dialogs hosted by the main layout: sharing the current order,
 * re-accepting changed agreements, an unexpected error and a deleted or missing user. Each Render
 * method writes its frames straight into the RenderTreeBuilder it receives, with hard-coded
 * sequence numbers, and wires buttons to layout handlers through EventCallbacks bound to this
 * component. The dialogs read shared layout state, such as SessionService.Order, the consent form
 * model, message strings and the Is*Active flags. The small Set*Active methods only flip those
 * flags.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Users.Components;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Texts;
using Radzen;
using Radzen.Blazor;
using System;
using System.Threading.Tasks;

namespace LorlaRa.Client.Shared
{
    public partial class MainLayout
    {
        /// <summary>
        /// Valueless attribute added to every element rendered here, so the layout's scoped CSS
        /// selectors, which match on this attribute, also style these hand-built elements. Renaming
        /// or dropping it would leave the modal markup unstyled by the isolated stylesheet.
        /// </summary>
        private const string CssScope = "b-ve4krv8n9o";

        #region MODAL - ACCEPT HIS OWN SHARING DATA TO
        /// <summary>
        /// Content of the share order dialog
        /// </summary>
        private void RenderShareOrderModalContent(RenderTreeBuilder builder)
        {
            // With no order in the session nothing is rendered, not even the outer wrapper, so the
            // dialog body stays empty instead of throwing on the SharedUId access below.
            if (SessionService.Order is null)
            {
                return;
            }

            // Sequence numbers are fixed literals so the diff can match frames between renders.
            // Each must stay unique within the method, and new frames need fresh numbers instead
            // of computed or reused ones.
            builder.OpenElement(372, "div");
            builder.AddAttribute(373, "class", "d-flex flex-column align-items-center justify-content-center");
            builder.AddAttribute(374, CssScope);

            // An order without a SharedUId has not been shared yet and gets the confirm prompt.
            // Once the id is set, the else branch shows the link and controls instead.
            if (!SessionService.Order.SharedUId.HasValue)
            {
                builder.OpenElement(375, "div");
                builder.AddAttribute(376, "class", "mb-5 d-flex flex-column align-items-center justify-content-center");
                builder.AddAttribute(377, CssScope);

                builder.OpenElement(378, "span");
                builder.AddAttribute(379, "class", "mb-1 ptl-text ptl-text-title");
                builder.AddAttribute(380, "style", "font-size: 18px;");
                builder.AddAttribute(381, CssScope);
                builder.AddContent(382, Lng.App.MainLayoutPage.ModalShareOrder_Title);
                builder.CloseElement();

                builder.OpenElement(384, "span");
                builder.AddAttribute(385, "class", "mt-1 ptl-text ptl-text-desc");
                builder.AddAttribute(386, CssScope);
                builder.AddContent(387, Lng.App.MainLayoutPage.ModalShareOrder_Desc);
                builder.CloseElement();

                builder.CloseElement();

                // Button row for the unshared case. Cancel only hides the dialog, while Share
                // calls OnShareOrderClick, which is styled as the Danger action.
                builder.OpenElement(389, "div");
                builder.AddAttribute(390, "class", "d-flex flex-row align-items-center justify-content-center");
                builder.AddAttribute(391, CssScope);

                builder.OpenComponent<MpkButton>(392);
                builder.AddComponentParameter(393, "Text", Lng.App.MainLayoutPage.ModalShareOrder_Button_Cancel);
                // Creating the callback with this as receiver makes the layout re-render after the
                // handler runs, so the dialog reflects any state the handler changes.
                builder.AddComponentParameter(394, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnModalShareOrderHide));
                builder.AddComponentParameter(395, "Class", "mx-1");
                builder.AddComponentParameter(396, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                builder.CloseComponent();

                builder.OpenComponent<MpkButton>(398);
                builder.AddComponentParameter(399, "Text", Lng.App.MainLayoutPage.ModalShareOrder_Button_Share);
                builder.AddComponentParameter(400, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnShareOrderClick));
                builder.AddComponentParameter(401, "Class", "mx-1");
                builder.AddComponentParameter(402, "ButtonType", (MpkButtonType?)MpkButtonType.Danger);
                builder.CloseComponent();

                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(403, "div");
                builder.AddAttribute(404, "class", "mb-5 d-flex flex-column align-items-center justify-content-center");
                builder.AddAttribute(405, CssScope);

                builder.OpenElement(406, "span");
                builder.AddAttribute(407, "class", "mb-1 ptl-text ptl-text-title");
                builder.AddAttribute(408, "style", "font-size: 18px;");
                builder.AddAttribute(409, CssScope);
                builder.AddContent(410, Lng.App.MainLayoutPage.ModalSharedOrder_Title);
                builder.CloseElement();

                builder.OpenElement(412, "span");
                builder.AddAttribute(413, "class", "mt-1 ptl-text ptl-text-desc");
                builder.AddAttribute(414, CssScope);
                builder.AddContent(415, Lng.App.MainLayoutPage.ModalSharedOrder_Desc);
                builder.CloseElement();

                builder.CloseElement();

                // Full-width column holding the link row and, under it, the button that turns
                // sharing off.
                builder.OpenElement(416, "div");
                builder.AddAttribute(417, "class", "d-flex flex-column align-items-center justify-content-center");
                builder.AddAttribute(418, "style", "width: 100%;");
                builder.AddAttribute(419, CssScope);

                builder.OpenElement(420, "div");
                builder.AddAttribute(421, "class", "d-flex flex-row align-items-center justify-content-center");
                builder.AddAttribute(422, "style", "width: 100%;");
                builder.AddAttribute(423, CssScope);

                builder.OpenComponent<RadzenTextBox>(424);
                // The link comes from GetSharedOrderLink on every render. Being read-only, the
                // textbox never writes back, so copying goes through the clipboard button rather
                // than edits.
                builder.AddComponentParameter(425, "Value", GetSharedOrderLink());
                builder.AddComponentParameter(426, "ReadOnly", true);
                builder.AddComponentParameter(427, "Style", "width: 100%; text-align: center;");
                builder.CloseComponent();

                builder.OpenComponent<MpkButton>(429);
                builder.AddComponentParameter(430, "Text", Lng.App.MainLayoutPage.ModalSharedOrder_Button_Clipboard);
                builder.AddComponentParameter(431, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnSharedOrderLinkClipboard));
                builder.AddComponentParameter(432, "Class", "ms-2");
                builder.AddComponentParameter(433, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                builder.CloseComponent();

                builder.CloseElement();

                builder.OpenComponent<MpkButton>(435);
                builder.AddComponentParameter(436, "Text", Lng.App.MainLayoutPage.Button_DisableShareOrder);
                // Turning sharing off goes through OnDisableSharedOrderMode. After that the
                // order's SharedUId state decides which branch the next render takes.
                builder.AddComponentParameter(437, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnDisableSharedOrderMode));
                builder.AddComponentParameter(438, "Class", "my-1 mt-3");
                builder.AddComponentParameter(439, "ButtonType", (MpkButtonType?)MpkButtonType.Danger);
                builder.CloseComponent();

                builder.CloseElement();
            }

            // Closes the outer wrapper opened at the start. Both branches must leave their own
            // elements balanced for this to close the right frame.
            builder.CloseElement();
        }
        #endregion MODAL - ACCEPT HIS OWN SHARING DATA TO

        #region MODAL - MPK ACCEPTED AGREEMENT CHANGED
        /// <summary>
        /// Sets the flag that the layout reads to show or hide the consent re-acceptance dialog.
        /// </summary>
        private void SetModalMpkConsentReAcceptingActive(bool value)
        {
            IsModalMpkConsentReAcceptingActive = value;
        }

        /// <summary>
        /// Content of the dialog asking to accept the changed agreements again
        /// </summary>
        private void RenderMpkConsentModalContent(RenderTreeBuilder builder)
        {
            // The form binds to ModalMpkConsentFormModel. Pressing the submit-type button makes
            // the form validate the model and then call either OnModalMpkConsentReAcceptingValid
            // or OnModalMpkConsentReAcceptingInvalid.
            builder.OpenComponent<RadzenTemplateForm<FormMpkConsentModel>>(450);
            builder.AddComponentParameter(451, "Data", ModalMpkConsentFormModel);
            builder.AddComponentParameter(452, "Submit", EventCallback.Factory.Create<FormMpkConsentModel>(this, OnModalMpkConsentReAcceptingValid));
            builder.AddComponentParameter(453, "InvalidSubmit", EventCallback.Factory.Create<FormInvalidSubmitEventArgs>(this, OnModalMpkConsentReAcceptingInvalid));
            builder.AddComponentParameter(454, "Style", "width: 100%;");
            // The child content is a fragment of the form's EditContext. The context is not used
            // here, and all inner frames go to formBuilder, not the outer builder.
            builder.AddComponentParameter(455, "ChildContent", (RenderFragment<EditContext>)(editContext => formBuilder =>
            {
                // Open nesting: container, row, col-12, flex column. These four stay open until
                // the four closes at the end of the fragment, after the button row.
                formBuilder.OpenElement(456, "div");
                formBuilder.AddAttribute(457, "class", "container-fluid container-md");
                formBuilder.AddAttribute(458, CssScope);

                formBuilder.OpenElement(459, "div");
                formBuilder.AddAttribute(460, "class", "row");
                formBuilder.AddAttribute(461, CssScope);

                formBuilder.OpenElement(462, "div");
                formBuilder.AddAttribute(463, "class", "col-12");
                formBuilder.AddAttribute(464, CssScope);

                formBuilder.OpenElement(465, "div");
                formBuilder.AddAttribute(466, "class", "d-flex flex-column");
                formBuilder.AddAttribute(467, CssScope);

                formBuilder.OpenElement(468, "span");
                formBuilder.AddAttribute(469, "class", "ptl-text-message mt-3");
                formBuilder.AddAttribute(470, CssScope);
                // The message is cast to MarkupString, so any HTML tags in ModalMpkConsentMessage
                // are rendered as markup, not shown as escaped text.
                formBuilder.AddContent(471, (MarkupString)ModalMpkConsentMessage);
                formBuilder.CloseElement();

                // Second nested row, col-12 and flex column hold the consent checkboxes. They are
                // closed by the three closes after the select-all block.
                formBuilder.OpenElement(473, "div");
                formBuilder.AddAttribute(474, "class", "row");
                formBuilder.AddAttribute(475, CssScope);

                formBuilder.OpenElement(476, "div");
                formBuilder.AddAttribute(477, "class", "col-12");
                formBuilder.AddAttribute(478, CssScope);

                formBuilder.OpenElement(479, "div");
                formBuilder.AddAttribute(480, "class", "d-flex flex-column mt-3");
                formBuilder.AddAttribute(481, CssScope);

                // Each consent control is rendered only if that document needs accepting again, so
                // the dialog can show one, both or neither.
                if (ModalMpkConsentNeedAcceptingPrivacyPolicy)
                {
                    formBuilder.OpenComponent<ConsentComponent>(482);
                    formBuilder.AddComponentParameter(483, "Class", "mt-3");
                    formBuilder.AddComponentParameter(484, "Name", "ComponentNameSystemPrivacyPolicy");
                    formBuilder.AddComponentParameter(485, "Text", Lng.CommonApp.SystemPrivacyPolicy.ToSolutionText(SessionService.Brand));
                    // One consent parameter keyed "PP" carries the dialog title, the current
                    // policy text and a callback that loads the privacy policy through GetTexts
                    // when the control asks for it.
                    formBuilder.AddComponentParameter(486, "Parameters", new ConsentComponent.ConsentParameter[1]
                    {
                        ConsentComponent.ConsentParameter.Create("PP",
                                                                 Lng.CommonApp.DialogTitlePrivacyPolicy,
                                                                 ModalMpkPrivacyPolicyText,
                                                                 EventCallback.Factory.Create(this, new Func<Task>(async () => { await GetTexts(DocumentTypes.PrivacyPolicy); })))
                    });
                    formBuilder.AddComponentParameter(487, "Value", ModalMpkConsentFormModel.ConsentSystemPrivacyPolicy);
                    // Two-way binding is done by hand: the callback writes the new checkbox value
                    // into the form model, and the receiver re-renders the layout so Value picks
                    // it up.
                    formBuilder.AddComponentParameter(488, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { ModalMpkConsentFormModel.ConsentSystemPrivacyPolicy = value; }));
                    // An empty fragment is passed, so no validator markup is rendered inside the
                    // consent control.
                    formBuilder.AddComponentParameter(489, "RenderValidators", (RenderFragment)(validatorsBuilder => { }));
                    formBuilder.CloseComponent();
                }

                if (ModalMpkConsentNeedAcceptingTermsAndConditions)
                {
                    formBuilder.OpenComponent<ConsentComponent>(490);
                    formBuilder.AddComponentParameter(491, "Class", "mt-3");
                    formBuilder.AddComponentParameter(492, "Name", "ComponentNameSystemTermsAndCoditions");
                    formBuilder.AddComponentParameter(493, "Text", Lng.CommonApp.SystemTermsAndConditions.ToSolutionText(SessionService.Brand));
                    formBuilder.AddComponentParameter(494, "Parameters", new ConsentComponent.ConsentParameter[1]
                    {
                        ConsentComponent.ConsentParameter.Create("TC",
                                                                 Lng.CommonApp.DialogTitleTermsAndConditions,
                                                                 ModalMpkTermsAndConditionsText,
                                                                 EventCallback.Factory.Create(this, new Func<Task>(async () => { await GetTexts(DocumentTypes.TermsAndConditions); })))
                    });
                    formBuilder.AddComponentParameter(495, "Value", ModalMpkConsentFormModel.ConsentSystemTermsAndConditions);
                    formBuilder.AddComponentParameter(496, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { ModalMpkConsentFormModel.ConsentSystemTermsAndConditions = value; }));
                    formBuilder.AddComponentParameter(497, "RenderValidators", (RenderFragment)(validatorsBuilder => { }));
                    formBuilder.CloseComponent();
                }

                // The select-all link only appears when both consents are shown, since with a
                // single checkbox it would add nothing.
                if (ModalMpkConsentNeedAcceptingPrivacyPolicy && ModalMpkConsentNeedAcceptingTermsAndConditions)
                {
                    formBuilder.OpenElement(498, "div");
                    formBuilder.AddAttribute(499, "class", "row my-1 ");
                    formBuilder.AddAttribute(500, CssScope);

                    formBuilder.OpenElement(501, "div");
                    formBuilder.AddAttribute(502, "class", "col-12");
                    formBuilder.AddAttribute(503, CssScope);

                    formBuilder.OpenElement(504, "div");
                    formBuilder.AddAttribute(505, "class", "ptg-components-mpk-button-link ptl-components-mpk-button-link");
                    // A plain div with an onclick handler rather than a button, so a click runs
                    // ModalMpkConsentOnSelectAll without submitting the form.
                    formBuilder.AddAttribute(506, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ModalMpkConsentOnSelectAll));
                    formBuilder.AddAttribute(507, CssScope);

                    formBuilder.OpenElement(508, "span");
                    formBuilder.AddAttribute(509, "class", "ptl-text");
                    formBuilder.AddAttribute(510, CssScope);
                    formBuilder.AddContent(511, Lng.CommonApp.ConsentSelectAll);
                    formBuilder.CloseElement();

                    // Closes the link div, the col-12 and the row opened for select-all, in
                    // reverse order.
                    formBuilder.CloseElement();
                    formBuilder.CloseElement();
                    formBuilder.CloseElement();
                }

                // Closes the inner flex column, col-12 and row around the consents. The footer
                // buttons then sit in the outer flex column.
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.OpenElement(513, "div");
                formBuilder.AddAttribute(514, "class", "d-flex flex-row mt-3 align-items-center justify-content-end");
                formBuilder.AddAttribute(515, CssScope);

                formBuilder.OpenComponent<MpkButton>(516);
                formBuilder.AddComponentParameter(517, "Class", "me-2");
                formBuilder.AddComponentParameter(518, "Text", Lng.App.MainLayoutPage.Modal_MpkConsentReAcceptingButtonAccountPage);
                formBuilder.AddComponentParameter(519, "ButtonType", (MpkButtonType?)MpkButtonType.Secondary);
                // HtmlButtonType.Button keeps this button from submitting the form, so going to
                // the account page skips validation and the Submit handlers.
                formBuilder.AddComponentParameter(520, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Button);
                formBuilder.AddComponentParameter(521, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnModalMpkConsentReAcceptingAccountClick));
                formBuilder.CloseComponent();

                // This button has no Click handler. Its Submit type triggers the form's validation
                // and then the Submit or InvalidSubmit callback set above.
                formBuilder.OpenComponent<MpkButton>(523);
                formBuilder.AddComponentParameter(524, "Text", Lng.App.MainLayoutPage.Modal_MpkConsentReAcceptingButtonSave);
                formBuilder.AddComponentParameter(525, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                formBuilder.AddComponentParameter(526, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Submit);
                formBuilder.CloseComponent();

                formBuilder.CloseElement();

                // Closes the outer flex column, col-12, row and container opened at the start of
                // the fragment.
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
            }));
            // Closes the RadzenTemplateForm component. Its parameters, including ChildContent,
            // must all be added before this call.
            builder.CloseComponent();
        }
        #endregion

        #region MODAL - UNEXPECTED ERROR
        /// <summary>
        /// Sets the flag that controls whether the unexpected error dialog is shown.
        /// </summary>
        private void SetModalUnexpectedErrorActive(bool value)
        {
            IsModalUnexpectedErrorActive = value;
        }

        private void RenderUnexpectedErrorModalContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(535, "div");
            builder.AddAttribute(536, "class", "d-flex flex-column");
            builder.AddAttribute(537, CssScope);

            builder.OpenElement(538, "span");
            builder.AddAttribute(539, CssScope);
            // Shows ModalUnexpectedErrorMessage as plain text, so unlike the consent message any
            // HTML in it is escaped.
            builder.AddContent(540, ModalUnexpectedErrorMessage);
            builder.CloseElement();

            builder.OpenComponent<MpkButton>(542);
            builder.AddComponentParameter(543, "Class", "mx-1 mx-sm-3 mx-md-4 mx-xl-5 mt-3");
            builder.AddComponentParameter(544, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
            builder.AddComponentParameter(545, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Button);
            // The lambda wraps OnModalUnexpectedErrorClose so the callback takes no arguments and
            // the click's MouseEventArgs are dropped.
            builder.AddComponentParameter(546, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnModalUnexpectedErrorClose()));
            builder.AddComponentParameter(547, "Text", Lng.App.MainLayoutPage.Button_ModalErrorOk);
            builder.CloseComponent();

            builder.CloseElement();
        }
        #endregion MODAL - UNEXPECTED ERROR

        #region MODAL - USER DELETED OR DISABLED
        /// <summary>
        /// Sets the flag read by the layout to show or hide the dialog for a deleted or missing
        /// user.
        /// </summary>
        private void SetModalUserDeletedOrNotFoundActive(bool value)
        {
            ModalUserDeletedOrNotFoundIsActive = value;
        }

        private void RenderUserDeletedModalContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(556, "div");
            builder.AddAttribute(557, "class", "d-flex flex-column");
            builder.AddAttribute(558, CssScope);

            builder.OpenElement(559, "span");
            builder.AddAttribute(560, CssScope);
            builder.AddContent(561, Lng.App.MainLayoutPage.Modal_UserDeleted_Desc);
            builder.CloseElement();

            builder.OpenComponent<MpkButton>(563);
            builder.AddComponentParameter(564, "Class", "mx-1 mx-sm-3 mx-md-4 mx-xl-5 mt-3");
            builder.AddComponentParameter(565, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
            builder.AddComponentParameter(566, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Button);
            // The close handler is wrapped the same way as the error dialog's and takes no event
            // arguments. This dialog shows only a fixed localized text, so it has no content to
            // set before opening.
            builder.AddComponentParameter(567, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => ModalUserDeletedOrNotFoundClose()));
            builder.AddComponentParameter(568, "Text", Lng.App.MainLayoutPage.Modal_UserDeleted_ButOk);
            builder.CloseComponent();

            builder.CloseElement();
        }
        #endregion MODAL - USER DELETED OR DISABLED
    }
}
