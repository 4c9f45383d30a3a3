/*
 * Builds the checkout page's markup on every render as one Radzen template form over FormModel.
 * Contact, summary, delivery, consents and comment sections sit above a footer with back and order
 * buttons, and the page's modals follow. The markup branches on SessionService.OrderMode, on the
 * order's delivery and payment methods and on flags in FormModel, so the same tree serves normal
 * checkout and ReCheckout. Address and parcel-point rules are custom validators attached by name
 * to hidden text boxes, and the footer's submit button runs them all before the valid or invalid
 * handler is called. Which modal is open follows CurrentModal, and the TypeInference helpers open
 * the generic RadzenCheckBox for the page's two bound checkboxes.
 */
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Main.Components;
using LorlaRa.Client.Pages.Users.Components;
using LorlaRa.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using static MelnoLia.CosmosDb.Model.MelnoLia.Enums;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using Radzen;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.JSInterop;

namespace LorlaRa.Client.Pages.Main
{
    public partial class CheckoutPage2 : OrderProcessBasePage
    {

        #region Partial methods

        /// <summary>
        /// Blazor calls this on every render and rebuilds the whole frame list from the page's
        /// current state, so every value read here is read again on the next pass. Handlers are
        /// wrapped with EventCallback.Factory.Create(this, ...), and that makes Blazor re-render
        /// this page after a handler finishes. Changing FormModel, CurrentModal or the busy flags
        /// inside a handler is therefore enough to update the markup, with no extra refresh call
        /// needed in the tree itself.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The form renders only once the page is initialized, not refreshing, and both the
            // order and the session user exist. Every branch below reads FormModel.Order and
            // SessionService.User without null checks, so this guard must stay ahead of them. In
            // all other cases a spinner is shown instead.
            if (IsRefreshing == false && IsInitialized == true && FormModel.Order != null && SessionService.User != null)
            {
                // The whole page sits inside one RadzenTemplateForm bound to FormModel. The
                // footer's submit button sends it to OnCheckoutValid when every validator passes,
                // or to OnCheckoutInvalid when any fails.
                __builder.OpenComponent<Radzen.Blazor.RadzenTemplateForm<CheckoutPage2.CheckoutPageFormModel>>(0);
                // FormModel is the form's Data value, and the EditContext handed to ChildContent
                // belongs to this form. The Value, ValueChanged and ValueExpression triples
                // further down register their fields with that context. That is how validators
                // inside the form find the components they name.
                __builder.AddComponentParameter(1, "Data", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CheckoutPage2.CheckoutPageFormModel>(FormModel));
                // The callback is typed on CheckoutPageFormModel, so OnCheckoutValid is handed the
                // form's Data value rather than an event-args object. That is the same FormModel
                // whose members the fields below write into.
                __builder.AddComponentParameter(2, "Submit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<CheckoutPage2.CheckoutPageFormModel>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<CheckoutPage2.CheckoutPageFormModel>(this, OnCheckoutValid)));
                // InvalidSubmit carries FormInvalidSubmitEventArgs instead of the model. Any
                // failing validator inside the form sends the click here, including the ones
                // attached to hidden anchor boxes that the user cannot see or focus.
                __builder.AddComponentParameter(3, "InvalidSubmit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Radzen.FormInvalidSubmitEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Radzen.FormInvalidSubmitEventArgs>(this, OnCheckoutInvalid)));
                __builder.AddComponentParameter(4, "Style", "width: 100%; flex: 1;");
                // The EditContext parameter named context is never read inside this fragment.
                // Every field, validator and condition reaches FormModel and SessionService
                // through the page instead. The fragment is a closure over the page, so it sees
                // page state as it is when the form renders its child content.
                __builder.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((Microsoft.AspNetCore.Components.Forms.EditContext context) => __builder2 =>
                {
                    // The integer in each builder call is a fixed sequence number that Blazor's
                    // diff uses to match frames between renders. Because each if block has its own
                    // numbers, toggling a condition adds or removes only that block's frames and
                    // leaves the rest of the tree matched as before.
                    __builder2.OpenElement(6, "div");
                    // This div holds everything the form renders: the top bar, the content
                    // sections, the footer and every modal. The modals and their buttons are
                    // therefore also inside the form element.
                    __builder2.AddAttribute(7, "class", "d-flex flex-column ptg-customizable-layout ptl-checkout-page");
                    // Every element carries the valueless b-5koftiupkt attribute, which Blazor's
                    // scoped CSS for this page uses to match its elements. Any element added to
                    // this tree needs the same attribute to pick up the page's isolated styles.
                    __builder2.AddAttribute(8, "b-5koftiupkt");
                    __builder2.OpenElement(9, "div");
                    __builder2.AddAttribute(10, "class", "ptg-top ptl-top");
                    __builder2.AddAttribute(11, "b-5koftiupkt");
                    __builder2.OpenElement(12, "div");
                    __builder2.AddAttribute(13, "class", " container-md");
                    __builder2.AddAttribute(14, "b-5koftiupkt");
                    __builder2.OpenElement(15, "div");
                    __builder2.AddAttribute(16, "class", "row");
                    __builder2.AddAttribute(17, "b-5koftiupkt");
                    __builder2.OpenElement(18, "div");
                    // Below md this column takes ten of the twelve grid columns, and the close
                    // icon added after the column sits in the same row beside it. From md up the
                    // column spans the full row width.
                    __builder2.AddAttribute(19, "class", "col-10 col-md-12");
                    __builder2.AddAttribute(20, "b-5koftiupkt");
                    __builder2.OpenElement(21, "div");
                    __builder2.AddAttribute(22, "class", "ptl-top-content");
                    __builder2.AddAttribute(23, "b-5koftiupkt");
                    __builder2.OpenElement(24, "div");
                    __builder2.AddAttribute(25, "class", "d-flex flex-row align-items-center justify-content-between  ");
                    // The relative position with hidden overflow clips OrderProgressPresenter to
                    // this box, so anything it draws past the edges is not visible.
                    __builder2.AddAttribute(26, "style", "position: relative; overflow: hidden;");
                    __builder2.AddAttribute(27, "b-5koftiupkt");
                    // OrderProgressPresenter receives no parameters from this page. Nothing it
                    // shows comes from the values read in this method.
                    __builder2.OpenComponent<LorlaRa.Client.Pages.Main.Components.OrderProgressPresenter>(28);
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    // These markup frames carry only the whitespace between tags. They become text
                    // nodes between inline elements, so removing them can change the spacing the
                    // browser puts between neighbouring inline items.
                    __builder2.AddMarkupContent(29, "\r\n                        ");
                    __builder2.OpenComponent<MelnoLia.BlazorComponents.Components.PtIcon>(30);
                    __builder2.AddComponentParameter(31, "Src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MelnoLia.BlazorComponents.Components.PtMaterialIcons>(PtMaterialIcons.Cancel));
                    // The close icon and the footer's Back button both call GoBack(null). Leaving
                    // the page by either route runs the same handler with the same argument.
                    __builder2.AddComponentParameter(32, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => GoBack(null))));
                    __builder2.AddComponentParameter(33, "Class", "ptg-top-icon-close ptl-top-icon-close");
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(34, "\r\n\r\n            ");
                    __builder2.OpenElement(35, "div");
                    // This container holds all five content sections in one Bootstrap row. Their
                    // order and col-lg classes, not their source order, decide where each one
                    // lands on screen.
                    __builder2.AddAttribute(36, "class", "ptg-page-container ptg-content ptl-content");
                    __builder2.AddAttribute(37, "b-5koftiupkt");
                    __builder2.OpenElement(38, "div");
                    __builder2.AddAttribute(39, "class", " container");
                    __builder2.AddAttribute(40, "b-5koftiupkt");
                    __builder2.OpenElement(41, "div");
                    __builder2.AddAttribute(42, "class", "row");
                    __builder2.AddAttribute(43, "b-5koftiupkt");
                    __builder2.OpenElement(44, "div");
                    // The sections are written as contact, summary, delivery, consents, comment,
                    // but the order classes rearrange them. Below lg, contact is order-1, delivery
                    // order-2, summary order-3, then consents and comment, so a phone shows
                    // contact, delivery, summary, consents, comment. From lg, order-lg-1 to
                    // order-lg-5 keep the written order. With col-lg-7 on contact and delivery and
                    // col-lg-5 on summary and consents, contact and summary share the first row,
                    // delivery and consents the second, and comment takes the right side of a
                    // third.
                    __builder2.AddAttribute(45, "class", "col-12 order-1 order-lg-1 col-lg-7 ptl-section-contact");
                    __builder2.AddAttribute(46, "b-5koftiupkt");
                    __builder2.OpenElement(47, "div");
                    __builder2.AddAttribute(48, "class", "d-flex flex-column ptl-section");
                    __builder2.AddAttribute(49, "b-5koftiupkt");
                    __builder2.OpenComponent<LorlaRa.Client.Components.PtSection>(50);
                    // Like the delivery section, this PtSection gets only a Title and uses its
                    // default line start, while summary, consents and comment pass LineStart.Left.
                    // The section's content is not a child of the component but the sibling markup
                    // that follows it.
                    __builder2.AddComponentParameter(51, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.SectionContact));
                    __builder2.CloseComponent();

                    // Normal checkout shows the contact address read-only, with a button to pick
                    // another. ReCheckout instead edits the address inline and adds an email
                    // field.
                    if (SessionService.OrderMode != OrderMode.ReCheckout)
                    {
                        // This wrapper spans the address row, the change button row and the
                        // optional invoice checkbox. It closes only after the invoice block, so
                        // all three stay stacked in one column.
                        __builder2.OpenElement(52, "div");
                        __builder2.AddAttribute(53, "class", "d-flex flex-column");
                        __builder2.AddAttribute(54, "b-5koftiupkt");
                        __builder2.OpenElement(55, "div");
                        // This row holds the address column and the change button. It wraps onto
                        // two lines below md and keeps them side by side from md up.
                        __builder2.AddAttribute(56, "class", "d-flex flex-row flex-wrap flex-md-nowrap w-100 align-items-start");
                        __builder2.AddAttribute(57, "b-5koftiupkt");
                        __builder2.OpenElement(58, "div");
                        __builder2.AddAttribute(59, "class", "d-flex flex-column w-100");
                        __builder2.AddAttribute(60, "b-5koftiupkt");
                        __builder2.OpenComponent<LorlaRa.Client.Pages.Users.Components.AddressPresenter>(61);
                        __builder2.AddComponentParameter(62, "Class", "d-flex w-100");
                        // AddressPresenter only displays FormModel.CustomerDataContact, and
                        // nothing on it writes back to FormModel. In normal checkout the change
                        // button below is how the user picks another contact address.
                        __builder2.AddComponentParameter(63, "Address", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(FormModel.CustomerDataContact));
                        // The contact email is shown as part of the address here. Normal checkout
                        // has no separate email field, unlike the ReCheckout branch.
                        __builder2.AddComponentParameter(64, "DisplayEmail", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(65, "\r\n                                                ");
                        // This hidden text box exists only so the custom validators below have a
                        // named component to attach to. Their checks read
                        // FormModel.CustomerDataContact, not the value of this box.
                        __builder2.OpenComponent<Radzen.Blazor.RadzenTextBox>(66);
                        __builder2.AddComponentParameter(67, "Name", "AddressContactFake");
                        __builder2.AddComponentParameter(68, "Style", "display: none;");
                        // Value, ValueChanged and ValueExpression form a two-way binding.
                        // ValueChanged writes the box's text back into
                        // FormModel.AddressContactFakeBinding, and ValueExpression tells the form
                        // which member the box stands for, so the named component is registered
                        // with the form's EditContext.
                        __builder2.AddComponentParameter(69, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(FormModel.AddressContactFakeBinding));
                        __builder2.AddComponentParameter(70, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => FormModel.AddressContactFakeBinding = __value, FormModel.AddressContactFakeBinding))));
                        __builder2.AddComponentParameter(71, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(() => FormModel.AddressContactFakeBinding));
                        __builder2.CloseComponent();

                        // The full delivery-address check applies unless the order is parcel
                        // delivery paid in cash. It also applies to a registered user with no
                        // email, even for parcel delivery with cash. Otherwise the lighter
                        // in-store pickup check is used.
                        if (SessionService.Order.DeliveryMethod != DeliveryMethod.InStorePickup || SessionService.Order.PaymentMethod != PaymentMethod.PayOnPickup || (SessionService.User.IsNotRegisteredUser == false && string.IsNullOrEmpty(SessionService.User.Email)))
                        {
                            // Worked cases for the condition above. Shipping with any payment
                            // takes this branch. InStorePickup with PayOnPickup and a user whose
                            // IsNotRegisteredUser is true takes the else branch. InStorePickup
                            // with PayOnPickup and a user whose IsNotRegisteredUser is false and
                            // whose Email is null or empty takes this branch again. The choice
                            // reads SessionService at render time, so the set of validators
                            // follows those values only after a re-render.
                            __builder2.OpenComponent<Radzen.Blazor.RadzenCustomValidator>(72);
                            __builder2.AddComponentParameter(73, "Component", "AddressContactFake");
                            __builder2.AddComponentParameter(74, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Validator_AddressNotCompleted));
                            // The Validator delegate does not run while the tree is built. Radzen
                            // calls it when the form validates, and it reads
                            // FormModel.CustomerDataContact at that moment, so an address picked
                            // in the modal after this render is the one that gets checked.
                            __builder2.AddComponentParameter(75, "Validator", (System.Func<bool>)(() => IsVerifiedAddressForDelivery(FormModel.CustomerDataContact)));
                            __builder2.CloseComponent();

                            // The supported-country check runs only when a country is set. An
                            // address with no country therefore reports only "not completed", not
                            // a second country message.
                            if (string.IsNullOrEmpty(FormModel.CustomerDataContact.CountryIsoCode) == false)
                            {
                                __builder2.OpenComponent<Radzen.Blazor.RadzenCustomValidator>(76);
                                __builder2.AddComponentParameter(77, "Component", "AddressContactFake");
                                __builder2.AddComponentParameter(78, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Validator_AddressCountryNotSupported));
                                // IsAddressEnabled decides the country message, and
                                // IsVerifiedAddressForDelivery decides the completeness message.
                                // An address can fail one, both or neither, and each failure shows
                                // its own text against the same hidden anchor.
                                __builder2.AddComponentParameter(79, "Validator", (System.Func<bool>)(() => IsAddressEnabled(FormModel.CustomerDataContact)));
                                __builder2.CloseComponent();
                            }
                        }
                        else
                        {
                            __builder2.OpenComponent<Radzen.Blazor.RadzenCustomValidator>(80);
                            // This validator shares the anchor and the
                            // Validator_AddressNotCompleted text with the delivery check, so the
                            // user sees the same message whichever rule is in force. No country
                            // validator is attached in this branch at all.
                            __builder2.AddComponentParameter(81, "Component", "AddressContactFake");
                            __builder2.AddComponentParameter(82, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Validator_AddressNotCompleted));
                            __builder2.AddComponentParameter(83, "Validator", (System.Func<bool>)(() => IsVerifiedAddressForInStorePickup(FormModel.CustomerDataContact)));
                            __builder2.CloseComponent();
                        }

