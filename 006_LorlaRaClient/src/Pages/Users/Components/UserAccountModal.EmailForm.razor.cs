/*
 * Renders the change-email part of the user account modal by building the render tree by hand.
 * RenderUserEmailForm wraps a Radzen template form bound to FieldUserEmail, sends valid submits to
 * OnUserEmailSaveValid and invalid ones to OnUserEmailSaveInvalid, and lets RenderUserEmailFields
 * draw its content. That method lays out an optional read-only current-email row, rows for the new
 * email and its confirmation, and a submit button. Validators find their inputs through the Name
 * strings given to the text boxes. The helpers open styled elements and validators using fixed
 * runs of sequence numbers, so each caller spaces its numbers to leave room for them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.Extensions;
using Radzen.Blazor;
using System;
using System.Linq.Expressions;

namespace LorlaRa.Client.Pages.Users.Components;

public partial class UserAccountModal : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to every element opened through OpenScopedElement, so styles
    /// scoped to this attribute match the form's markup.
    /// </summary>
    private const string EmailFormCssScope = "b-mmqrh89ypy";

    private void RenderUserEmailForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenTemplateForm<FormChangeUserEmailModel>>(453);
        builder.AddComponentParameter(454, "Data", FieldUserEmail);
        builder.AddComponentParameter(455, "Submit", EventCallback.Factory.Create<FormChangeUserEmailModel>(this, OnUserEmailSaveValid));
        builder.AddComponentParameter(456, "InvalidSubmit", EventCallback.Factory.Create<Radzen.FormInvalidSubmitEventArgs>(this, OnUserEmailSaveInvalid));
        builder.AddComponentParameter(457, "Style", "width: 100%; flex: 1;");
        // The EditContext argument is ignored; the lambda returns the RenderUserEmailFields method
        // group, which serves as the form's child content.
        builder.AddAttribute(458, "ChildContent", (RenderFragment<EditContext>)(context => RenderUserEmailFields));
        // Stores the rendered form instance in refFieldUserEmail once rendering has taken place,
        // so the field is unset before the first render.
        builder.AddComponentReferenceCapture(584, value => refFieldUserEmail = (RadzenTemplateForm<FormChangeUserEmailModel>)value);
        builder.CloseComponent();
    }

    private void RenderUserEmailFields(RenderTreeBuilder builder)
    {
        // The container div stays open for the whole method and is closed by the fourth
        // CloseElement at the end.
        OpenScopedElement(builder, 459, "div", "container");

        // The current-email row appears only when the model carries a current address, so a user
        // without one sees just the new-email fields.
        if (!string.IsNullOrEmpty(FieldUserEmail.CurrentEmail))
        {
            OpenScopedElement(builder, 462, "div", "row ptl-row-item");
            // RenderCaption uses seven sequence numbers, 465 through 471, which is why the next
            // element starts at 473.
            RenderCaption(builder, 465, Lng.UserApp.UserAccountModal.CaptionCurrentEmail);
            OpenScopedElement(builder, 473, "div", "col-12 col-md-7");
            OpenScopedElement(builder, 476, "div", "d-flex flex-column");

            builder.OpenComponent<RadzenTextBox>(479);
            builder.AddComponentParameter(480, "MaxLength", (long?)64);
            builder.AddComponentParameter(481, "AutoCompleteType", AutoCompleteType.Off);
            builder.AddComponentParameter(482, "Name", "ComponentCurrentEmail");
            builder.AddComponentParameter(483, "Disabled", true);
            builder.AddComponentParameter(484, "Value", FieldUserEmail.CurrentEmail);
            builder.AddComponentParameter(485, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { FieldUserEmail.CurrentEmail = value; }));
            builder.AddComponentParameter(486, "ValueExpression", (Expression<Func<string>>)(() => FieldUserEmail.CurrentEmail));
            builder.CloseComponent();

            RenderRequiredValidator(builder, 488, "ComponentCurrentEmail");

            if (!string.IsNullOrEmpty(FieldUserEmail.CurrentEmail))
            {
                RenderEmailFormatValidator(builder, 491, "ComponentCurrentEmail", () => FieldUserEmail.CurrentEmail);
            }

            // These three closes end the flex column, the column div and the row, in reverse order
            // of opening.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        OpenScopedElement(builder, 495, "div", "row ptl-row-item");
        RenderCaption(builder, 498, Lng.UserApp.UserAccountModal.CaptionNewEmail);
        OpenScopedElement(builder, 506, "div", "col-12 col-md-7");
        OpenScopedElement(builder, 509, "div", "d-flex flex-column");

        builder.OpenComponent<RadzenTextBox>(512);
        builder.AddComponentParameter(513, "MaxLength", (long?)64);
        builder.AddComponentParameter(514, "AutoCompleteType", AutoCompleteType.Off);
        builder.AddComponentParameter(515, "Name", "ComponentEmail");
        builder.AddComponentParameter(516, "Value", FieldUserEmail.NewEmail);
        builder.AddComponentParameter(517, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { FieldUserEmail.NewEmail = value; }));
        builder.AddComponentParameter(518, "ValueExpression", (Expression<Func<string>>)(() => FieldUserEmail.NewEmail));
        builder.CloseComponent();

        RenderRequiredValidator(builder, 520, "ComponentEmail");

        // The comparison and format checks are added only once something has been typed, so an
        // empty box reports only the required message.
        if (!string.IsNullOrEmpty(FieldUserEmail.NewEmail))
        {
            if (!string.IsNullOrEmpty(FieldUserEmail.CurrentEmail))
            {
                builder.OpenComponent<PtRadzenCustomValidator>(523);
                builder.AddComponentParameter(524, "Component", "ComponentEmail");
                builder.AddComponentParameter(525, "Text", Lng.App.Validations.ThatSameEmail);
                builder.AddComponentParameter(526, "ValidationFunc", new Func<object, bool>(args =>
                    !FieldUserEmail.CurrentEmail.Equals(FieldUserEmail.NewEmail, StringComparison.InvariantCultureIgnoreCase)));
                builder.CloseComponent();
            }

            RenderEmailFormatValidator(builder, 527, "ComponentEmail", () => FieldUserEmail.NewEmail);
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The confirmation box has no MaxLength, unlike the other two inputs.
        OpenScopedElement(builder, 532, "div", "row ptl-row-item");
        RenderCaption(builder, 535, Lng.UserApp.UserAccountModal.CaptionNewEmailConfirm);
        OpenScopedElement(builder, 543, "div", "col-12 col-md-7");
        OpenScopedElement(builder, 546, "div", "d-flex flex-column");

        builder.OpenComponent<RadzenTextBox>(549);
        builder.AddComponentParameter(550, "AutoCompleteType", AutoCompleteType.Off);
        builder.AddComponentParameter(551, "Name", "ComponentEmailConfirm");
        builder.AddComponentParameter(552, "Value", FieldUserEmail.NewEmailConfirm);
        builder.AddComponentParameter(553, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { FieldUserEmail.NewEmailConfirm = value; }));
        builder.AddComponentParameter(554, "ValueExpression", (Expression<Func<string>>)(() => FieldUserEmail.NewEmailConfirm));
        builder.CloseComponent();

        RenderRequiredValidator(builder, 556, "ComponentEmailConfirm");

        if (!string.IsNullOrEmpty(FieldUserEmail.NewEmailConfirm))
        {
            RenderEmailFormatValidator(builder, 559, "ComponentEmailConfirm", () => FieldUserEmail.NewEmailConfirm);

            builder.OpenComponent<PtRadzenCustomValidator>(563);
            builder.AddComponentParameter(564, "Component", "ComponentEmailConfirm");
            builder.AddComponentParameter(565, "Text", Lng.App.Validations.DifferentEmail);
            // Both strings are known to be non-empty only when this validator is rendered, so the
            // mismatch message shows only after both boxes hold text.
            builder.AddComponentParameter(566, "Visible", !string.IsNullOrEmpty(FieldUserEmail.NewEmailConfirm) && !string.IsNullOrEmpty(FieldUserEmail.NewEmail));
            builder.AddComponentParameter(567, "ValidationFunc", new Func<object, bool>(args => FieldUserEmail.NewEmail == FieldUserEmail.NewEmailConfirm));
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        OpenScopedElement(builder, 569, "div", "row ptl-row-item");
        OpenScopedElement(builder, 572, "div", "col-12");
        OpenScopedElement(builder, 575, "div", "d-flex flex-row align-items-center justify-content-end");

        builder.OpenComponent<MpkButton>(578);
        builder.AddComponentParameter(579, "Class", "");
        // The submit button stays disabled until both the new email and its confirmation hold
        // text; pressing it submits the form, which runs the validators and calls the valid or
        // invalid handler.
        builder.AddComponentParameter(580, "Disabled", string.IsNullOrEmpty(FieldUserEmail.NewEmail) || string.IsNullOrEmpty(FieldUserEmail.NewEmailConfirm));
        builder.AddComponentParameter(581, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
        builder.AddComponentParameter(582, "HtmlButtonType", (HtmlButtonType?)HtmlButtonType.Submit);
        builder.AddComponentParameter(583, "Text", Lng.UserApp.UserAccountModal.Button_UpdateEmail);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        // The fourth close ends the container div opened at the start of the method.
        builder.CloseElement();
    }

    /// <summary>
    /// Uses three sequence numbers, sequence through sequence + 2, and leaves the element open for
    /// the caller to close.
    /// </summary>
    private static void OpenScopedElement(RenderTreeBuilder builder, int sequence, string elementName, string cssClass)
    {
        builder.OpenElement(sequence, elementName);
        builder.AddAttribute(sequence + 1, "class", cssClass);
        builder.AddAttribute(sequence + 2, EmailFormCssScope);
    }

    /// <summary>
    /// Opens a div at sequence and a span at sequence + 3, each taking three numbers, then adds the
    /// text at sequence + 6 and closes both.
    /// </summary>
    private static void RenderCaption(RenderTreeBuilder builder, int sequence, string caption)
    {
        OpenScopedElement(builder, sequence, "div", "col-12 col-md-5");
        OpenScopedElement(builder, sequence + 3, "span", "ptl-caption");
        builder.AddContent(sequence + 6, caption);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Uses three sequence numbers and shows the shared required-fields text for the input whose
    /// Name matches componentName.
    /// </summary>
    private void RenderRequiredValidator(RenderTreeBuilder builder, int sequence, string componentName)
    {
        builder.OpenComponent<RadzenRequiredValidator>(sequence);
        builder.AddComponentParameter(sequence + 1, "Component", componentName);
        builder.AddComponentParameter(sequence + 2, "Text", Lng.App.Validations.RequiredFields);
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses four sequence numbers. getEmail is read each time the validator runs, so it checks the
    /// value the field holds at validation time, not at render time.
    /// </summary>
    private void RenderEmailFormatValidator(RenderTreeBuilder builder, int sequence, string componentName, Func<string> getEmail)
    {
        builder.OpenComponent<RadzenCustomValidator>(sequence);
        builder.AddComponentParameter(sequence + 1, "Validator", new Func<bool>(() => StringValidationExtension.IsValidEmail(getEmail())));
        builder.AddComponentParameter(sequence + 2, "Component", componentName);
        builder.AddComponentParameter(sequence + 3, "Text", Lng.App.Validations.IncorrectEmail);
        builder.CloseComponent();
    }
}
