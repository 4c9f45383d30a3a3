/*
 * Builds three pieces of the user account modal by hand with RenderTreeBuilder: a form that sets
 * or changes the password, a form that confirms account deletion, and an error panel with an OK
 * button. Each form is a Radzen template form bound to a model field of the partial class, with
 * its valid and invalid submits wired to the handlers in the EVENTS region. Component reference
 * captures store each form instance in refFieldUserPassword or refFieldUserDelete, so a handler
 * can reset the form after submitting. A valid password submit hashes the new password and calls
 * SessionService to set it or update it, then clears the form. A valid delete submit removes the
 * user, logs out and goes to the Login page.
 */
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Components;
using Radzen;
using Radzen.Blazor;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace LorlaRa.Client.Pages.Users.Components
{
    public partial class UserAccountModal
    {
        /// <summary>
        /// Added as a bare attribute name, with no value, to every element rendered here, so that
        /// scoped style rules keyed on this attribute match these elements; it must equal the scope
        /// attribute of the component's isolated stylesheet, or the styling stops applying.
        /// </summary>
        private const string CssScope = "b-mmqrh89ypy";

        #region FRAGMENTS

        /// <summary>
        /// Sequence numbers only need to be stable and increasing within one builder, so gaps are
        /// allowed. The ChildContent lambda has its own builder, which is why its numbering
        /// restarts at 10. Changing these numbers between renders would make the diff treat the
        /// frames as new elements.
        /// </summary>
        private void RenderPasswordForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenTemplateForm<FormChangeUserPasswordModel>>(0);
            builder.AddComponentParameter(1, "Data", FieldUserPassword);
            builder.AddComponentParameter(2, "Submit", EventCallback.Factory.Create<FormChangeUserPasswordModel>(this, OnUserPasswordChangeOrSetValid));
            builder.AddComponentParameter(3, "InvalidSubmit", EventCallback.Factory.Create<FormInvalidSubmitEventArgs>(this, OnUserPasswordChangeOrSetInvalid));
            builder.AddComponentParameter(4, "Style", "width: 100%; flex: 1;");
            // The EditContext argument goes unused; the fragment reads and writes
            // FieldUserPassword directly, which is the same object passed as the form's Data.
            builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => content =>
            {
                content.OpenElement(10, "div");
                content.AddAttribute(11, "class", "container");
                content.AddAttribute(12, CssScope);

                // New password
                content.OpenElement(20, "div");
                content.AddAttribute(21, "class", "row ptl-row-item");
                content.AddAttribute(22, CssScope);
                content.OpenElement(23, "div");
                content.AddAttribute(24, "class", "col-12 col-md-5");
                content.AddAttribute(25, CssScope);
                content.OpenElement(26, "span");
                content.AddAttribute(27, "class", "ptl-caption");
                content.AddAttribute(28, CssScope);
                content.AddContent(29, Lng.UserApp.UserAccountPage.CaptionNewPassword);
                content.CloseElement();
                content.CloseElement();
                content.OpenElement(30, "div");
                content.AddAttribute(31, "class", "col-12 col-md-7");
                content.AddAttribute(32, CssScope);
                content.OpenElement(33, "div");
                content.AddAttribute(34, "class", "d-flex flex-column");
                content.AddAttribute(35, CssScope);

                // The Name "ComponentPassword" is what the validators below refer to through their
                // Component parameter, so renaming it means renaming it in each of them.
                content.OpenComponent<RadzenPassword>(36);
                content.AddComponentParameter(37, "AutoCompleteType", AutoCompleteType.Off);
                content.AddComponentParameter(38, "Name", "ComponentPassword");
                content.AddComponentParameter(39, "Value", FieldUserPassword.Password);
                // ValueChanged writes the typed text back into the model and ValueExpression names
                // that same property, which gives two-way binding and lets the form tie validation
                // messages to this field.
                content.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { FieldUserPassword.Password = value; }));
                content.AddComponentParameter(41, "ValueExpression", (Expression<Func<string>>)(() => FieldUserPassword.Password));
                content.CloseComponent();

                // Hidden while the field is empty, so an untouched field shows no length error;
                // "abc" shows it (3 < 8), "abcdefgh" does not. An empty new password is blocked by
                // the disabled submit button rather than by a validator.
                content.OpenComponent<RadzenLengthValidator>(42);
                content.AddComponentParameter(43, "Component", "ComponentPassword");
                content.AddComponentParameter(44, "Min", (int?)8);
                content.AddComponentParameter(45, "Text", string.Format(Lng.App.Validations.MinCharacters, "8"));
                content.AddComponentParameter(46, "Visible", !string.IsNullOrEmpty(FieldUserPassword.Password));
                content.CloseComponent();

                content.OpenComponent<PtRadzenCustomValidator>(47);
                content.AddComponentParameter(48, "Component", "ComponentPassword");
                content.AddComponentParameter(49, "Text", Lng.App.Validations.OneUpperLetter);
                // Passes only when at least one character is upper case: "password1" fails,
                // "Password1" passes, and a null value fails.
                content.AddComponentParameter(50, "ValidationFunc", (Func<object, bool>)(args => args != null && args.ToString().Any(char.IsUpper)));
                content.AddComponentParameter(51, "Visible", !string.IsNullOrEmpty(FieldUserPassword.Password));
                content.CloseComponent();

                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                // Password confirmation
                content.OpenElement(60, "div");
                content.AddAttribute(61, "class", "row ptl-row-item");
                content.AddAttribute(62, CssScope);
                content.OpenElement(63, "div");
                content.AddAttribute(64, "class", "col-12 col-md-5");
                content.AddAttribute(65, CssScope);
                content.OpenElement(66, "span");
                content.AddAttribute(67, "class", "ptl-caption");
                content.AddAttribute(68, CssScope);
                content.AddContent(69, Lng.UserApp.UserAccountPage.CaptionNewPasswordConfirm);
                content.CloseElement();
                content.CloseElement();
                content.OpenElement(70, "div");
                content.AddAttribute(71, "class", "col-12 col-md-7");
                content.AddAttribute(72, CssScope);
                content.OpenElement(73, "div");
                content.AddAttribute(74, "class", "d-flex flex-column");
                content.AddAttribute(75, CssScope);

                content.OpenComponent<RadzenPassword>(76);
                content.AddComponentParameter(77, "AutoCompleteType", AutoCompleteType.Off);
                content.AddComponentParameter(78, "Name", "ComponentPasswordConfirm");
                content.AddComponentParameter(79, "Value", FieldUserPassword.PasswordConfirm);
                content.AddComponentParameter(80, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { FieldUserPassword.PasswordConfirm = value; }));
                content.AddComponentParameter(81, "ValueExpression", (Expression<Func<string>>)(() => FieldUserPassword.PasswordConfirm));
                content.CloseComponent();

                // Unlike the new-password field, the confirmation has a required validator, and it
                // is always visible.
                content.OpenComponent<RadzenRequiredValidator>(82);
                content.AddComponentParameter(83, "Component", "ComponentPasswordConfirm");
                content.AddComponentParameter(84, "Text", Lng.App.Validations.RequiredFields);
                content.CloseComponent();

                content.OpenComponent<RadzenLengthValidator>(85);
                content.AddComponentParameter(86, "Component", "ComponentPasswordConfirm");
                content.AddComponentParameter(87, "Min", (int?)8);
                content.AddComponentParameter(88, "Text", string.Format(Lng.App.Validations.MinCharacters, "8"));
                content.AddComponentParameter(89, "Visible", !string.IsNullOrEmpty(FieldUserPassword.PasswordConfirm));
                content.CloseComponent();

                content.OpenComponent<PtRadzenCustomValidator>(90);
                content.AddComponentParameter(91, "Component", "ComponentPasswordConfirm");
                content.AddComponentParameter(92, "Text", Lng.App.Validations.OneUpperLetter);
                content.AddComponentParameter(93, "Visible", !string.IsNullOrEmpty(FieldUserPassword.PasswordConfirm));
                content.AddComponentParameter(94, "ValidationFunc", (Func<object, bool>)(args => args != null && args.ToString().Any(char.IsUpper)));
                content.CloseComponent();

                // This check ignores its argument and compares the two model properties with
                // ordinary string equality, so case matters: "Abcdefgh" and "abcdefgh" count as
                // different. It is shown only once both fields have text, so a half-filled form
                // does not flag a mismatch.
                content.OpenComponent<PtRadzenCustomValidator>(95);
                content.AddComponentParameter(96, "Component", "ComponentPasswordConfirm");
                content.AddComponentParameter(97, "Text", Lng.App.Validations.DifferentPassword);
                content.AddComponentParameter(98, "Visible", !string.IsNullOrEmpty(FieldUserPassword.PasswordConfirm) && !string.IsNullOrEmpty(FieldUserPassword.Password));
                content.AddComponentParameter(99, "ValidationFunc", (Func<object, bool>)(args => FieldUserPassword.Password == FieldUserPassword.PasswordConfirm));
                content.CloseComponent();

                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                // Submit
                content.OpenElement(110, "div");
                content.AddAttribute(111, "class", "row ptl-row-item");
                content.AddAttribute(112, CssScope);
                content.OpenElement(113, "div");
                content.AddAttribute(114, "class", "col-12");
                content.AddAttribute(115, CssScope);
                content.OpenElement(116, "div");
                content.AddAttribute(117, "class", "d-flex flex-row align-items-center justify-content-end");
                content.AddAttribute(118, CssScope);
                content.OpenComponent<MpkButton>(119);
                content.AddComponentParameter(120, "Class", "");
                // The button stays disabled until both fields have text, which is what stops an
                // empty password from reaching the valid-submit handler.
                content.AddComponentParameter(121, "Disabled", string.IsNullOrEmpty(FieldUserPassword.Password) || string.IsNullOrEmpty(FieldUserPassword.PasswordConfirm));
                content.AddComponentParameter(122, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                content.AddComponentParameter(123, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Submit);
                // The label follows the same test the submit handler uses: a user with no
                // DatePasswordLastChange gets the "set" text, and one with a date gets the
                // "change" text.
                content.AddComponentParameter(124, "Text", SessionService.User.DatePasswordLastChange.HasValue ? Lng.UserApp.UserAccountPage.Button_ChangePassword : Lng.UserApp.UserAccountPage.Button_SetPassword);
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                content.CloseElement();
            }));
            // The form instance is captured on render so OnUserPasswordChangeOrSetValid can call
            // Reset on it; the handler depends on this field being assigned before any submit.
            builder.AddComponentReferenceCapture(6, value => refFieldUserPassword = (RadzenTemplateForm<FormChangeUserPasswordModel>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a confirmation form bound to FieldUserDelete. It has no input fields, so a submit
        /// goes to OnUserDeleteValid unless the model fails validation on its own.
        /// </summary>
        private void RenderDeleteForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenTemplateForm<FormDeleteUserModel>>(0);
            builder.AddComponentParameter(1, "Data", FieldUserDelete);
            builder.AddComponentParameter(2, "Submit", EventCallback.Factory.Create<FormDeleteUserModel>(this, OnUserDeleteValid));
            builder.AddComponentParameter(3, "InvalidSubmit", EventCallback.Factory.Create<FormInvalidSubmitEventArgs>(this, OnUserDeleteInvalid));
            builder.AddComponentParameter(4, "Style", "width: 100%; flex: 1;");
            builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => content =>
            {
                content.OpenElement(10, "div");
                content.AddAttribute(11, "class", "container");
                content.AddAttribute(12, CssScope);

                // Question
                content.OpenElement(20, "div");
                content.AddAttribute(21, "class", "row ptl-row-item");
                content.AddAttribute(22, CssScope);
                content.OpenElement(23, "div");
                content.AddAttribute(24, "class", "col-12");
                content.AddAttribute(25, CssScope);
                content.OpenElement(26, "span");
                content.AddAttribute(27, "class", "ptl-delete-question");
                content.AddAttribute(28, CssScope);
                content.AddContent(29, Lng.UserApp.UserAccountModal.DeleteQuestion);
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                // Buttons
                content.OpenElement(40, "div");
                content.AddAttribute(41, "class", "row ptl-row-item");
                content.AddAttribute(42, CssScope);
                content.OpenElement(43, "div");
                content.AddAttribute(44, "class", "col-12");
                content.AddAttribute(45, CssScope);
                content.OpenElement(46, "div");
                content.AddAttribute(47, "class", "d-flex flex-row align-items-center justify-content-end");
                content.AddAttribute(48, CssScope);

                // The cancel button uses the plain Button HTML type, so clicking it closes the
                // modal through OnUserDeleteModalClose without submitting the form.
                content.OpenComponent<MpkButton>(49);
                content.AddComponentParameter(50, "Class", "me-3");
                content.AddComponentParameter(51, "ButtonType", (MpkButtonType?)MpkButtonType.Additional);
                content.AddComponentParameter(52, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Button);
                content.AddComponentParameter(53, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnUserDeleteModalClose));
                content.AddComponentParameter(54, "Text", Lng.UserApp.UserAccountModal.Button_Cancel);
                content.CloseComponent();

                // This is the form's only submit button; pressing it runs validation and then
                // OnUserDeleteValid or OnUserDeleteInvalid.
                content.OpenComponent<MpkButton>(55);
                content.AddComponentParameter(56, "Class", "");
                content.AddComponentParameter(57, "ButtonType", (MpkButtonType?)MpkButtonType.Danger);
                content.AddComponentParameter(58, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Submit);
                content.AddComponentParameter(59, "Text", Lng.UserApp.UserAccountModal.Button_ConfirmDelete);
                content.CloseComponent();

                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                content.CloseElement();
            }));
            // Stores the delete form instance in refFieldUserDelete in the same way the password
            // form is stored above.
            builder.AddComponentReferenceCapture(6, value => refFieldUserDelete = (RadzenTemplateForm<FormDeleteUserModel>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a plain panel, not a form: it shows ModalUpdateErrorInfoText and an OK button
        /// that calls OnUpdateErrorModalClose.
        /// </summary>
        private void RenderUpdateErrorContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row ptl-row-item");
            builder.AddAttribute(5, CssScope);
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-12");
            builder.AddAttribute(8, CssScope);
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "d-flex flex-column");
            builder.AddAttribute(11, CssScope);
            builder.OpenElement(12, "span");
            builder.AddAttribute(13, CssScope);
            builder.AddContent(14, ModalUpdateErrorInfoText);
            builder.CloseElement();
            builder.OpenComponent<MpkButton>(15);
            builder.AddComponentParameter(16, "Class", "");
            builder.AddComponentParameter(17, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
            builder.AddComponentParameter(18, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Button);
            // The parameterless lambda adapts the handler to the callback's expected signature,
            // since OnUpdateErrorModalClose takes no mouse event arguments.
            builder.AddComponentParameter(19, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnUpdateErrorModalClose()));
            builder.AddComponentParameter(20, "Text", Lng.UserApp.UserAccountModal.Button_ModalErrorOk);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Runs only after the form's validators pass. Only the hash from MpkSecurity is passed on
        /// to SessionService, never the plain password.
        /// </summary>
        async Task OnUserPasswordChangeOrSetValid(FormChangeUserPasswordModel model)
        {
            string passwordHash = await MpkSecurity.GetPasswordHash(model.Password);
            // A null DatePasswordLastChange means no password has been set yet, so SetPassword is
            // used; otherwise UpdatePassword is used. This is the same test that picks the button
            // label.
            if (SessionService.User.DatePasswordLastChange == null)
                await SessionService.SetPassword(SessionService.User.UniqueId, passwordHash);
            else
                await SessionService.UpdatePassword(SessionService.User.UniqueId, passwordHash);
            // The form is reset only after the awaited save returns; if hashing or the save
            // throws, this line is not reached and the entered values stay in the form.
            await refFieldUserPassword.Reset();
        }

        /// <summary>
        /// The handler contains no await, so it runs synchronously and only writes the event
        /// arguments to the console; the user sees the validators' messages instead.
        /// </summary>
        async Task OnUserPasswordChangeOrSetInvalid(FormInvalidSubmitEventArgs args)
        {
            Console.WriteLine(args.ToString());
        }

        /// <summary>
        /// The user is deleted first, while SessionService.User still holds the id. Logout and
        /// navigation follow, and they are skipped if DeleteUser throws.
        /// </summary>
        async Task OnUserDeleteValid(FormDeleteUserModel model)
        {
            await SessionService.DeleteUser(SessionService.User.UniqueId);

            SessionService.Logout();
            // The relative route "Login" is resolved against the app's base address by the
            // navigation manager.
            MpkNavManager.NavigateTo($"Login");
        }

        async Task OnUserDeleteInvalid(FormInvalidSubmitEventArgs args)
        {
            Console.WriteLine(args.ToString());
        }

        /// <summary>
        /// Reached from the cancel button. It closes the modal through PtModal and leaves
        /// FieldUserDelete unchanged.
        /// </summary>
        async Task OnUserDeleteModalClose()
        {
            await PtModal.CloseModal();
        }

        /// <summary>
        /// The as-cast gives null when App.MainPage is not a MainLayout, and the call then throws,
        /// so this path expects the main page to be that layout.
        /// </summary>
        async Task OnUpdateErrorModalClose()
        {
            await (App.MainPage as MainLayout).HideModalView();
        }

        #endregion
    }
}