                        // This closes the column that holds the presenter, the hidden anchor and
                        // its validators, so the validators sit in the same column as the address
                        // they describe.
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(84, "\r\n\r\n                                            ");
                        __builder2.OpenElement(85, "div");
                        __builder2.AddAttribute(86, "class", "d-flex align-items-center justify-content-start");
                        __builder2.AddAttribute(87, "b-5koftiupkt");
                        __builder2.OpenComponent<LorlaRa.Client.Components.MpkButtonSimple>(88);
                        __builder2.AddComponentParameter(89, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Button_ChangeAddressContact));
                        __builder2.AddComponentParameter(90, "UseDefaultStyle", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        // Link style without the default styling is the same combination used by
                        // the delivery change button and the footer Back button.
                        __builder2.AddComponentParameter(91, "IsLinkButton", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder2.AddComponentParameter(92, "LinkButtonVerticalOnMobile", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder2.AddComponentParameter(93, "Class", "ptl-button-change");
                        // The contact change button passes AddressMode.Contact to OnChangeAddress.
                        // The delivery change button further down differs only in its text and in
                        // passing AddressMode.Delivery.
                        __builder2.AddComponentParameter(94, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => OnChangeAddress(AddressMode.Contact))));
                        __builder2.CloseComponent();
                        __builder2.CloseElement();
                        __builder2.CloseElement();

                        // The invoice checkbox appears only when the order rules allow invoices
                        // and the progress steps contain no AddressDataPage. When that page is
                        // among the steps, the checkbox is left off here.
                        if (OrderRules != null && OrderRules.AllowInvoice == true)
                        {
                            // OrderProgressSteps is enumerated on every render that reaches here.
                            // It must not be null when invoices are allowed, because LINQ's Any
                            // throws on a null source. The test compares Type objects for
                            // equality, so a step whose PageType is a subclass of AddressDataPage
                            // does not count as a match.
                            if (OrderProgressSteps.Any(x => x.PageType == typeof(AddressDataPage)) == false)
                            {
                                __builder2.OpenElement(95, "div");
                                __builder2.AddAttribute(96, "class", "d-flex flex-row align-items-center mt-3");
                                __builder2.AddAttribute(97, "b-5koftiupkt");
                                // This binds straight to SessionService.Order.Invoice rather than
                                // to FormModel, so ticking it changes the session order at once.
                                __Blazor.LorlaRa.Client.Pages.Main.CheckoutPage2.TypeInference.CreateRadzenCheckBox_0<bool>(__builder2, 98, 99, "ptl-checkbox", 100, SessionService.Order.Invoice, 101, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, __value => SessionService.Order.Invoice = __value, SessionService.Order.Invoice)), 102, (System.Linq.Expressions.Expression<System.Func<bool>>)(() => SessionService.Order.Invoice));
                                __builder2.AddMarkupContent(103, "\r\n                                                ");
                                __builder2.OpenElement(104, "span");
                                __builder2.AddAttribute(105, "b-5koftiupkt");
                                __builder2.AddContent(106, Lng.MainApp.PageCheckout.CaptionInvoice);
                                __builder2.CloseElement();
                                __builder2.CloseElement();
                            }
                        }

                        // This closes the wrapper opened at the start of the normal branch. Both
                        // branches leave the element nesting at the same depth, and the shared
                        // closes after the if/else depend on that.
                        __builder2.CloseElement();
                    }
                    else
                    {
                        // In ReCheckout the contact address is edited inline, limited to the sales
                        // channel's countries, and the phone number is required.
                        __builder2.OpenElement(107, "div");
                        // In ReCheckout the contact part is built as rows of caption and field
                        // columns, first by AddressFormComponent and then by the email row below,
                        // so both parts line up.
                        __builder2.AddAttribute(108, "class", "row ptl-contact-item");
                        __builder2.AddAttribute(109, "b-5koftiupkt");
                        __builder2.OpenElement(110, "div");
                        __builder2.AddAttribute(111, "class", "d-flex flex-column w-100");
                        __builder2.AddAttribute(112, "b-5koftiupkt");
                        // AddressFormComponent edits the contact record where normal checkout
                        // shows a read-only presenter. Its AddressDataChanged callback replaces
                        // FormModel.CustomerDataContact with whatever CustomerData the component
                        // raises.
                        __builder2.OpenComponent<LorlaRa.Client.Pages.Users.Components.AddressFormComponent>(113);
                        // ClassColLeft and ClassColRight match the caption and field classes of
                        // the email row below. From md, captions take a third of the row and
                        // fields two thirds; below md, each takes a full line.
                        __builder2.AddComponentParameter(114, "ClassColLeft", "col-12 col-md-4 ptl-column-caption");
                        __builder2.AddComponentParameter(115, "ClassColRight", "col-12 col-md-8");
                        // False is passed here, and the surrounding markup already provides the
                        // container and row.
                        __builder2.AddComponentParameter(116, "ClassBootstrapContainer", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        __builder2.AddComponentParameter(117, "TextAddressType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.CaptionBuyAs));
                        __builder2.AddComponentParameter(118, "IsRequiredPhone", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        // The country choices come from
                        // SessionService.SalesChannel.CountriesIsoCodes, read without a null
                        // check, so SalesChannel must be set whenever ReCheckout renders. The
                        // inline delivery form in ReCheckout gets the same list.
                        __builder2.AddComponentParameter(119, "AvailableCountryIsoCodes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<string>>(SessionService.SalesChannel.CountriesIsoCodes));
                        __builder2.AddComponentParameter(120, "AddressData", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(FormModel.CustomerDataContact));
                        // When the form raises a new CustomerData, this setter stores it in
                        // FormModel, and the callback's receiver is this page, so the page
                        // re-renders. The validators below then see the new record the next time
                        // the form validates.
                        __builder2.AddComponentParameter(121, "AddressDataChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<MelnoLia.CosmosDb.Model.Mpk.CustomerData>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(this, __value => FormModel.CustomerDataContact = __value, FormModel.CustomerDataContact))));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(122, "\r\n\r\n                                            ");
                        // This is the same hidden anchor used in normal checkout. It keeps the
                        // name AddressContactFake so the validators below target it the same way.
                        __builder2.OpenComponent<Radzen.Blazor.RadzenTextBox>(123);
                        // Only one of the two contact branches renders per pass, so the name
                        // AddressContactFake occurs exactly once in the form at any time.
                        __builder2.AddComponentParameter(124, "Name", "AddressContactFake");
                        __builder2.AddComponentParameter(125, "Style", "display: none;");
                        __builder2.AddComponentParameter(126, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(FormModel.AddressContactFakeBinding));
                        __builder2.AddComponentParameter(127, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => FormModel.AddressContactFakeBinding = __value, FormModel.AddressContactFakeBinding))));
                        __builder2.AddComponentParameter(128, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(() => FormModel.AddressContactFakeBinding));
                        __builder2.CloseComponent();

                        // Unlike normal checkout, this condition has no
                        // registered-user-without-email clause. Here the email is entered and
                        // validated directly on this page.
                        if (SessionService.Order.DeliveryMethod != DeliveryMethod.InStorePickup || SessionService.Order.PaymentMethod != PaymentMethod.PayOnPickup)
                        {
                            // Worked case for this condition: a user whose IsNotRegisteredUser is
                            // false, with an empty Email, InStorePickup and PayOnPickup, gets
                            // IsVerifiedAddressForDelivery in normal checkout but
                            // IsVerifiedAddressForInStorePickup here. With Shipping, both modes
                            // use the delivery check.
                            __builder2.OpenComponent<Radzen.Blazor.RadzenCustomValidator>(129);
                            __builder2.AddComponentParameter(130, "Component", "AddressContactFake");
                            __builder2.AddComponentParameter(131, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Validator_AddressNotCompleted));
                            __builder2.AddComponentParameter(132, "Validator", (System.Func<bool>)(() => IsVerifiedAddressForDelivery(FormModel.CustomerDataContact)));
                            __builder2.CloseComponent();

                            // As above, the country check is skipped while no country is set, so
                            // only one message shows for an empty address.
                            if (string.IsNullOrEmpty(FormModel.CustomerDataContact.CountryIsoCode) == false)
                            {
                                __builder2.OpenComponent<Radzen.Blazor.RadzenCustomValidator>(133);
                                __builder2.AddComponentParameter(134, "Component", "AddressContactFake");
                                __builder2.AddComponentParameter(135, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Validator_AddressCountryNotSupported));
                                // As in normal checkout, this validator is added only when
                                // CountryIsoCode is non-empty at render time. It first appears on
                                // the first render after a country is stored in
                                // FormModel.CustomerDataContact.
                                __builder2.AddComponentParameter(136, "Validator", (System.Func<bool>)(() => IsAddressEnabled(FormModel.CustomerDataContact)));
                                __builder2.CloseComponent();
                            }
                        }
                        else
                        {
                            __builder2.OpenComponent<Radzen.Blazor.RadzenCustomValidator>(137);
                            __builder2.AddComponentParameter(138, "Component", "AddressContactFake");
                            __builder2.AddComponentParameter(139, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Validator_AddressNotCompleted));
                            // In ReCheckout this is used only for InStorePickup with PayOnPickup,
                            // and no country validator is attached in that case, whatever the
                            // address holds.
                            __builder2.AddComponentParameter(140, "Validator", (System.Func<bool>)(() => IsVerifiedAddressForInStorePickup(FormModel.CustomerDataContact)));
                            __builder2.CloseComponent();
                        }

                        // These two closes end the column and the row opened for the address form,
                        // so the email row starts as a new row of the same kind.
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(141, "\r\n                                    ");
                        __builder2.OpenElement(142, "div");
                        __builder2.AddAttribute(143, "class", "row ptl-contact-item");
                        __builder2.AddAttribute(144, "b-5koftiupkt");
                        __builder2.OpenElement(145, "div");
                        // The caption column repeats the ClassColLeft value given to
                        // AddressFormComponent, so the email caption lines up with the address
                        // captions above it.
                        __builder2.AddAttribute(146, "class", "col-12 col-md-4 ptl-column-caption");
                        __builder2.AddAttribute(147, "b-5koftiupkt");
                        __builder2.OpenElement(148, "span");
                        __builder2.AddAttribute(149, "b-5koftiupkt");
                        __builder2.AddContent(150, Lng.MainApp.PageCheckout.CaptionEmail);
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(151, "\r\n                                        ");
                        __builder2.OpenElement(152, "div");
                        __builder2.AddAttribute(153, "class", "col-12 col-md-8");
                        __builder2.AddAttribute(154, "b-5koftiupkt");
                        // The email box registers both Change and ValueChanged. The Change handler
                        // takes no argument and works on FormModel.CustomerDataContact.Email, the
                        // same property ValueChanged writes into.
                        __builder2.OpenComponent<Radzen.Blazor.RadzenTextBox>(155);
                        // The Change handler strips whitespace only when the email contains a
                        // plain space character. Addresses without a space are left as typed.
                        __builder2.AddComponentParameter(156, "Change", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, () =>
                        {
                            if (FormModel.CustomerDataContact.Email.Contains(" "))
                            {
                                // When the condition holds, the bound Email is replaced with
                                // RemoveWhitespace's result. Because the callback's receiver is
                                // this page, the box shows the new value after the re-render that
                                // follows the handler.
                                FormModel.CustomerDataContact.Email = FormModel.CustomerDataContact.Email.RemoveWhitespace();
                            }
                        })));
                        // The placeholder only tells the user the field is required. The rule
                        // itself is the RadzenRequiredValidator on ComponentEmail further down.
                        __builder2.AddComponentParameter(157, "Placeholder", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.PlaceholderRequired));
                        // The field is disabled for sessions without owner access. It is read-only
                        // for any user that is not a temp user, so only temp users can edit their
                        // email here.
                        __builder2.AddComponentParameter(158, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!SessionService.AllowOwnerAccess()));
                        // ComponentEmail is the name both email validators target, so renaming it
                        // means changing the Component value of each validator too.
                        __builder2.AddComponentParameter(159, "Name", "ComponentEmail");
                        __builder2.AddComponentParameter(160, "Style", "width: 100%;");
                        __builder2.AddComponentParameter(161, "ReadOnly", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!SessionService.User.IsTempUser));
                        __builder2.AddComponentParameter(162, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(FormModel.CustomerDataContact.Email));
                        // ValueChanged writes straight into FormModel.CustomerDataContact.Email,
                        // so the edited email lives on the contact record itself and is not held
                        // in a separate model field.
                        __builder2.AddComponentParameter(163, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => FormModel.CustomerDataContact.Email = __value, FormModel.CustomerDataContact.Email))));
                        __builder2.AddComponentParameter(164, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(() => FormModel.CustomerDataContact.Email));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(165, "\r\n                                            ");
                        // Two validators target ComponentEmail: one for a missing value and one
                        // for format. Each shows its own message.
                        __builder2.OpenComponent<Radzen.Blazor.RadzenRequiredValidator>(166);
                        // RadzenRequiredValidator checks the value of the component named
                        // ComponentEmail. The custom validator below calls its delegate on
                        // FormModel.CustomerDataContact.Email instead. Both see the same data
                        // because the box is bound to that property.
                        __builder2.AddComponentParameter(167, "Component", "ComponentEmail");
                        __builder2.AddComponentParameter(168, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.RequiredFields));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(169, "\r\n                                            ");
                        __builder2.OpenComponent<Radzen.Blazor.RadzenCustomValidator>(170);
                        // IsValidEmail runs on the stored Email each time the form validates. The
                        // format message and the required message come from two different
                        // Lng.App.Validations texts, so each failure reads differently.
                        __builder2.AddComponentParameter(171, "Validator", (System.Func<bool>)(() => FormModel.CustomerDataContact.Email.IsValidEmail()));
                        __builder2.AddComponentParameter(172, "Component", "ComponentEmail");
                        __builder2.AddComponentParameter(173, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.IncorrectEmail));
                        __builder2.CloseComponent();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }

                    // These closes end the contact section's ptl-section wrapper and its column,
                    // after whichever of the two branches ran.
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(174, "\r\n\r\n                        ");
                    __builder2.OpenElement(175, "div");
                    __builder2.AddAttribute(176, "class", "col-12 order-3 order-lg-2  col-lg-5 ptl-section-summary");
                    __builder2.AddAttribute(177, "b-5koftiupkt");
                    __builder2.OpenElement(178, "div");
                    __builder2.AddAttribute(179, "class", "d-flex flex-column ptl-section");
                    __builder2.AddAttribute(180, "b-5koftiupkt");
                    __builder2.OpenComponent<LorlaRa.Client.Components.PtSection>(181);
                    __builder2.AddComponentParameter(182, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.SectionSummary));
                    // LineStart.Left is passed for the right-hand sections (summary, consents and
                    // comment). Contact and delivery keep PtSection's default.
                    __builder2.AddComponentParameter(183, "Start", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Components.PtSection.LineStart>(LorlaRa.Client.Components.PtSection.LineStart.Left));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(184, "\r\n\r\n\r\n                                ");
                    __builder2.OpenElement(185, "div");
                    // Each summary row is a flex row with the caption and the amount pushed to
                    // opposite ends, so amounts line up along the right edge.
                    __builder2.AddAttribute(186, "class", "d-flex flex-row flex-grow-1 justify-content-between");
                    __builder2.AddAttribute(187, "b-5koftiupkt");
                    __builder2.OpenElement(188, "div");
                    __builder2.AddAttribute(189, "b-5koftiupkt");
                    __builder2.OpenElement(190, "span");
                    __builder2.AddAttribute(191, "class", "ptl-section-summary-info");
                    __builder2.AddAttribute(192, "b-5koftiupkt");
                    // The rows come in a fixed order: products, optional base charge, delivery
                    // cost, optional discount, then the bold total and the VAT line.
                    __builder2.AddContent(193, Lng.MainApp.PageCheckout.ProductValue);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(194, "\r\n                                    ");
                    __builder2.OpenElement(195, "div");
                    __builder2.AddAttribute(196, "b-5koftiupkt");
                    __builder2.OpenElement(197, "span");
                    __builder2.AddAttribute(198, "class", "ptl-section-summary-info ptl-section-summary-info-price");
                    __builder2.AddAttribute(199, "b-5koftiupkt");
                    // All amounts are formatted with the shop's currency symbol, so
                    // SessionService.Shop must be set whenever this form renders.
                    __builder2.AddContent(200, FormModel.Order.ProductsValue.ToCurrency(SessionService.Shop.CurrencySymbol));
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();

                    // The base charge row appears only for a positive value. A zero or negative
                    // charge shows no row at all.
                    if (FormModel.Order.BaseChargeValue > 0)
                    {
                        __builder2.OpenElement(201, "div");
                        __builder2.AddAttribute(202, "class", "d-flex flex-row flex-grow-1 justify-content-between");
                        __builder2.AddAttribute(203, "b-5koftiupkt");
                        __builder2.OpenElement(204, "div");
                        __builder2.AddAttribute(205, "b-5koftiupkt");
                        __builder2.OpenElement(206, "span");
                        __builder2.AddAttribute(207, "class", "ptl-section-summary-info");
                        __builder2.AddAttribute(208, "b-5koftiupkt");
                        // BaseChargeTitle supplies this row's caption, so the label comes from the
                        // order rather than from Lng. A null title leaves the caption span empty
                        // and shows only the amount.
                        __builder2.AddContent(209, FormModel.Order.BaseChargeTitle);
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(210, "\r\n                                        ");
                        __builder2.OpenElement(211, "div");
                        __builder2.AddAttribute(212, "b-5koftiupkt");
                        __builder2.OpenElement(213, "span");
                        __builder2.AddAttribute(214, "class", "ptl-section-summary-info ptl-section-summary-info-price");
                        __builder2.AddAttribute(215, "b-5koftiupkt");
                        __builder2.AddContent(216, FormModel.Order.BaseChargeValue.ToCurrency(SessionService.Shop.CurrencySymbol));
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }

                    // Stores and kiosk take-away have no delivery cost row. Every other delivery
                    // method shows the provider name (empty when null) and its cost, even when the
                    // cost is zero.
                    if (SessionService.Order.DeliveryMethod != DeliveryMethod.InStorePickup && SessionService.Order.DeliveryMethod != DeliveryMethod.InstantPrinting)
                    {
                        __builder2.OpenElement(217, "div");
                        __builder2.AddAttribute(218, "class", "d-flex flex-row flex-grow-1 justify-content-between");
                        __builder2.AddAttribute(219, "b-5koftiupkt");
                        __builder2.OpenElement(220, "div");
                        __builder2.AddAttribute(221, "b-5koftiupkt");
                        __builder2.OpenElement(222, "span");
                        __builder2.AddAttribute(223, "class", "ptl-section-summary-info");
                        __builder2.AddAttribute(224, "b-5koftiupkt");
                        __builder2.AddContent(225, FormModel.Order.DeliveryProvider ?? "");
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(226, "\r\n                                        ");
                        __builder2.OpenElement(227, "div");
                        __builder2.AddAttribute(228, "b-5koftiupkt");
                        __builder2.OpenElement(229, "span");
                        __builder2.AddAttribute(230, "class", "ptl-section-summary-info ptl-section-summary-info-price");
                        __builder2.AddAttribute(231, "b-5koftiupkt");
                        __builder2.AddContent(232, FormModel.Order.DeliveryCost.ToCurrency(SessionService.Shop.CurrencySymbol));
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }

                    // The discount row appears only for a positive discount.
                    if (FormModel.Order.DiscountValue > 0)
                    {
                        __builder2.OpenElement(233, "div");
                        __builder2.AddAttribute(234, "class", "d-flex flex-row flex-grow-1 justify-content-between");
                        __builder2.AddAttribute(235, "b-5koftiupkt");
                        __builder2.OpenElement(236, "div");
                        __builder2.AddAttribute(237, "b-5koftiupkt");
                        __builder2.OpenElement(238, "span");
                        __builder2.AddAttribute(239, "class", "ptl-section-summary-info");
                        __builder2.AddAttribute(240, "b-5koftiupkt");
                        __builder2.AddContent(241, Lng.MainApp.PageCheckout.Discount);
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(242, "\r\n                                        ");
                        __builder2.OpenElement(243, "div");
                        __builder2.AddAttribute(244, "b-5koftiupkt");
                        __builder2.OpenElement(245, "span");
                        __builder2.AddAttribute(246, "class", "ptl-section-summary-info ptl-section-summary-info-price");
                        __builder2.AddAttribute(247, "b-5koftiupkt");
                        // The discount goes through the same ToCurrency call as every other
                        // amount, and no minus sign is added here. Since the guard keeps it above
                        // zero, it appears as a positive amount beside the Discount caption.
                        __builder2.AddContent(248, FormModel.Order.DiscountValue.ToCurrency(SessionService.Shop.CurrencySymbol));
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }

                    __builder2.OpenElement(249, "div");
                    __builder2.AddAttribute(250, "class", "d-flex flex-column mt-1");
                    __builder2.AddAttribute(251, "b-5koftiupkt");
                    __builder2.OpenElement(252, "div");
                    __builder2.AddAttribute(253, "class", "d-flex flex-row flex-grow-1 justify-content-between");
                    __builder2.AddAttribute(254, "b-5koftiupkt");
                    __builder2.OpenElement(255, "div");
                    __builder2.AddAttribute(256, "b-5koftiupkt");
                    __builder2.OpenElement(257, "span");
                    // The infoBold class marks the total as the emphasised row. The VAT row below
                    // uses the plain class.
                    __builder2.AddAttribute(258, "class", "ptl-section-summary-infoBold");
                    __builder2.AddAttribute(259, "b-5koftiupkt");
                    __builder2.AddContent(260, Lng.MainApp.PageCheckout.TotalIncludeVAT);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(261, "\r\n                                        ");
                    __builder2.OpenElement(262, "div");
                    __builder2.AddAttribute(263, "b-5koftiupkt");
                    __builder2.OpenElement(264, "span");
                    __builder2.AddAttribute(265, "class", "ptl-section-summary-infoBold ptl-section-summary-info-price");
                    __builder2.AddAttribute(266, "b-5koftiupkt");
                    // The total is read from FormModel.Order.TotalValue, not summed from the rows
                    // above. It shows whatever the order holds, even when rows such as a zero base
                    // charge were hidden by their guards.
                    __builder2.AddContent(267, FormModel.Order.TotalValue.ToCurrency(SessionService.Shop.CurrencySymbol));
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(268, "\r\n                                    ");
                    __builder2.OpenElement(269, "div");
                    __builder2.AddAttribute(270, "class", "d-flex flex-row flex-grow-1 justify-content-between");
                    __builder2.AddAttribute(271, "b-5koftiupkt");
                    __builder2.OpenElement(272, "div");
                    __builder2.AddAttribute(273, "b-5koftiupkt");
                    __builder2.OpenElement(274, "span");
                    __builder2.AddAttribute(275, "class", "ptl-section-summary-info");
                    __builder2.AddAttribute(276, "b-5koftiupkt");
                    // The VAT rate is shown with one decimal place; for example, 23 renders as
                    // "(23.0%)". A null rate leaves empty brackets, "()".
                    __builder2.AddContent(277, Lng.MainApp.PageCheckout.VatValue + " (" + FormModel.Order.VatRate?.ToString("0.0") + "%)");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(278, "\r\n                                        ");
                    __builder2.OpenElement(279, "div");
                    __builder2.AddAttribute(280, "b-5koftiupkt");
                    __builder2.OpenElement(281, "span");
                    __builder2.AddAttribute(282, "class", "ptl-section-summary-info ptl-section-summary-info-price");
                    __builder2.AddAttribute(283, "b-5koftiupkt");
                    // TotalVatValue is shown as stored, like the total. The rate in the caption is
                    // built separately from VatRate, so neither figure is derived from the other
                    // on this page.
                    __builder2.AddContent(284, FormModel.Order.TotalVatValue.ToCurrency(SessionService.Shop.CurrencySymbol));
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(285, "\r\n\r\n\r\n                                ");
                    __builder2.OpenElement(286, "div");
                    // This block lists the ready time, the delivery method and the payment method,
                    // each in its own flex row.
                    __builder2.AddAttribute(287, "class", "d-flex flex-column mt-3");
                    __builder2.AddAttribute(288, "b-5koftiupkt");

                    // A zero ready time hides the whole row. Otherwise only the largest non-zero
                    // unit is shown. For example, 1 day 5 hours shows just the day count, and 90
                    // minutes shows 1 hour. A span under one minute, such as 30 seconds, shows the
                    // label with no value.
                    if (OrderReadyTime != TimeSpan.Zero)
                    {
                        __builder2.OpenElement(289, "div");
                        __builder2.AddAttribute(290, "class", "d-flex flex-row flex-grow-1 justify-content-between");
                        __builder2.AddAttribute(291, "b-5koftiupkt");
                        __builder2.OpenElement(292, "span");
                        __builder2.AddAttribute(293, "class", "ptl-section-summary-info");
                        __builder2.AddAttribute(294, "b-5koftiupkt");
                        __builder2.AddContent(295, Lng.MainApp.PageCheckout.DeliveryTime);
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(296, "\r\n                                            ");
                        __builder2.OpenElement(297, "div");
                        __builder2.AddAttribute(298, "class", "d-flex flex-row flex-grow-1 justify-content-end");
                        __builder2.AddAttribute(299, "b-5koftiupkt");

                        // A negative OrderReadyTime passes the non-zero test above but has
                        // negative Days, Hours and Minutes. None of the three branches runs, and
                        // only the label shows.
                        if (OrderReadyTime.Days > 0)
                        {
                            __builder2.OpenElement(300, "span");
                            __builder2.AddAttribute(301, "class", "ptl-section-summary-info me-1");
                            __builder2.AddAttribute(302, "b-5koftiupkt");
                            // string.Format fills slot {0} of ReadyTimeDayValue with the day
                            // count. Each of the three ready-time texts must use index 0 only,
                            // because a higher index would make string.Format throw.
                            __builder2.AddContent(303, string.Format(Lng.MainApp.PageCheckout.ReadyTimeDayValue, OrderReadyTime.Days));
                            __builder2.CloseElement();
                        }
                        else if (OrderReadyTime.Hours > 0)
                        {
                            __builder2.OpenElement(304, "span");
                            __builder2.AddAttribute(305, "class", "ptl-section-summary-info me-1");
                            __builder2.AddAttribute(306, "b-5koftiupkt");
                            // Hours is the 0 to 23 component, not TotalHours. It equals the whole
                            // hours only because Days was zero to reach this branch; for example,
                            // 5 hours 40 minutes prints 5.
                            __builder2.AddContent(307, string.Format(Lng.MainApp.PageCheckout.ReadyTimeHourValue, OrderReadyTime.Hours));
                            __builder2.CloseElement();
                        }
                        else if (OrderReadyTime.Minutes > 0)
                        {
                            __builder2.OpenElement(308, "span");
                            __builder2.AddAttribute(309, "class", "ptl-section-summary-info me-1");
                            __builder2.AddAttribute(310, "b-5koftiupkt");
                            // Minutes is the 0 to 59 component. With Days and Hours both zero, 45
                            // minutes 30 seconds prints 45 and the seconds are dropped.
                            __builder2.AddContent(311, string.Format(Lng.MainApp.PageCheckout.ReadyTimeMinuteValue, OrderReadyTime.Minutes));
                            __builder2.CloseElement();
                        }

                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }

                    __builder2.OpenElement(312, "div");
                    __builder2.AddAttribute(313, "class", "d-flex flex-row flex-grow-1 justify-content-between");
                    __builder2.AddAttribute(314, "b-5koftiupkt");
                    __builder2.OpenElement(315, "span");
                    __builder2.AddAttribute(316, "class", "ptl-section-summary-info");
                    __builder2.AddAttribute(317, "b-5koftiupkt");
                    __builder2.AddContent(318, Lng.MainApp.PageCheckout.SelectedDeliveryMethod);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(319, "\r\n                                        ");
                    __builder2.OpenElement(320, "div");
                    __builder2.AddAttribute(321, "class", "d-flex flex-row flex-wrap flex-grow-1 justify-content-end");
                    __builder2.AddAttribute(322, "b-5koftiupkt");
                    __builder2.OpenElement(323, "span");
                    __builder2.AddAttribute(324, "class", "ptl-section-summary-info me-1");
                    __builder2.AddAttribute(325, "b-5koftiupkt");
                    // This indexes by SessionService.Order.DeliveryMethod. Further down, the
                    // delivery section indexes by FormModel.Order.DeliveryMethod.
                    __builder2.AddContent(326, LngCommon.Enums.DeliveryMethods[SessionService.Order.DeliveryMethod]);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(327, "\r\n\r\n\r\n                                    ");
                    __builder2.OpenElement(328, "div");
                    __builder2.AddAttribute(329, "class", "d-flex flex-column");
                    __builder2.AddAttribute(330, "b-5koftiupkt");
                    __builder2.OpenElement(331, "div");
                    __builder2.AddAttribute(332, "class", "d-flex flex-row flex-grow-1 justify-content-between");
                    __builder2.AddAttribute(333, "b-5koftiupkt");
                    __builder2.OpenElement(334, "span");
                    __builder2.AddAttribute(335, "class", "ptl-section-summary-info me-1");
                    __builder2.AddAttribute(336, "b-5koftiupkt");
                    __builder2.AddContent(337, Lng.MainApp.PageCheckout.SelectedPaymentMethod);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(338, "\r\n                                            ");
                    __builder2.OpenElement(339, "div");
                    // flex-wrap lets the method name and the bracketed provider name move onto a
                    // second line when they do not fit.
                    __builder2.AddAttribute(340, "class", "d-flex flex-row flex-wrap flex-grow-1 justify-content-end ptl-section-summary-info");
                    __builder2.AddAttribute(341, "b-5koftiupkt");
                    __builder2.OpenElement(342, "span");
                    __builder2.AddAttribute(343, "class", "ptl-section-summary-info me-1");
                    __builder2.AddAttribute(344, "b-5koftiupkt");
                    // The payment caption is looked up by FormModel.Order.PaymentMethod, the same
                    // order object whose provider type the following check reads.
                    __builder2.AddContent(345, LngCommon.Enums.PaymentMethods[FormModel.Order.PaymentMethod]);
                    __builder2.CloseElement();

                    // The payment provider name is added in brackets only for electronic payment,
                    // and only when a provider type is recorded.
                    if (FormModel.Order.PaymentMethod == PaymentMethod.Online && string.IsNullOrEmpty(FormModel.Order.PaymentProviderStringType) == false)
                    {
                        __builder2.OpenElement(346, "span");
                        __builder2.AddAttribute(347, "class", "ptl-section-summary-info me-1");
                        __builder2.AddAttribute(348, "b-5koftiupkt");
                        __builder2.AddContent(349, "(");
                        // GetValue looks up a display name by the provider's string type. The
                        // brackets are separate content frames around it, so the row reads as the
                        // method name followed by the provider in brackets.
                        __builder2.AddContent(350, LngCommon.Enums.PaymentProviderTypes.GetValue(FormModel.Order.PaymentProviderStringType));
                        __builder2.AddContent(351, ")");
                        __builder2.CloseElement();
                    }

                    // These six closes end, in order, the payment value wrapper, the payment row,
                    // the method block's column, the mt-3 block, the summary's ptl-section and the
                    // summary column. The delivery column that follows starts at the level of the
                    // sections' row.
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();

                    // The condition matches the delivery cost row above. Store and kiosk take-away
                    // orders get an empty column instead, which keeps the grid's column order.
                    if (SessionService.Order.DeliveryMethod != DeliveryMethod.InStorePickup && SessionService.Order.DeliveryMethod != DeliveryMethod.InstantPrinting)
                    {
                        __builder2.OpenElement(352, "div");
                        // The delivery column is order-2 below lg, so on phones delivery comes
                        // straight after contact. With order-lg-3 and col-lg-7 on large screens,
                        // it starts the second row on the left.
                        __builder2.AddAttribute(353, "class", "col-12 order-2 order-lg-3 col-lg-7 ptl-section-delivery");
                        __builder2.AddAttribute(354, "b-5koftiupkt");
                        __builder2.OpenElement(355, "div");
                        __builder2.AddAttribute(356, "class", "d-flex flex-column ptl-section");
                        __builder2.AddAttribute(357, "b-5koftiupkt");
                        __builder2.OpenComponent<LorlaRa.Client.Components.PtSection>(358);
                        __builder2.AddComponentParameter(359, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.SectionDelivery));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(360, "\r\n\r\n                                    ");
                        __builder2.OpenElement(361, "div");
                        __builder2.AddAttribute(362, "class", "row ptl-delivery-type");
                        __builder2.AddAttribute(363, "b-5koftiupkt");
                        __builder2.OpenElement(364, "div");
                        __builder2.AddAttribute(365, "class", "col-12 justify-content-between ptl-column-caption");
                        __builder2.AddAttribute(366, "b-5koftiupkt");
                        __builder2.OpenElement(367, "span");
                        __builder2.AddAttribute(368, "b-5koftiupkt");
                        __builder2.AddContent(369, LngCommon.Enums.DeliveryMethods[FormModel.Order.DeliveryMethod]);
                        __builder2.CloseElement();

                        // The change-delivery-address button is offered only for courier delivery
                        // and order-to-complete-in-store. It is never offered in ReCheckout, where
                        // the address is edited inline.
                        if (FormModel.Order.DeliveryMethod == DeliveryMethod.Shipping || FormModel.Order.DeliveryMethod == DeliveryMethod.RegionalDelivery)
                        {
                            if (SessionService.OrderMode != OrderMode.ReCheckout)
                            {
                                __builder2.OpenElement(370, "div");
                                __builder2.AddAttribute(371, "class", "d-flex align-items-center justify-content-start");
                                __builder2.AddAttribute(372, "b-5koftiupkt");
                                __builder2.OpenComponent<LorlaRa.Client.Components.MpkButtonSimple>(373);
                                __builder2.AddComponentParameter(374, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Button_ChangeAddressDelivery));
                                __builder2.AddComponentParameter(375, "UseDefaultStyle", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                                __builder2.AddComponentParameter(376, "IsLinkButton", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                __builder2.AddComponentParameter(377, "LinkButtonVerticalOnMobile", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                __builder2.AddComponentParameter(378, "Class", "ptl-button-change");
                                // This passes AddressMode.Delivery to the same OnChangeAddress
                                // handler that the contact button calls.
                                __builder2.AddComponentParameter(379, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => OnChangeAddress(AddressMode.Delivery))));
                                __builder2.CloseComponent();
                                __builder2.CloseElement();
                            }
                        }

                        __builder2.CloseElement();
                        // Closing the caption column and its row here keeps the change button on
                        // the caption line, above the address details that follow as a separate
                        // row.
                        __builder2.CloseElement();

                        // Parcel delivery shows the sales channel's own details as the pickup
                        // point.
                        if (FormModel.Order.DeliveryMethod == DeliveryMethod.InStorePickup)
                        {
                            __builder2.OpenElement(380, "div");
                            // All three delivery detail blocks use the row class
                            // ptl-delivery-pickup-item, so restyling it changes the in-store,
                            // courier and parcel point details together.
                            __builder2.AddAttribute(381, "class", "row ptl-delivery-pickup-item");
                            __builder2.AddAttribute(382, "b-5koftiupkt");
                            __builder2.OpenElement(383, "div");
                            __builder2.AddAttribute(384, "class", "col-12");
                            __builder2.AddAttribute(385, "b-5koftiupkt");
                            __builder2.OpenElement(386, "div");
                            __builder2.AddAttribute(387, "class", "d-flex flex-column");
                            __builder2.AddAttribute(388, "b-5koftiupkt");
                            __builder2.OpenElement(389, "span");
                            __builder2.AddAttribute(390, "b-5koftiupkt");
                            // The pickup details come from FormModel.Order.SalesChannel, which is
                            // read without null checks and must be set in this branch. The opening
                            // hours come from SessionService.Shop.Channels instead.
                            __builder2.AddContent(391, FormModel.Order.SalesChannel.CompanyName);
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(392, "\r\n                                                    ");
                            __builder2.OpenElement(393, "span");
                            __builder2.AddAttribute(394, "b-5koftiupkt");
                            // Opening hours come from the shop's channel list, matched by the
                            // order's sales channel id. If no channel matches, the span stays
                            // empty.
                            __builder2.AddContent(395, SessionService.Shop.Channels.FirstOrDefault(x => x.Uid == FormModel.Order.SalesChannel.SalesChannelId)?.OpenHourDescription);
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(396, "\r\n                                                    ");
                            __builder2.OpenElement(397, "span");
                            __builder2.AddAttribute(398, "b-5koftiupkt");
                            __builder2.AddContent(399, FormModel.Order.SalesChannel.Phone);
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(400, "\r\n                                                    ");
                            __builder2.OpenElement(401, "span");
                            __builder2.AddAttribute(402, "b-5koftiupkt");
                            __builder2.AddContent(403, FormModel.Order.SalesChannel.Email);
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(404, "\r\n\r\n                                                    ");
                            __builder2.OpenElement(405, "span");
                            __builder2.AddAttribute(406, "b-5koftiupkt");
                            __builder2.AddContent(407, FormModel.Order.SalesChannel.Address);
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(408, "\r\n                                                    ");
                            __builder2.OpenElement(409, "span");
                            __builder2.AddAttribute(410, "b-5koftiupkt");
                            // Post code and city are joined with one space, and C# treats a null
                            // part as empty. A missing post code leaves the city with a leading
                            // space, and a missing city leaves a trailing one.
                            __builder2.AddContent(411, FormModel.Order.SalesChannel.PostCode + " " + FormModel.Order.SalesChannel.City);
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                        else if (FormModel.Order.DeliveryMethod == DeliveryMethod.Shipping || FormModel.Order.DeliveryMethod == DeliveryMethod.RegionalDelivery)
                        {
                            // Courier and regional delivery share this block: first the address
                            // view or form, then a hidden anchor that carries the country check
                            // for the delivery address.
                            __builder2.OpenElement(412, "div");
                            __builder2.AddAttribute(413, "class", "row ptl-delivery-pickup-item");
                            __builder2.AddAttribute(414, "b-5koftiupkt");
                            __builder2.OpenElement(415, "div");
                            __builder2.AddAttribute(416, "class", "d-flex flex-column");
                            __builder2.AddAttribute(417, "b-5koftiupkt");

                            // Normal checkout only shows the chosen delivery address. ReCheckout
                            // lets the user keep it the same as the contact address or enter a
                            // separate one.
                            if (SessionService.OrderMode != OrderMode.ReCheckout)
                            {
                                __builder2.OpenElement(418, "div");
                                __builder2.AddAttribute(419, "class", "d-flex flex-row flex-wrap flex-md-nowrap w-100 align-items-start");
                                __builder2.AddAttribute(420, "b-5koftiupkt");
                                __builder2.OpenComponent<LorlaRa.Client.Pages.Users.Components.AddressPresenter>(421);
                                // The presenter shows FormModel.CustomerDataDelivery read-only. In
                                // normal checkout the delivery change button above is how another
                                // delivery address is picked.
                                __builder2.AddComponentParameter(422, "Address", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(FormModel.CustomerDataDelivery));
                                __builder2.AddComponentParameter(423, "DisplayEmail", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                __builder2.AddComponentParameter(424, "Class", "d-flex w-100");
                                __builder2.CloseComponent();
                                __builder2.CloseElement();
                            }
                            else
                            {
                                __builder2.OpenElement(425, "div");
                                __builder2.AddAttribute(426, "class", "row ptl-contact-item");
                                __builder2.AddAttribute(427, "b-5koftiupkt");
                                __builder2.OpenElement(428, "div");
                                __builder2.AddAttribute(429, "class", "d-flex flex-column");
                                __builder2.AddAttribute(430, "b-5koftiupkt");
                                __builder2.OpenElement(431, "div");
                                // In ReCheckout the same-as-contact checkbox gets its own nested
                                // container and row inside the delivery column.
                                __builder2.AddAttribute(432, "class", "container");
                                __builder2.AddAttribute(433, "b-5koftiupkt");
                                __builder2.OpenElement(434, "div");
                                __builder2.AddAttribute(435, "class", "row");
                                __builder2.AddAttribute(436, "b-5koftiupkt");
                                __builder2.OpenElement(437, "div");
                                __builder2.AddAttribute(438, "class", "col-12");
                                __builder2.AddAttribute(439, "b-5koftiupkt");
                                __builder2.OpenElement(440, "div");
                                __builder2.AddAttribute(441, "class", "d-flex flex-row align-items-center mt-1 mb-2");
                                __builder2.AddAttribute(442, "b-5koftiupkt");
                                // This checkbox binds to FormModel.DeliveryIsThisSameAsContact,
                                // while the invoice checkbox writes straight to
                                // SessionService.Order.Invoice. Each toggle re-renders the page,
                                // which shows or hides the delivery form below.
                                __Blazor.LorlaRa.Client.Pages.Main.CheckoutPage2.TypeInference.CreateRadzenCheckBox_1<bool>(__builder2, 443, 444, "ptl-checkbox", 445, FormModel.DeliveryIsThisSameAsContact, 446, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, __value => FormModel.DeliveryIsThisSameAsContact = __value, FormModel.DeliveryIsThisSameAsContact)), 447, (System.Linq.Expressions.Expression<System.Func<bool>>)(() => FormModel.DeliveryIsThisSameAsContact));
                                __builder2.AddMarkupContent(448, "\r\n                                                                            ");
                                __builder2.OpenElement(449, "span");
                                __builder2.AddAttribute(450, "style", "font-size: 16px; padding-left: 6px;");
                                __builder2.AddAttribute(451, "b-5koftiupkt");
                                __builder2.AddContent(452, Lng.MainApp.PageCheckout.DeliveryIsThisSameAddress);
                                __builder2.CloseElement();
                                __builder2.CloseElement();
                                __builder2.CloseElement();
                                __builder2.CloseElement();
                                __builder2.CloseElement();

                                // While the checkbox says the delivery address matches the contact
                                // address, the separate address form is not rendered.
                                if (FormModel.DeliveryIsThisSameAsContact == false)
                                {
                                    __builder2.OpenComponent<LorlaRa.Client.Pages.Users.Components.AddressFormComponent>(453);
                                    // It offers the same SalesChannel country list as the contact
                                    // form. Unlike that form, it passes no phone requirement and
                                    // no column classes.
                                    __builder2.AddComponentParameter(454, "AvailableCountryIsoCodes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<string>>(SessionService.SalesChannel.CountriesIsoCodes));
                                    __builder2.AddComponentParameter(455, "AddressData", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(FormModel.CustomerDataDelivery));
                                    // The delivery form writes a new CustomerData into
                                    // FormModel.CustomerDataDelivery. Ticking the box hides the
                                    // form but leaves whatever that property already holds, since
                                    // nothing here clears it.
                                    __builder2.AddComponentParameter(456, "AddressDataChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<MelnoLia.CosmosDb.Model.Mpk.CustomerData>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(this, __value => FormModel.CustomerDataDelivery = __value, FormModel.CustomerDataDelivery))));
                                    __builder2.CloseComponent();
                                }

                                __builder2.CloseElement();
                                __builder2.CloseElement();
                            }

                            // The delivery address has its own hidden anchor. Only the
                            // supported-country check is attached to it, not the completeness
                            // check.
                            __builder2.OpenComponent<Radzen.Blazor.RadzenTextBox>(457);
                            // AddressDeliveryFake is a separate anchor from AddressContactFake, so
                            // delivery and contact country messages appear in their own places.
                            __builder2.AddComponentParameter(458, "Name", "AddressDeliveryFake");
                            __builder2.AddComponentParameter(459, "Style", "display: none;");
                            __builder2.AddComponentParameter(460, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(FormModel.AddressDeliveryFakeBinding));
                            __builder2.AddComponentParameter(461, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => FormModel.AddressDeliveryFakeBinding = __value, FormModel.AddressDeliveryFakeBinding))));
                            __builder2.AddComponentParameter(462, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(() => FormModel.AddressDeliveryFakeBinding));
                            __builder2.CloseComponent();
                            __builder2.AddMarkupContent(463, "\r\n                                                ");
                            __builder2.OpenComponent<Radzen.Blazor.RadzenCustomValidator>(464);
                            __builder2.AddComponentParameter(465, "Component", "AddressDeliveryFake");
                            __builder2.AddComponentParameter(466, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Validator_AddressCountryNotSupported));
                            // IsAddressEnabled reads FormModel.CustomerDataDelivery even when the
                            // same-as-contact box is ticked and the delivery form is hidden. The
                            // stored delivery record must still pass the country check before the
                            // form can submit.
                            __builder2.AddComponentParameter(467, "Validator", (System.Func<bool>)(() => IsAddressEnabled(FormModel.CustomerDataDelivery)));
                            __builder2.CloseComponent();
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                        else if (FormModel.Order.DeliveryMethod == DeliveryMethod.ParcelPoint)
                        {
                            // ParcelPoint shows either a select button or the chosen point with a
                            // change button. After that comes an anchor with its validator, in
                            // both cases.
                            __builder2.OpenElement(468, "div");
                            __builder2.AddAttribute(469, "class", "row ptl-delivery-pickup-item");
                            __builder2.AddAttribute(470, "b-5koftiupkt");

                            // The "select" button shows when there is no parcel point, or when the
                            // point has an empty PointID. A point with an id gets the detail view
                            // with a "change" button instead.
                            if (FormModel.Order.DeliveryParcelPoint == null || (FormModel.Order.DeliveryParcelPoint != null && string.IsNullOrEmpty(FormModel.Order.DeliveryParcelPoint.PointID)))
                            {
                                __builder2.OpenElement(471, "div");
                                __builder2.AddAttribute(472, "class", "col-12");
                                __builder2.AddAttribute(473, "b-5koftiupkt");
                                __builder2.OpenElement(474, "div");
                                __builder2.AddAttribute(475, "class", "d-flex align-items-center justify-content-start mt-2");
                                __builder2.AddAttribute(476, "b-5koftiupkt");
                                __builder2.OpenComponent<LorlaRa.Client.Components.MpkButton>(477);
                                __builder2.AddComponentParameter(478, "ButtonType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<LorlaRa.Client.Components.MpkButtonType>>(LorlaRa.Client.Components.MpkButtonType.Secondary));
                                // Both parcel point buttons are disabled without owner access, as
                                // are the comment box, the ReCheckout email box and the parcel
                                // point anchor.
                                __builder2.AddComponentParameter(479, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!SessionService.AllowOwnerAccess()));
                                __builder2.AddComponentParameter(480, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Button_SelectParcelPoint));
                                // This button is set to HtmlButtonType.Button, and the footer
                                // order button is set to Submit. Opening the point picker
                                // therefore does not go through the form's submit path.
                                __builder2.AddComponentParameter(481, "HtmlButtonType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<LorlaRa.Client.Components.HtmlButtonType>>(LorlaRa.Client.Components.HtmlButtonType.Button));
                                // Click calls ModalInPostGeoWidgetShow, the same handler as the
                                // change button further down. The chosen point comes back through
                                // the geowidget modal's OnPointSelect.
                                __builder2.AddComponentParameter(482, "Click", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ModalInPostGeoWidgetShow())));
                                __builder2.CloseComponent();
                                __builder2.CloseElement();
                                __builder2.CloseElement();
                            }
                            else
                            {
                                __builder2.OpenElement(483, "div");
                                __builder2.AddAttribute(484, "class", "col-12");
                                __builder2.AddAttribute(485, "b-5koftiupkt");
                                __builder2.OpenElement(486, "div");
                                __builder2.AddAttribute(487, "class", "d-flex flex-column");
                                __builder2.AddAttribute(488, "b-5koftiupkt");
                                __builder2.OpenElement(489, "span");
                                __builder2.AddAttribute(490, "b-5koftiupkt");
                                // In this branch DeliveryParcelPoint is non-null and has a
                                // non-empty PointID, so its fields are read without null checks.
                                __builder2.AddContent(491, FormModel.Order.DeliveryParcelPoint.Name);
                                __builder2.CloseElement();
                                __builder2.AddMarkupContent(492, "\r\n                                                        ");
                                __builder2.OpenElement(493, "span");
                                __builder2.AddAttribute(494, "b-5koftiupkt");
                                __builder2.AddContent(495, FormModel.Order.DeliveryParcelPoint.AddressLine1);
                                __builder2.CloseElement();

                                // The second address line is shown only when it holds
                                // non-whitespace text.
                                if (string.IsNullOrWhiteSpace(FormModel.Order.DeliveryParcelPoint.AddressLine2) == false)
                                {
                                    __builder2.OpenElement(496, "span");
                                    __builder2.AddAttribute(497, "b-5koftiupkt");
                                    __builder2.AddContent(498, FormModel.Order.DeliveryParcelPoint.AddressLine2);
                                    __builder2.CloseElement();
                                }

                                __builder2.OpenElement(499, "span");
                                __builder2.AddAttribute(500, "b-5koftiupkt");
                                // Description follows the address lines. Like Name and
                                // AddressLine1, it is rendered even when empty, which leaves an
                                // empty span.
                                __builder2.AddContent(501, FormModel.Order.DeliveryParcelPoint.Description);
                                __builder2.CloseElement();
                                __builder2.AddMarkupContent(502, "\r\n\r\n                                                        ");
                                __builder2.OpenElement(503, "div");
                                __builder2.AddAttribute(504, "class", "d-flex align-items-center justify-content-start mt-2");
                                __builder2.AddAttribute(505, "b-5koftiupkt");
                                __builder2.OpenComponent<LorlaRa.Client.Components.MpkButton>(506);
                                __builder2.AddComponentParameter(507, "ButtonType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<LorlaRa.Client.Components.MpkButtonType>>(LorlaRa.Client.Components.MpkButtonType.Secondary));
                                __builder2.AddComponentParameter(508, "HtmlButtonType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<LorlaRa.Client.Components.HtmlButtonType>>(LorlaRa.Client.Components.HtmlButtonType.Button));
                                __builder2.AddComponentParameter(509, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!SessionService.AllowOwnerAccess()));
                                __builder2.AddComponentParameter(510, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Button_ChangeParcelPoint));
                                __builder2.AddComponentParameter(511, "Click", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ModalInPostGeoWidgetShow())));
                                __builder2.CloseComponent();
                                __builder2.CloseElement();
                                __builder2.CloseElement();
                                __builder2.CloseElement();
                            }

                            __builder2.OpenElement(512, "div");
                            __builder2.AddAttribute(513, "class", "col-12");
                            __builder2.AddAttribute(514, "b-5koftiupkt");
                            __builder2.OpenElement(515, "div");
                            __builder2.AddAttribute(516, "class", "d-flex flex-column align-items-center justify-content-start");
                            __builder2.AddAttribute(517, "b-5koftiupkt");
                            // This near-invisible text box gives the parcel-point validator a
                            // component to attach to. Its bound value is not what is checked.
                            __builder2.OpenComponent<Radzen.Blazor.RadzenTextBox>(518);
                            __builder2.AddComponentParameter(519, "Name", "ParcelPointValidator");
                            // visibility: hidden keeps a 1 pixel box in the layout. The display:
                            // none used on the address anchors removes those boxes from layout
                            // entirely.
                            __builder2.AddComponentParameter(520, "Style", "visibility: hidden; height: 1px; max-height: 1px; min-height: 1px !important; /* line-height: 1px; */font-size: 1px; padding: 0; margin: 0; width: 1px;");
                            // AllowOwnerAccess is read again here, so this anchor is disabled
                            // together with the visible parcel point buttons.
                            __builder2.AddComponentParameter(521, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!SessionService.AllowOwnerAccess()));
                            // FakeBinding is a member of the page, not of FormModel, unlike the
                            // bindings of the address anchors.
                            __builder2.AddComponentParameter(522, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(FakeBinding));
                            __builder2.AddComponentParameter(523, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => FakeBinding = __value, FakeBinding))));
                            __builder2.AddComponentParameter(524, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(() => FakeBinding));
                            __builder2.CloseComponent();
                            __builder2.AddMarkupContent(525, "\r\n\r\n                                                    ");
                            // Validation_ParcelPointNotSelect is the single message for both
                            // cases: no point at all, or a point whose PointID is empty.
                            __builder2.OpenComponent<Radzen.Blazor.RadzenCustomValidator>(526);
                            __builder2.AddComponentParameter(527, "Component", "ParcelPointValidator");
                            __builder2.AddComponentParameter(528, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Validation_ParcelPointNotSelect));
                            // The form validates only when a parcel point is set and its PointID
                            // is non-empty. Otherwise it shows the "parcel point not selected"
                            // message.
                            __builder2.AddComponentParameter(529, "Validator", (System.Func<bool>)(() => FormModel.Order.DeliveryParcelPoint != null && (FormModel.Order.DeliveryParcelPoint == null || !string.IsNullOrEmpty(FormModel.Order.DeliveryParcelPoint.PointID))));
                            __builder2.CloseComponent();
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                        else
                        {
                            // Any other delivery method, apart from the store and kiosk ones
                            // excluded above, throws during rendering. A new method has to get a
                            // branch here before the page can show it.
                            throw new NotImplementedException($"Delivery method: {FormModel.Order.DeliveryMethod} is not implemented on page: Checkout.");
                        }

                        // These closes end the delivery section's wrapper and its column for the
                        // courier, regional and parcel point cases.
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }
                    else
                    {
                        // This placeholder is one markup string that repeats the delivery column's
                        // classes by hand. They must stay in step with the real column so the
                        // consents and comment columns keep their positions.
                        __builder2.AddMarkupContent(530, "<div class=\"col-12 order-2 order-lg-3 col-lg-7 ptl-section-delivery\" b-5koftiupkt></div>");
                    }

                    __builder2.OpenElement(531, "div");
                    // The consents column is order-4 on every screen size. With col-lg-5 on large
                    // screens, it sits to the right of the delivery column.
                    __builder2.AddAttribute(532, "class", "col-12 order-4 order-lg-4 col-lg-5  ptl-section-consents");
                    __builder2.AddAttribute(533, "b-5koftiupkt");
                    __builder2.OpenElement(534, "div");
                    __builder2.AddAttribute(535, "class", "d-flex flex-column ptl-section");
                    __builder2.AddAttribute(536, "b-5koftiupkt");
                    __builder2.OpenComponent<LorlaRa.Client.Components.PtSection>(537);
                    __builder2.AddComponentParameter(538, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.SectionConsentsShop));
                    __builder2.AddComponentParameter(539, "Start", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Components.PtSection.LineStart>(LorlaRa.Client.Components.PtSection.LineStart.Left));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(540, "\r\n\r\n                                ");
                    __builder2.OpenElement(541, "div");
                    __builder2.AddAttribute(542, "class", "mb-3");
                    __builder2.AddAttribute(543, "b-5koftiupkt");
                    __builder2.OpenElement(544, "span");
                    __builder2.AddAttribute(545, "b-5koftiupkt");
                    __builder2.OpenElement(546, "span");
                    __builder2.AddAttribute(547, "class", "ptl-section-consents-caption-1");
                    __builder2.AddAttribute(548, "b-5koftiupkt");
                    // The sentence above the consents is split into three spans: CaptionConsent_1,
                    // the sales channel's ExternalName, then CaptionConsent_2. Translations of the
                    // two texts must read correctly around the name.
                    __builder2.AddContent(549, Lng.MainApp.PageCheckout.CaptionConsent_1);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(550, "\r\n                                        ");
                    __builder2.OpenElement(551, "span");
                    __builder2.AddAttribute(552, "class", "ptl-section-consents-caption-2");
                    __builder2.AddAttribute(553, "b-5koftiupkt");
                    __builder2.AddContent(554, SessionService.SalesChannel.ExternalName);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(555, "\r\n                                        ");
                    __builder2.OpenElement(556, "span");
                    __builder2.AddAttribute(557, "class", "ptl-section-consents-caption-1");
                    __builder2.AddAttribute(558, "b-5koftiupkt");
                    __builder2.AddContent(559, Lng.MainApp.PageCheckout.CaptionConsent_2);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(560, "\r\n\r\n                                ");
                    __builder2.OpenComponent<LorlaRa.Client.Pages.Users.Components.ConsentComponent>(561);
                    __builder2.AddComponentParameter(562, "Class", "mt-3");
                    // The shop-consent validator inside RenderValidators targets this Name, so the
                    // two strings must match.
                    __builder2.AddComponentParameter(563, "Name", "ComponentNameTermsAndConditions");
                    __builder2.AddComponentParameter(564, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.CommonApp.TermsAndConditionsAndPrivacyPolicy));
                    // "TC" and "PP" open the shop's terms and privacy policy. "{Name}" is replaced
                    // with the sales channel's external name. The shop is read with ?. here, while
                    // the channel is not.
                    __builder2.AddComponentParameter(565, "Parameters", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Pages.Users.Components.ConsentComponent.ConsentParameter[]>(new ConsentComponent.ConsentParameter[]{
                            ConsentComponent.ConsentParameter.Create("TC", Lng.CommonApp.DialogTitleTermsAndConditions, SessionService.Shop?.ShopTermsAndCondition, EventCallback.Empty), 
                            ConsentComponent.ConsentParameter.Create("PP", Lng.CommonApp.DialogTitlePrivacyPolicy, SessionService.Shop?.ShopPrivacyPolicy, EventCallback.Empty),
                            ConsentComponent.ConsentParameter.Create("{Name}", SessionService.SalesChannel.ExternalName)
                        }));
                    // The box binds through Value and ValueChanged only. Ticking it sets
                    // FormModel.ConsentsShop, which the validator in RenderValidators reads.
                    __builder2.AddComponentParameter(566, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(FormModel.ConsentsShop));
                    __builder2.AddComponentParameter(567, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, __value => FormModel.ConsentsShop = __value, FormModel.ConsentsShop))));
                    // The shop consent validator ignores its argument and checks
                    // FormModel.ConsentsShop directly. Submission is blocked until that consent is
                    // given.
                    __builder2.AddAttribute(568, "RenderValidators", (Microsoft.AspNetCore.Components.RenderFragment) ((__builder3) => {
                        __builder3.OpenComponent<MelnoLia.BlazorComponents.Components.PtRadzenCustomValidator>(569);
                        __builder3.AddComponentParameter(570, "Component", "ComponentNameTermsAndConditions");
                        __builder3.AddComponentParameter(571, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.CommonApp.Validation_ConsentsRequired));
                        __builder3.AddComponentParameter(572, "ValidationFunc", (System.Func<object, bool>)((object args) => FormModel.ConsentsShop));
                        __builder3.CloseComponent();
                    }));
                    // The reference to the shop consent component is captured for use by code
                    // outside this render method.
                    __builder2.AddComponentReferenceCapture(573, (__value) => {
                        // Blazor assigns consentComponent after the component has rendered. The
                        // field is null until the first render completes and must not be relied on
                        // while this tree is being built.
                        consentComponent = (LorlaRa.Client.Pages.Users.Components.ConsentComponent)__value;
                    }
                    );
                    __builder2.CloseComponent();

                    // Newsletter opt-ins are optional and carry no validators. Each one appears
                    // only when the form model asks for it.
                    if (FormModel.DisplayConsentShopNewsletter)
                    {
                        __builder2.OpenComponent<LorlaRa.Client.Pages.Users.Components.ConsentComponent>(574);
                        __builder2.AddComponentParameter(575, "Class", "mt-3");
                        __builder2.AddComponentParameter(576, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.CommonApp.ConsentShopNewsletter));
                        __builder2.AddComponentParameter(577, "Parameters", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Pages.Users.Components.ConsentComponent.ConsentParameter[]>(new ConsentComponent.ConsentParameter[]{
                            ConsentComponent.ConsentParameter.Create("{Name}", SessionService.SalesChannel.ExternalName) 
                        }));
                        __builder2.AddComponentParameter(578, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(FormModel.ConsentShopNewsletter));
                        __builder2.AddComponentParameter(579, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, __value => FormModel.ConsentShopNewsletter = __value, FormModel.ConsentShopNewsletter))));
                        __builder2.CloseComponent();
                    }

                    if (FormModel.DisplayConsentSystemNewsletter)
                    {
                        __builder2.OpenComponent<LorlaRa.Client.Pages.Users.Components.ConsentComponent>(580);
                        __builder2.AddComponentParameter(581, "Class", "mt-3");
                        __builder2.AddComponentParameter(582, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.CommonApp.ConsentSystemNewsletter));
                        __builder2.AddComponentParameter(583, "Parameters", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Pages.Users.Components.ConsentComponent.ConsentParameter[]>(new ConsentComponent.ConsentParameter[]{
                            ConsentComponent.ConsentParameter.Create("{Name}", Lng.CommonApp.MobilePhotoKiosk_Platform.ToSolutionText(SessionService.Brand)) 
                        }));
                        __builder2.AddComponentParameter(584, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(FormModel.ConsentSystemNewsletter));
                        __builder2.AddComponentParameter(585, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, __value => FormModel.ConsentSystemNewsletter = __value, FormModel.ConsentSystemNewsletter))));
                        __builder2.CloseComponent();
                    }


                    // The "select all" link appears only when at least one newsletter consent is
                    // shown. It calls FormModel.ModalMpkConsentOnSelectAll.
                    if (FormModel.DisplayConsentSystemNewsletter || FormModel.DisplayConsentShopNewsletter)
                    {
                        // The select-all link sits in a col-11 column of its own row, below the
                        // newsletter consents.
                        __builder2.OpenElement(586, "div");
                        __builder2.AddAttribute(587, "class", "row my-1 ");
                        __builder2.AddAttribute(588, "b-5koftiupkt");
                        __builder2.OpenElement(589, "div");
                        __builder2.AddAttribute(590, "class", "col-11");
                        __builder2.AddAttribute(591, "b-5koftiupkt");
                        __builder2.OpenElement(592, "div");
                        __builder2.AddAttribute(593, "class", "ptg-components-mpk-button-link");
                        // The link is a plain div with an onclick callback, not a button. The
                        // Action is a method of FormModel, but the callback's receiver is this
                        // page, so the page re-renders after select-all runs and the newsletter
                        // boxes show their new values.
                        __builder2.AddAttribute(594, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Action(FormModel.ModalMpkConsentOnSelectAll)));
                        __builder2.AddAttribute(595, "b-5koftiupkt");
                        __builder2.OpenElement(596, "span");
                        __builder2.AddAttribute(597, "class", "ptl-text");
                        __builder2.AddAttribute(598, "b-5koftiupkt");
                        __builder2.AddContent(599, Lng.CommonApp.ConsentSelectAll);
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }

                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(600, "\r\n\r\n                        ");
                    __builder2.OpenElement(601, "div");
                    // offset-lg-7 pushes the comment column to the right on large screens, under
                    // the consents column, and leaves the left seven grid columns empty. Below lg
                    // it is order-5, the last section.
                    __builder2.AddAttribute(602, "class", "col-12 order-5 order-lg-5 col-lg-5 offset-lg-7 ptl-section-comment");
                    __builder2.AddAttribute(603, "b-5koftiupkt");
                    __builder2.OpenElement(604, "div");
                    __builder2.AddAttribute(605, "class", "d-flex flex-column ptl-section");
                    __builder2.AddAttribute(606, "b-5koftiupkt");
                    __builder2.OpenComponent<LorlaRa.Client.Components.PtSection>(607);
                    __builder2.AddComponentParameter(608, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.SectionComment));
                    __builder2.AddComponentParameter(609, "Start", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Components.PtSection.LineStart>(LorlaRa.Client.Components.PtSection.LineStart.Left));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(610, "\r\n\r\n                                ");
                    __builder2.OpenComponent<Radzen.Blazor.RadzenTextArea>(611);
                    __builder2.AddComponentParameter(612, "Placeholder", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.PlaceholderOptional));
                    __builder2.AddComponentParameter(613, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!SessionService.AllowOwnerAccess()));
                    // Comments are capped at 1024 characters by the text area itself.
                    __builder2.AddComponentParameter(614, "MaxLength", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<long?>(1024));
                    // The comment binds to FormModel.Comments and has no validator, matching the
                    // optional placeholder.
                    __builder2.AddComponentParameter(615, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(FormModel.Comments));
                    __builder2.AddComponentParameter(616, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => FormModel.Comments = __value, FormModel.Comments))));
                    __builder2.AddComponentParameter(617, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(() => FormModel.Comments));
                    __builder2.CloseComponent();
                    // These five closes end, in order, the comment section, its column, the
                    // sections' row, the container and the content area. Control returns to the
                    // layout div before the footer starts.
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(618, "\r\n\r\n            ");
                    __builder2.OpenElement(619, "div");
                    __builder2.AddAttribute(620, "class", "ptg-footer");
                    __builder2.AddAttribute(621, "b-5koftiupkt");
                    __builder2.OpenElement(622, "div");
                    __builder2.AddAttribute(623, "class", "container-fluid container-md");
                    __builder2.AddAttribute(624, "style");
                    __builder2.AddAttribute(625, "b-5koftiupkt");
                    __builder2.OpenElement(626, "div");
                    __builder2.AddAttribute(627, "class", "row");
                    __builder2.AddAttribute(628, "b-5koftiupkt");
                    __builder2.OpenElement(629, "div");
                    __builder2.AddAttribute(630, "class", "col-12");
                    __builder2.AddAttribute(631, "b-5koftiupkt");
                    __builder2.OpenElement(632, "div");
                    // On small screens the Back and Order buttons are spread to the edges and may
                    // wrap. From md they are centred and kept on one line.
                    __builder2.AddAttribute(633, "class", "d-flex align-items-center flex-wrap justify-content-between justify-content-md-center flex-md-nowrap flex-row ptl-content");
                    __builder2.AddAttribute(634, "b-5koftiupkt");
                    __builder2.OpenComponent<LorlaRa.Client.Components.MpkButtonSimple>(635);
                    __builder2.AddComponentParameter(636, "Class", "mx-1 mx-sm-3 mx-md-4 mx-xl-5");
                    __builder2.AddComponentParameter(637, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.Button_Back));
                    __builder2.AddComponentParameter(638, "IconPt", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MelnoLia.BlazorComponents.Components.PtMaterialIcons>>(PtMaterialIcons.ArrowBack));
                    __builder2.AddComponentParameter(639, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => GoBack(null))));
                    __builder2.AddComponentParameter(640, "UseDefaultStyle", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                    __builder2.AddComponentParameter(641, "IsLinkButton", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(642, "\r\n\r\n                                ");
                    __builder2.OpenComponent<LorlaRa.Client.Components.MpkButton>(643);
                    __builder2.AddComponentParameter(644, "Class", "mx-1 mx-sm-3 mx-md-4 mx-xl-5");
                    // The button's type is Submit, so a click goes through the form's validation
                    // rather than straight to a handler. IsButtonMakeOrderDisabled can block it.
                    __builder2.AddComponentParameter(645, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsButtonMakeOrderDisabled));
                    __builder2.AddComponentParameter(646, "ButtonType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<LorlaRa.Client.Components.MpkButtonType>>(LorlaRa.Client.Components.MpkButtonType.Primary));
                    // This button is set to Submit, while the parcel point buttons are set to
                    // Button. A click here starts the form's validation and leads to
                    // OnCheckoutValid or OnCheckoutInvalid.
                    __builder2.AddComponentParameter(647, "HtmlButtonType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<LorlaRa.Client.Components.HtmlButtonType>>(LorlaRa.Client.Components.HtmlButtonType.Submit));
                    __builder2.AddComponentParameter(648, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.ButtonOrder));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(649, "\r\n\r\n            ");
                    __builder2.OpenComponent<LorlaRa.Client.Components.MpkModal>(650);
                    // CurrentModal decides which single modal is open. Each modal compares against
                    // its own ModalViews value.
                    __builder2.AddComponentParameter(651, "IsActive", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(CurrentModal == ModalViews.AddressContactSelect));
                    // The same modal serves both contact and delivery address selection. Only the
                    // title changes, following ModalAddressCurrentMode.
                    __builder2.AddComponentParameter(652, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ModalAddressCurrentMode == AddressMode.Contact ? Lng.MainApp.PageCheckout.ModalTitle_SelectContactAddress : Lng.MainApp.PageCheckout.ModalTitle_SelectDeliveryAddress));
                    __builder2.AddComponentParameter(653, "ClassContent", "ptl-modal-address-select");
                    __builder2.AddComponentParameter(654, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Components.MpkModal.ModalType>(LorlaRa.Client.Components.MpkModal.ModalType.Center));
                    // Closing the address list runs OnContactAddressSelectModalHide, whichever
                    // address mode the list was opened for.
                    __builder2.AddComponentParameter(655, "OnClose", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnContactAddressSelectModalHide)));
                    __builder2.AddAttribute(656, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(657, "div");
                    __builder3.AddAttribute(658, "class", "container-fluid container-md ");
                    __builder3.AddAttribute(659, "b-5koftiupkt");
                    __builder3.OpenElement(660, "div");
                    __builder3.AddAttribute(661, "class", "row ptl-addresses-content ");
                    __builder3.AddAttribute(662, "b-5koftiupkt");

                    // The count is read once for the loop and the delete rule. Each pass declares
                    // its own address variable, so every callback captures the address of its own
                    // row.
                    var count = SessionService.User.Addresses.Count;
                    for (var i = 0; i < count; i++)
                    {
                        var address = SessionService.User.Addresses[i];

                        __builder3.OpenComponent<LorlaRa.Client.Pages.Users.Components.AddressPresenter>(663);
                        // Each row is an AddressPresenter over one of the session user's stored
                        // addresses, in list order, with edit, delete and select actions.
                        __builder3.AddComponentParameter(664, "Address", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(address));
                        __builder3.AddComponentParameter(665, "Class", "col-12");
                        // Edit passes this row's own address object to
                        // OnContactAddressModalEditShow.
                        __builder3.AddComponentParameter(666, "OnEditClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => OnContactAddressModalEditShow(address))));
                        // Delete is offered only when the user has more than one address, so this
                        // list can never remove the last one.
                        __builder3.AddComponentParameter(667, "OnDeleteClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback?>(count > 1 ? Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => OnUserAddressDelete(address)) : default(Microsoft.AspNetCore.Components.EventCallback?)));
                        // OnSelect is an EventCallback<CustomerData> built from a parameterless
                        // lambda. Whatever value AddressPresenter passes is dropped, and
                        // OnAddressSelect receives the loop's address for that row instead.
                        __builder3.AddComponentParameter(668, "OnSelect", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<MelnoLia.CosmosDb.Model.Mpk.CustomerData>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(this, () => OnAddressSelect(address))));
                        __builder3.CloseComponent();
                    }

                    __builder3.OpenElement(669, "div");
                    __builder3.AddAttribute(670, "class", "row");
                    __builder3.AddAttribute(671, "b-5koftiupkt");
                    __builder3.OpenElement(672, "div");
                    __builder3.AddAttribute(673, "class", "col-12");
                    __builder3.AddAttribute(674, "b-5koftiupkt");
                    __builder3.OpenElement(675, "div");
                    __builder3.AddAttribute(676, "class", "d-flex align-items-center justify-content-start mt-4");
                    __builder3.AddAttribute(677, "b-5koftiupkt");
                    __builder3.OpenComponent<LorlaRa.Client.Components.MpkButton>(678);
                    __builder3.AddComponentParameter(679, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAddressesModal.Button_Add));
                    __builder3.AddComponentParameter(680, "IconPt", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MelnoLia.BlazorComponents.Components.PtMaterialIcons>>(PtMaterialIcons.Add));
                    __builder3.AddComponentParameter(681, "IconLocation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Components.MpkButtonIconAlign>(LorlaRa.Client.Components.MpkButtonIconAlign.Left));
                    __builder3.AddComponentParameter(682, "Class", " ptl-button-add");
                    __builder3.AddComponentParameter(683, "ButtonType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<LorlaRa.Client.Components.MpkButtonType>>(LorlaRa.Client.Components.MpkButtonType.Link));
                    // Click hands its MouseEventArgs straight to OnContactAddressModalAddShow,
                    // while the edit and delete actions wrap lambdas that pass the row's address.
                    __builder3.AddComponentParameter(684, "Click", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnContactAddressModalAddShow)));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(685, "\r\n\r\n            ");
                    __builder2.OpenComponent<LorlaRa.Client.Pages.Users.Components.AddressFormModal>(686);
                    // This IsActive and the address list's both compare the single CurrentModal
                    // value. Moving from the list to this form replaces AddressContactSelect with
                    // AddressChange, so the list modal becomes inactive in the same render.
                    __builder2.AddComponentParameter(687, "IsActive", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(CurrentModal == ModalViews.AddressChange));
                    __builder2.AddComponentParameter(688, "ManagePageScrollBar", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ModalAddressManagePageScrollBar));
                    // ModalCustomerDataItem is the record the form opens with, and
                    // ModalAddressMode selects its FormMode. Both are page members read at render
                    // time.
                    __builder2.AddComponentParameter(689, "ModalAddressDataItem", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(ModalCustomerDataItem));
                    __builder2.AddComponentParameter(690, "FormAddressMode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Pages.Users.Components.AddressFormModal.FormMode>(ModalAddressMode));
                    // Success and error each hand back a CustomerData to their own handler, while
                    // OnClose carries no value.
                    __builder2.AddComponentParameter(691, "OnSuccessChange", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<MelnoLia.CosmosDb.Model.Mpk.CustomerData>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(this, ModalUserFormAddressSuccessClose)));
                    __builder2.AddComponentParameter(692, "OnErrorChange", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<MelnoLia.CosmosDb.Model.Mpk.CustomerData>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MelnoLia.CosmosDb.Model.Mpk.CustomerData>(this, ModalUserFormAddressErrorClose)));
                    __builder2.AddComponentParameter(693, "OnClose", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ModalUserFormAddressClose)));
                    // ModalAddressUpdateSessionUser decides whether the address modal also updates
                    // the session user.
                    __builder2.AddComponentParameter(694, "ChangeSessionUser", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ModalAddressUpdateSessionUser));
                    // The country list here is ModalAddressFormAvailableCountries, not the sales
                    // channel list passed to the inline ReCheckout forms.
                    __builder2.AddComponentParameter(695, "AvailableCountryIsoCodes", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<string>>(ModalAddressFormAvailableCountries));
                    __builder2.CloseComponent();

                    // While busy, a centred spinner is drawn over the form, which stays rendered
                    // underneath.
                    if (IsBusy)
                    {
                        __builder2.OpenComponent<LorlaRa.Client.Components.MpkSpinner>(696);
                        __builder2.AddComponentParameter(697, "Mode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Components.MpkSpinner.Modes>(LorlaRa.Client.Components.MpkSpinner.Modes.Center));
                        __builder2.CloseComponent();
                    }

                    // The error modal is rendered on every pass and shown only while CurrentModal
                    // is Error. The three text members it reads decide what it displays once it
                    // opens.
                    __builder2.OpenComponent<LorlaRa.Client.Components.MpkErrorModal>(698);
                    __builder2.AddComponentParameter(699, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ModalErrorTitle));
                    __builder2.AddComponentParameter(700, "IsActive", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(CurrentModal == ModalViews.Error));
                    __builder2.AddComponentParameter(701, "Message", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ModalErrorMessage));
                    __builder2.AddComponentParameter(702, "ButtonCloseText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ModalErrorOkButton));
                    __builder2.AddComponentParameter(703, "OnClose", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnModalErrorMessageHide)));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(704, "\r\n\r\n            ");
                    __builder2.OpenComponent<LorlaRa.Client.Components.MpkModal>(705);
                    __builder2.AddComponentParameter(706, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.MainApp.PageCheckout.GeoWidgetInPostDialogTitle));
                    __builder2.AddComponentParameter(707, "IsActive", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(CurrentModal == ModalViews.InPostGeowidget));
                    __builder2.AddComponentParameter(708, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Components.MpkModal.ModalType>(LorlaRa.Client.Components.MpkModal.ModalType.Center));
                    __builder2.AddComponentParameter(709, "OnClose", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => ModalInPostGeoWidgetClose(null))));
                    __builder2.AddAttribute(710, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<LorlaRa.Client.Pages.Main.Components.InPostGeoWidgetModal>(711);
                    // Choosing a point and closing the dialog both go to
                    // ModalInPostGeoWidgetClose. A close passes null, while a selection passes the
                    // chosen point.
                    __builder3.AddComponentParameter(712, "OnPointSelect", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<LorlaRa.Client.Interfaces.InPostGeoWidgetPoint>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<LorlaRa.Client.Interfaces.InPostGeoWidgetPoint>(this, ModalInPostGeoWidgetClose)));
                    __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(713, "\r\n\r\n            ");
                    __builder2.OpenComponent<LorlaRa.Client.Components.MpkModal>(714);
                    // The demo modal reuses ModalErrorTitle as its title and shows the fixed demo
                    // order texts.
                    __builder2.AddComponentParameter(715, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ModalErrorTitle));
                    __builder2.AddComponentParameter(716, "IsActive", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(CurrentModal == ModalViews.Demo));
                    __builder2.AddComponentParameter(717, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Components.MpkModal.ModalType>(LorlaRa.Client.Components.MpkModal.ModalType.Center));
                    __builder2.AddComponentParameter(718, "OnClose", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnModalDemoMessageHide)));
                    __builder2.AddComponentParameter(719, "Class", "ptl-demo");
                    __builder2.AddAttribute(720, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(721, "div");
                    __builder3.AddAttribute(722, "class", "d-flex flex-column");
                    __builder3.AddAttribute(723, "b-5koftiupkt");
                    __builder3.OpenElement(724, "span");
                    __builder3.AddAttribute(725, "class", "ptl-validation-text-item-title");
                    __builder3.AddAttribute(726, "b-5koftiupkt");
                    // The demo modal's title line and message are fixed Lng strings, and no order
                    // data appears in it.
                    __builder3.AddContent(727, Lng.MainApp.PageCheckout.DemoOrderTitle);
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(728, "\r\n                    ");
                    __builder3.OpenElement(729, "span");
                    __builder3.AddAttribute(730, "class", "ptl-validation-text-item-value");
                    __builder3.AddAttribute(731, "b-5koftiupkt");
                    __builder3.AddContent(732, Lng.MainApp.PageCheckout.DemoOrderMessage);
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    }
                    ));
                    __builder2.CloseComponent();
                    // This closes the layout div opened at the start of ChildContent, so every
                    // modal above sits inside it, and inside the form.
                    __builder2.CloseElement();
                }
                ));
                // The form reference is captured for use by code outside this render method.
                __builder.AddComponentReferenceCapture(733, (__value) => {
                    // templateForm is assigned after the form renders and stays null before then,
                    // like consentComponent.
                    templateForm = (Radzen.Blazor.RadzenTemplateForm<CheckoutPageFormModel>)__value;
                }
                );
                // The reference capture belongs to the form's frame. It has to stay after the
                // form's parameters and before this close.
                __builder.CloseComponent();

                // The redirect spinner is drawn after the form, so it appears over the page rather
                // than replacing it.
                if (IsRedirecting)
                {
                    // Unlike the IsBusy spinner, which is rendered inside the form's layout div,
                    // this spinner is a sibling of the form.
                    __builder.OpenComponent<global::LorlaRa.Client.Components.MpkSpinner>(734);
                    __builder.AddComponentParameter(735, "Mode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Components.MpkSpinner.Modes>(LorlaRa.Client.Components.MpkSpinner.Modes.Center));
                    __builder.CloseComponent();
                    return;
                }
            }
            else
            {
                // With no shop loaded, a full-mode spinner is shown. Once the shop exists but the
                // page is not ready, the smaller centred spinner is used instead.
                if (SessionService.Shop == null)
                {
                    // Full mode is used only while SessionService.Shop is null. The return then
                    // skips the centred spinner below, so only one spinner is drawn.
                    __builder.OpenComponent<LorlaRa.Client.Components.MpkSpinner>(736);
                    __builder.AddComponentParameter(737, "Mode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Components.MpkSpinner.Modes>(LorlaRa.Client.Components.MpkSpinner.Modes.Full));
                    __builder.CloseComponent();
                    return;
                }

                // This is reached when the shop exists but the render guard fails, for example
                // while IsRefreshing is true or FormModel.Order is still null.
                __builder.OpenComponent<LorlaRa.Client.Components.MpkSpinner>(738);
                __builder.AddComponentParameter(739, "Mode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LorlaRa.Client.Components.MpkSpinner.Modes>(LorlaRa.Client.Components.MpkSpinner.Modes.Center));
                __builder.CloseComponent();
            }
        }

        #endregion
    }
}
namespace __Blazor.LorlaRa.Client.Pages.Main.CheckoutPage2
{
    /// <summary>
    /// The type-inference helpers the Razor compiler emits beside a component's render tree for
    /// generic components; BuildRenderTree above calls them for its two bound checkboxes.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// TValue is inferred from the Value argument, so the invoice row's call fixes
        /// RadzenCheckBox&lt;bool&gt; from SessionService.Order.Invoice. The sequence numbers are
        /// passed in so the frames carry the numbers of the call site rather than of this helper.
        /// </summary>
        public static void CreateRadzenCheckBox_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, TValue __arg1, int __seq2, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg2, int __seq3, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg3)
        {
            __builder.OpenComponent<global::Radzen.Blazor.RadzenCheckBox<TValue>>(seq);
            // class is added as a plain attribute, not a named component parameter. Both call
            // sites pass the string ptl-checkbox.
            __builder.AddAttribute(__seq0, "class", __arg0);
            __builder.AddComponentParameter(__seq1, "Value", __arg1);
            __builder.AddComponentParameter(__seq2, "ValueChanged", __arg2);
            // ValueExpression gives the form's EditContext the identity of the bound property,
            // here SessionService.Order.Invoice.
            __builder.AddComponentParameter(__seq3, "ValueExpression", __arg3);
            __builder.CloseComponent();
        }

        /// <summary>
        /// This has the same body as CreateRadzenCheckBox_0. It serves the same-as-contact checkbox
        /// in ReCheckout, bound to FormModel.DeliveryIsThisSameAsContact.
        /// </summary>
        public static void CreateRadzenCheckBox_1<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, TValue __arg1, int __seq2, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg2, int __seq3, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg3)
        {
            __builder.OpenComponent<global::Radzen.Blazor.RadzenCheckBox<TValue>>(seq);
            __builder.AddAttribute(__seq0, "class", __arg0);
            // Value and ValueChanged carry the current flag and the setter lambda, so a click on
            // the checkbox writes the new bool back through the callback and re-renders the page.
            __builder.AddComponentParameter(__seq1, "Value", __arg1);
            __builder.AddComponentParameter(__seq2, "ValueChanged", __arg2);
            __builder.AddComponentParameter(__seq3, "ValueExpression", __arg3);
            __builder.CloseComponent();
        }
    }
}
