/*
 * Builds the markup of the account dialog directly on a RenderTreeBuilder. A settings panel is
 * drawn only when SessionService.User is non-null; seven dialogs and a conditional busy overlay
 * follow and are emitted on every render whether or not a user is present. The panel reads nick,
 * phone, email, password and Google-link data from SessionService.User, and its buttons call the
 * On…Show handlers, UnlinkGoogle and OnUserDeleteModalShow. Each dialog's IsActive compares the
 * shared CurrentModal field with one ModalViews member, so that field decides which dialog is
 * shown. The edit dialogs bind their inputs two-way to the FieldUser… form models, run Radzen
 * validators on submit, and report through matching Valid and Invalid handlers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using Radzen;
using Radzen.Blazor;
using static LorlaRa.Client.Services.SessionService;

namespace LorlaRa.Client.Pages.Users.Components;

public partial class UserAccountModal : ComponentBase
{
    /// <summary>
    /// The framework calls this on each render and diffs the result against the previous tree.
    /// Every sequence number passed to the builder is a fixed constant, unique within this method
    /// and rising in source order; the diff uses these numbers to match frames between renders. New
    /// markup should take unused numbers rather than borrow numbers from another branch, or the
    /// diff can patch the wrong frame. Every OpenElement or OpenComponent also needs exactly one
    /// matching CloseElement or CloseComponent, otherwise the nesting of everything after it
    /// shifts.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        // Root wrapper for the whole component. It is closed by the very last call in this method,
        // so the settings panel and all the dialogs below are children of this one div.
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "d-flex flex-column justify-content-center ptl-modal-user-account");
        // The valueless attribute appears on every element, including elements written as raw
        // markup strings further down. Any element added to this tree should carry the same
        // attribute so that it matches the component's scoped style selectors like its neighbours.
        __builder.AddAttribute(2, "b-mmqrh89ypy");
        // The cast to object makes this a reference comparison that bypasses any == operator the
        // user type might define. When User is null the entire panel is skipped and only the
        // dialogs render. Code inside this block reads SessionService.User and its members without
        // further null checks, relying on this guard.
        if ((object)SessionService.User != null) {
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "d-flex flex-column ptl-page-container");
            __builder.AddAttribute(5, "b-mmqrh89ypy");
            // Layout container for the panel: fluid on small screens and a fixed large container
            // from the lg breakpoint. Together with the col-lg-8 column below, it limits the panel
            // to about two thirds of the row on wide screens.
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "container-fluid container-lg ptl-modal-user-account-container");
            __builder.AddAttribute(8, "b-mmqrh89ypy");
            __builder.OpenElement(9, "div");
            __builder.AddAttribute(10, "class", "row");
            __builder.AddAttribute(11, "b-mmqrh89ypy");
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "col-12 col-lg-8");
            __builder.AddAttribute(14, "b-mmqrh89ypy");
            __builder.OpenElement(15, "div");
            __builder.AddAttribute(16, "class", "row ");
            __builder.AddAttribute(17, "b-mmqrh89ypy");
            __builder.OpenElement(18, "div");
            __builder.AddAttribute(19, "class", "d-flex flex-row flex-wrap align-items-end justify-content-between");
            __builder.AddAttribute(20, "b-mmqrh89ypy");
            // Page heading. RuntimeHelpers.TypeCheck only fixes the static type of the argument
            // and passes the value through unchanged, so a mistyped value fails at build time
            // instead of at render time. Unlike the section headings below, no Size is passed
            // here, so PtSection applies its own default size.
            __builder.OpenComponent<PtSection>(21);
            __builder.AddComponentParameter(22, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Title));
            __builder.AddComponentParameter(23, "Start", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtSection.LineStart>(PtSection.LineStart.None));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            // Whitespace text nodes like this one reproduce the spacing of the template between
            // sibling blocks. They are harmless between flex or block elements, but removing or
            // adding them can change gaps wherever the neighbouring elements render inline.
            __builder.AddMarkupContent(24, "\r\n\r\n    ");
            __builder.OpenElement(25, "div");
            __builder.AddAttribute(26, "class", "row ");
            __builder.AddAttribute(27, "b-mmqrh89ypy");
            __builder.OpenElement(28, "div");
            __builder.AddAttribute(29, "class", "col-12");
            __builder.AddAttribute(30, "b-mmqrh89ypy");
            // Heading for the personal-data rows. The same Start and Size values are used on the
            // linked-accounts and delete-account headings, so the three sections look alike.
            __builder.OpenComponent<PtSection>(31);
            __builder.AddComponentParameter(32, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.SectionData));
            __builder.AddComponentParameter(33, "Start", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtSection.LineStart>(PtSection.LineStart.None));
            __builder.AddComponentParameter(34, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtSection.Sizes>(PtSection.Sizes.Medium));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(35, "\r\n\r\n    ");
            __builder.OpenElement(36, "div");
            // Nick row: a caption, a card with the current value, and an action button. The phone
            // and email rows that follow repeat this exact structure and differ only in the field
            // shown, the button handler and the CSS class on the row.
            __builder.AddAttribute(37, "class", "row ptl-section-user-nick");
            __builder.AddAttribute(38, "b-mmqrh89ypy");
            __builder.OpenElement(39, "div");
            __builder.AddAttribute(40, "class", "col-12 ");
            __builder.AddAttribute(41, "b-mmqrh89ypy");
            __builder.OpenElement(42, "span");
            __builder.AddAttribute(43, "class", "ptl-class-section-text");
            __builder.AddAttribute(44, "b-mmqrh89ypy");
            __builder.AddContent(45, Lng.UserApp.UserAccountModal.CaptionNick);
            __builder.CloseElement();
            __builder.AddMarkupContent(46, "\r\n\r\n            ");
            __builder.OpenElement(47, "div");
            __builder.AddAttribute(48, "class", "d-flex flex-row align-items-center justify-content-between ptl-card");
            __builder.AddAttribute(49, "b-mmqrh89ypy");
            __builder.OpenElement(50, "div");
            __builder.AddAttribute(51, "class", "d-flex flex-column");
            __builder.AddAttribute(52, "b-mmqrh89ypy");
            __builder.OpenElement(53, "span");
            __builder.AddAttribute(54, "b-mmqrh89ypy");
            // The nick is added as text content, so any angle brackets or other markup characters
            // in it are encoded and displayed rather than interpreted as HTML. A null nick gives
            // an empty span.
            __builder.AddContent(55, SessionService.User.Nick);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(56, "\r\n                ");
            __builder.OpenComponent<MpkButtonSimple>(57);
            // The callback is created with this component as receiver, so once the task from
            // OnUserNickModalShow completes the component re-renders. That re-render is what lets
            // a change to CurrentModal made by the handler become visible as the nick dialog
            // opening.
            __builder.AddComponentParameter(58, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<Task>(OnUserNickModalShow))));
            // The label depends only on whether a nick exists. For example, null or "" gives
            // Button_Set, while "x" and even a single space give Button_Change, because
            // IsNullOrEmpty does not treat whitespace as empty.
            __builder.AddComponentParameter(59, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(!string.IsNullOrEmpty(SessionService.User.Nick) ? Lng.UserApp.UserAccountModal.Button_Change : Lng.UserApp.UserAccountModal.Button_Set));
            // The same UseDefaultStyle, IsLinkButton and LinkButtonVerticalOnMobile values are
            // passed to every action button in the panel, so a styling change here usually has to
            // be repeated on the other buttons to keep them consistent.
            __builder.AddComponentParameter(60, "UseDefaultStyle", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder.AddComponentParameter(61, "IsLinkButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(62, "LinkButtonVerticalOnMobile", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(63, "\r\n\r\n    ");
            __builder.OpenElement(64, "div");
            // Phone row. Its layout, classes and button flags match the nick row above; only the
            // bound field, the handler and the ptl-section-user-phone class differ.
            __builder.AddAttribute(65, "class", "row ptl-section-user-phone");
            __builder.AddAttribute(66, "b-mmqrh89ypy");
            __builder.OpenElement(67, "div");
            __builder.AddAttribute(68, "class", "col-12 ");
            __builder.AddAttribute(69, "b-mmqrh89ypy");
            __builder.OpenElement(70, "span");
            __builder.AddAttribute(71, "class", "ptl-class-section-text");
            __builder.AddAttribute(72, "b-mmqrh89ypy");
            __builder.AddContent(73, Lng.UserApp.UserAccountModal.CaptionPhone);
            __builder.CloseElement();
            __builder.AddMarkupContent(74, "\r\n\r\n            ");
            __builder.OpenElement(75, "div");
            __builder.AddAttribute(76, "class", "d-flex flex-row align-items-center justify-content-between ptl-card");
            __builder.AddAttribute(77, "b-mmqrh89ypy");
            __builder.OpenElement(78, "div");
            __builder.AddAttribute(79, "class", "d-flex flex-column");
            __builder.AddAttribute(80, "b-mmqrh89ypy");
            __builder.OpenElement(81, "span");
            __builder.AddAttribute(82, "b-mmqrh89ypy");
            // The phone is shown exactly as stored; no formatting or masking is applied here.
            __builder.AddContent(83, SessionService.User.Phone);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(84, "\r\n                ");
            __builder.OpenComponent<MpkButtonSimple>(85);
            // Opens the phone editor through OnUserPhoneModalShow. As with the nick button, this
            // component is the receiver, so it re-renders after the handler's task finishes.
            __builder.AddComponentParameter(86, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<Task>(OnUserPhoneModalShow))));
            // The same empty-string rule as the nick label, applied to Phone: a missing or empty
            // phone gives Set, and any other text gives Change.
            __builder.AddComponentParameter(87, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(!string.IsNullOrEmpty(SessionService.User.Phone) ? Lng.UserApp.UserAccountModal.Button_Change : Lng.UserApp.UserAccountModal.Button_Set));
            __builder.AddComponentParameter(88, "UseDefaultStyle", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder.AddComponentParameter(89, "IsLinkButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(90, "LinkButtonVerticalOnMobile", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(91, "\r\n\r\n    ");
            __builder.OpenElement(92, "div");
            // Email row, built the same way as the two rows above it.
            __builder.AddAttribute(93, "class", "row ptl-section-user-email");
            __builder.AddAttribute(94, "b-mmqrh89ypy");
            __builder.OpenElement(95, "div");
            __builder.AddAttribute(96, "class", "col-12 ");
            __builder.AddAttribute(97, "b-mmqrh89ypy");
            __builder.OpenElement(98, "span");
            __builder.AddAttribute(99, "class", "ptl-class-section-text");
            __builder.AddAttribute(100, "b-mmqrh89ypy");
            __builder.AddContent(101, Lng.UserApp.UserAccountModal.CaptionEmail);
            __builder.CloseElement();
            __builder.AddMarkupContent(102, "\r\n\r\n            ");
            __builder.OpenElement(103, "div");
            __builder.AddAttribute(104, "class", "d-flex flex-row align-items-center justify-content-between ptl-card");
            __builder.AddAttribute(105, "b-mmqrh89ypy");
            __builder.OpenElement(106, "div");
            __builder.AddAttribute(107, "class", "d-flex flex-column");
            __builder.AddAttribute(108, "b-mmqrh89ypy");
            __builder.OpenElement(109, "span");
            __builder.AddAttribute(110, "b-mmqrh89ypy");
            // The stored email, encoded as text like the other values in this panel.
            __builder.AddContent(111, SessionService.User.Email);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(112, "\r\n                ");
            __builder.OpenComponent<MpkButtonSimple>(113);
            // Opens the email editor through OnUserEmailModalShow. The email dialog below decides
            // from FieldUserEmail.CurrentEmail whether it also shows a current-email row.
            __builder.AddComponentParameter(114, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<Task>(OnUserEmailModalShow))));
            // Set versus Change for the email follows the same IsNullOrEmpty rule as nick and
            // phone.
            __builder.AddComponentParameter(115, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(!string.IsNullOrEmpty(SessionService.User.Email) ? Lng.UserApp.UserAccountModal.Button_Change : Lng.UserApp.UserAccountModal.Button_Set));
            __builder.AddComponentParameter(116, "UseDefaultStyle", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder.AddComponentParameter(117, "IsLinkButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(118, "LinkButtonVerticalOnMobile", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(119, "\r\n\r\n\r\n    ");
            __builder.OpenElement(120, "div");
            // The password row differs from the three rows above. Caption, card, last-change line
            // and age warning sit inside an extra flex-column div, so they stack under one another
            // inside the single col-12 column.
            __builder.AddAttribute(121, "class", "row ptl-section-user-password");
            __builder.AddAttribute(122, "b-mmqrh89ypy");
            __builder.OpenElement(123, "div");
            __builder.AddAttribute(124, "class", "col-12 ");
            __builder.AddAttribute(125, "b-mmqrh89ypy");
            __builder.OpenElement(126, "div");
            __builder.AddAttribute(127, "class", "d-flex flex-column");
            __builder.AddAttribute(128, "b-mmqrh89ypy");
            __builder.OpenElement(129, "span");
            __builder.AddAttribute(130, "class", "ptl-class-section-text");
            __builder.AddAttribute(131, "b-mmqrh89ypy");
            __builder.AddContent(132, Lng.UserApp.UserAccountModal.CaptionPassword);
            __builder.CloseElement();
            __builder.AddMarkupContent(133, "\r\n\r\n                ");
            __builder.OpenElement(134, "div");
            __builder.AddAttribute(135, "class", "d-flex flex-row align-items-center justify-content-between ptl-card");
            __builder.AddAttribute(136, "b-mmqrh89ypy");
            __builder.OpenElement(137, "div");
            __builder.AddAttribute(138, "class", "d-flex flex-column");
            __builder.AddAttribute(139, "b-mmqrh89ypy");
            // The masked placeholder depends on PasswordIsSet, while the button label and the date
            // line below depend on DatePasswordLastChange. Because the two fields are read
            // independently, the stars and the Set/Change label can follow different values.
            if (SessionService.User.PasswordIsSet) {
                // A fixed raw-markup string: the eight asterisks never reflect the real password
                // length. Because it is raw markup, it carries the scope attribute inline rather
                // than through AddAttribute.
                __builder.AddMarkupContent(140, "<span b-mmqrh89ypy>********</span>");
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(141, "\r\n                    ");
            __builder.OpenComponent<MpkButtonSimple>(142);
            __builder.AddComponentParameter(143, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<Task>(OnUserPasswordModalShow))));
            // Change when a last-change date exists, Set otherwise. The password dialog's title
            // and submit label below apply the same HasValue test, so all three stay in agreement.
            __builder.AddComponentParameter(144, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(SessionService.User.DatePasswordLastChange.HasValue ? Lng.UserApp.UserAccountModal.Button_Change : Lng.UserApp.UserAccountModal.Button_Set));
            __builder.AddComponentParameter(145, "UseDefaultStyle", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder.AddComponentParameter(146, "IsLinkButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(147, "LinkButtonVerticalOnMobile", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(148, "\r\n\r\n                ");
            __builder.OpenElement(149, "span");
            __builder.AddAttribute(150, "class", "ptl-text-password");
            __builder.AddAttribute(151, "b-mmqrh89ypy");
            __builder.OpenElement(152, "span");
            __builder.AddAttribute(153, "class", "ptl-text-password-date");
            __builder.AddAttribute(154, "b-mmqrh89ypy");
            __builder.AddContent(155, Lng.UserApp.UserAccountModal.CaptionPasswordLastChangeDate);
            __builder.CloseElement();
            __builder.AddMarkupContent(156, "\r\n                    ");
            __builder.OpenElement(157, "span");
            __builder.AddAttribute(158, "class", "ptl-text-password-date-value");
            __builder.AddAttribute(159, "b-mmqrh89ypy");
            // When a date exists it is formatted by SessionService.GetLocalDateTimeText. The value
            // is wrapped back into a nullable to fit that method's parameter. Without a date, a
            // single hyphen is shown instead of an empty span.
            __builder.AddContent(160, SessionService.User.DatePasswordLastChange.HasValue ? SessionService.GetLocalDateTimeText(new DateTimeOffset?(SessionService.User.DatePasswordLastChange.Value)) : "-");
            __builder.CloseElement();
            __builder.CloseElement();
            // The age warning needs a stored date, and the current UTC time must be later than
            // that date plus six months. The stored value is converted to a UTC DateTime.
            // AddMonths(6) then clamps the day to the length of the target month, so a change on
            // day 31 whose sixth following month has 30 days falls due on day 30. The result is
            // cast back to a zero-offset DateTimeOffset for the comparison. With no date, the
            // HasValue test short-circuits and no warning is drawn.
            if (SessionService.User.DatePasswordLastChange.HasValue && DateTimeOffset.UtcNow > (DateTimeOffset)SessionService.User.DatePasswordLastChange.Value.UtcDateTime.AddMonths(6)) {
                __builder.OpenElement(161, "div");
                __builder.AddAttribute(162, "class", "d-flex flex-row align-items-center ptl-section-user-password-long-info");
                __builder.AddAttribute(163, "b-mmqrh89ypy");
                // The warning icon is a PtIcon with the HIGH_PRIORITY glyph. Class is passed as a
                // plain object without TypeCheck, so a wrong type there would show up only when
                // the parameter is set.
                __builder.OpenComponent<PtIcon>(164);
                __builder.AddComponentParameter(165, "Src", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtMaterialIcons>(PtMaterialIcons.HIGH_PRIORITY));
                __builder.AddComponentParameter(166, "Class", (object)"ptl-icon");
                __builder.CloseComponent();
                __builder.AddMarkupContent(167, "\r\n                        ");
                __builder.OpenElement(168, "span");
                __builder.AddAttribute(169, "class", "ptl-text");
                __builder.AddAttribute(170, "b-mmqrh89ypy");
                // The warning text sits beside the icon in the same flex row. Both disappear
                // together on the next render in which the age condition turns false.
                __builder.AddContent(171, Lng.UserApp.UserAccountModal.CaptionUserPasswordWarningInfo);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(172, "\r\n\r\n\r\n    ");
            __builder.OpenElement(173, "div");
            __builder.AddAttribute(174, "class", "row ");
            __builder.AddAttribute(175, "b-mmqrh89ypy");
            __builder.OpenElement(176, "div");
            __builder.AddAttribute(177, "class", "col-12");
            __builder.AddAttribute(178, "b-mmqrh89ypy");
            // The linked-accounts heading is drawn whenever the panel is drawn, even when the
            // Google row below is hidden by the brand test. In that case the heading appears with
            // nothing under it.
            __builder.OpenComponent<PtSection>(179);
            __builder.AddComponentParameter(180, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.SectionLinkedAccounts));
            __builder.AddComponentParameter(181, "Start", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtSection.LineStart>(PtSection.LineStart.None));
            __builder.AddComponentParameter(182, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtSection.Sizes>(PtSection.Sizes.Medium));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            // The Google row appears only when IsCustomDomain is false and Brand equals
            // MpkBrand.Default. IsCustomDomain is read through the full type name, which makes it
            // a static member of the service type. Brand is read through SessionService, the same
            // way as User.
            if (!LorlaRa.Client.Services.SessionService.IsCustomDomain && SessionService.Brand == MpkBrand.Default) {
                __builder.OpenElement(183, "div");
                __builder.AddAttribute(184, "class", "row ptl-section-linked-accounts");
                __builder.AddAttribute(185, "b-mmqrh89ypy");
                __builder.OpenElement(186, "div");
                __builder.AddAttribute(187, "class", "col-12");
                __builder.AddAttribute(188, "b-mmqrh89ypy");
                __builder.OpenElement(189, "div");
                __builder.AddAttribute(190, "class", "row");
                __builder.AddAttribute(191, "b-mmqrh89ypy");
                __builder.OpenElement(192, "div");
                __builder.AddAttribute(193, "class", "col-12");
                __builder.AddAttribute(194, "b-mmqrh89ypy");
                __builder.OpenElement(195, "div");
                // ptl-unlinked-account is appended when GoogleId is null, empty or whitespace
                // only. Otherwise the class list ends in a trailing space, which browsers ignore.
                // For example, a GoogleId of "   " is styled as unlinked.
                __builder.AddAttribute(196, "class", "d-flex flex-row align-items-center justify-content-between ptl-linked-account " + (string.IsNullOrWhiteSpace(SessionService.User.GoogleId) ? "ptl-unlinked-account" : ""));
                __builder.AddAttribute(197, "b-mmqrh89ypy");
                __builder.OpenElement(198, "div");
                __builder.AddAttribute(199, "class", "d-flex flex-row flex-fill align-items-center");
                // In this flex row, min-width keeps the icon-and-label column from shrinking below
                // 100px when the right-hand side needs room or wraps.
                __builder.AddAttribute(200, "style", "min-width: 100px;");
                __builder.AddAttribute(201, "b-mmqrh89ypy");
                // The icon path has no leading slash, so the browser resolves it against the
                // document's base URL.
                __builder.AddMarkupContent(202, "<img src=\"images/icons/googleIcon.png\" b-mmqrh89ypy>\r\n                                ");
                __builder.OpenElement(203, "span");
                __builder.AddAttribute(204, "class", "ptl-text-social");
                __builder.AddAttribute(205, "b-mmqrh89ypy");
                __builder.AddContent(206, Lng.UserApp.UserAccountModal.SocialGoogle);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(207, "\r\n                            ");
                __builder.OpenElement(208, "div");
                __builder.AddAttribute(209, "class", "d-flex flex-row flex-fill flex-wrap align-items-center justify-content-end");
                __builder.AddAttribute(210, "b-mmqrh89ypy");
                // This uses the same whitespace test as the class string above, so the row's
                // styling and its content always agree on linked versus unlinked.
                if (string.IsNullOrWhiteSpace(SessionService.User.GoogleId)) {
                    __builder.OpenElement(211, "span");
                    __builder.AddAttribute(212, "class", "ptl-text-not-connected");
                    __builder.AddAttribute(213, "b-mmqrh89ypy");
                    // Unlinked state: only the not-connected text is shown, and no link button is
                    // offered from this panel.
                    __builder.AddContent(214, Lng.UserApp.UserAccountModal.SocialNotConnected);
                    __builder.CloseElement();
                } else {
                    // Linked state: a check icon with the link date, plus an optional unlink
                    // button, in a wrapping row. On narrow widths the button can drop under the
                    // date.
                    __builder.OpenElement(215, "div");
                    __builder.AddAttribute(216, "class", "d-flex flex-row flex-fill flex-wrap align-items-center align-items-center justify-content-between");
                    __builder.AddAttribute(217, "b-mmqrh89ypy");
                    __builder.OpenElement(218, "div");
                    __builder.AddAttribute(219, "class", "d-flex flex-row flex-fill align-items-center justify-content-end");
                    __builder.AddAttribute(220, "b-mmqrh89ypy");
                    __builder.OpenComponent<PtIcon>(221);
                    __builder.AddComponentParameter(222, "Class", (object)"ptl-icon-linked");
                    __builder.AddComponentParameter(223, "Src", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtMaterialIcons>(PtMaterialIcons.CHECK));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(224, "\r\n                                            ");
                    __builder.OpenElement(225, "span");
                    __builder.AddAttribute(226, "class", "ptl-text-connected-date");
                    __builder.AddAttribute(227, "b-mmqrh89ypy");
                    __builder.AddContent(228, "[");
                    // The link date sits between literal brackets, written as three separate
                    // content frames. DateGoogleLinked is passed straight to GetLocalDateTimeText;
                    // what appears for a missing date depends on that method.
                    __builder.AddContent(229, SessionService.GetLocalDateTimeText(SessionService.User.DateGoogleLinked));
                    __builder.AddContent(230, "]");
                    __builder.CloseElement();
                    __builder.CloseElement();
                    // The unlink button is shown only when PasswordIsSet is true or
                    // ConnectedSocialProfiles is greater than 1. For example, with no password and
                    // a count of 1 the button is hidden; with no password and a count of 2 it is
                    // shown. The comparison uses an unsigned literal to match the property's
                    // unsigned type.
                    if (SessionService.User.PasswordIsSet || SessionService.User.ConnectedSocialProfiles > 1u) {
                        __builder.OpenElement(231, "div");
                        __builder.AddAttribute(232, "class", "d-flex flex-row flex-fill align-items-center justify-content-end");
                        __builder.AddAttribute(233, "b-mmqrh89ypy");
                        __builder.OpenComponent<MpkButtonSimple>(234);
                        // UnlinkGoogle is called with this component as receiver, so the panel
                        // re-renders after its task completes and the GoogleId test above is
                        // evaluated again.
                        __builder.AddComponentParameter(235, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<Task>(UnlinkGoogle))));
                        __builder.AddComponentParameter(236, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Button_SocialUnlink));
                        __builder.AddComponentParameter(237, "UseDefaultStyle", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        __builder.AddComponentParameter(238, "IsLinkButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder.AddComponentParameter(239, "LinkButtonVerticalOnMobile", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                }
                // These six closes pair with the six elements opened inside the brand check. They
                // must stay inside the if, because the matching opens exist only in that branch.
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // The delete-account heading follows straight after the optional Google block, so
            // hiding that block moves this section up directly under the linked-accounts heading.
            __builder.OpenElement(240, "div");
            __builder.AddAttribute(241, "class", "row ");
            __builder.AddAttribute(242, "b-mmqrh89ypy");
            __builder.OpenElement(243, "div");
            __builder.AddAttribute(244, "class", "col-12");
            __builder.AddAttribute(245, "b-mmqrh89ypy");
            __builder.OpenComponent<PtSection>(246);
            __builder.AddComponentParameter(247, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.SectionDeleteAccount));
            __builder.AddComponentParameter(248, "Start", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtSection.LineStart>(PtSection.LineStart.None));
            __builder.AddComponentParameter(249, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PtSection.Sizes>(PtSection.Sizes.Medium));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(250, "\r\n\r\n\r\n    ");
            __builder.OpenElement(251, "div");
            __builder.AddAttribute(252, "class", "row ptl-section-delete-account");
            __builder.AddAttribute(253, "b-mmqrh89ypy");
            __builder.OpenElement(254, "div");
            __builder.AddAttribute(255, "class", "col-12");
            __builder.AddAttribute(256, "b-mmqrh89ypy");
            __builder.OpenElement(257, "div");
            __builder.AddAttribute(258, "class", "d-flex flex-column");
            __builder.AddAttribute(259, "b-mmqrh89ypy");
            __builder.OpenElement(260, "span");
            __builder.AddAttribute(261, "class", "ptl-text-bold");
            __builder.AddAttribute(262, "b-mmqrh89ypy");
            // The bold caption is passed, together with the current Brand, through
            // LngExtensions.ToSolutionText before display. The gray caption below is shown exactly
            // as stored.
            __builder.AddContent(263, LngExtensions.ToSolutionText(Lng.UserApp.UserAccountModal.CaptionDeleteAccountBold, SessionService.Brand));
            __builder.CloseElement();
            __builder.AddMarkupContent(264, "\r\n                ");
            __builder.OpenElement(265, "span");
            __builder.AddAttribute(266, "class", "ptl-text-gray");
            __builder.AddAttribute(267, "b-mmqrh89ypy");
            __builder.AddContent(268, Lng.UserApp.UserAccountModal.CaptionDeleteAccountGray);
            __builder.CloseElement();
            __builder.AddMarkupContent(269, "\r\n\r\n                ");
            __builder.OpenElement(270, "div");
            __builder.AddAttribute(271, "class", "d-flex align-items-center justify-content-start");
            __builder.AddAttribute(272, "b-mmqrh89ypy");
            __builder.OpenComponent<MpkButtonSimple>(273);
            // Opens the delete confirmation through OnUserDeleteModalShow. Apart from its handler
            // and text, this button differs from the other panel buttons only by the extra
            // ptl-button-delete class.
            __builder.AddComponentParameter(274, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<Task>(OnUserDeleteModalShow))));
            __builder.AddComponentParameter(275, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Button_AccountDelete));
            __builder.AddComponentParameter(276, "UseDefaultStyle", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder.AddComponentParameter(277, "IsLinkButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(278, "Class", (object)"ptl-button-delete");
            __builder.AddComponentParameter(279, "LinkButtonVerticalOnMobile", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            // The last closes of the panel end the col-lg-8 column, the row, the container and the
            // page container opened at the top. This returns nesting to the root div before the
            // dialogs start.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
        // Success dialog shown after a deletion. No OnClose is passed, so the way out of this view
        // runs through the OK button's handler. Like the other dialogs, it stays in the tree on
        // every render and is toggled only by IsActive, so the same MpkModal instance is reused
        // each time it opens.
        __builder.OpenComponent<MpkModal>(280);
        __builder.AddComponentParameter(281, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MpkModal.ModalType>(MpkModal.ModalType.Center));
        __builder.AddComponentParameter(282, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Modal_UserDeleteSusccess_Title));
        // Active only while CurrentModal equals DeleteUserSuccess. Each of the seven dialogs tests
        // a different ModalViews member of the same field, so changing CurrentModal switches from
        // one dialog to another.
        __builder.AddComponentParameter(283, "IsActive", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((this.CurrentModal == UserAccountModal.ModalViews.DeleteUserSuccess)));
        __builder.AddComponentParameter(284, "ClassContent", (object)"ptl-modal-delete-user-success");
        __builder.AddComponentParameter(285, "EnableClickOverModal", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        // ChildContent is a RenderFragment that draws with its own builder when MpkModal renders
        // it. Its frames continue the same rising series of sequence numbers as the outer method.
        __builder.AddAttribute(286, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenElement(287, "div");
            __builder2.AddAttribute(288, "class", "container");
            __builder2.AddAttribute(289, "b-mmqrh89ypy");
            __builder2.OpenElement(290, "div");
            __builder2.AddAttribute(291, "class", "row ptl-row-item");
            __builder2.AddAttribute(292, "b-mmqrh89ypy");
            __builder2.OpenElement(293, "div");
            __builder2.AddAttribute(294, "class", "col-12");
            __builder2.AddAttribute(295, "b-mmqrh89ypy");
            __builder2.OpenElement(296, "div");
            __builder2.AddAttribute(297, "class", "d-flex flex-column");
            __builder2.AddAttribute(298, "b-mmqrh89ypy");
            __builder2.OpenElement(299, "span");
            __builder2.AddAttribute(300, "b-mmqrh89ypy");
            __builder2.AddContent(301, Lng.UserApp.UserAccountModal.Modal_UserDeleteSusccess_Message);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(302, "\r\n                    ");
            __builder2.OpenComponent<MpkButton>(303);
            __builder2.AddComponentParameter(304, "Class", (object)"");
            __builder2.AddComponentParameter(305, "ButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MpkButtonType>>(new MpkButtonType?(MpkButtonType.Primary)));
            __builder2.AddComponentParameter(306, "HtmlButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<HtmlButtonType>>(new HtmlButtonType?(HtmlButtonType.Button)));
            // The Click parameter expects a callback that takes MouseEventArgs. The lambda ignores
            // the arguments and returns the task from OnUserDeleteSuccessModalClose. Using this
            // component as receiver triggers a re-render once that task finishes.
            __builder2.AddComponentParameter(307, "Click", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new System.Func<Task>(() => OnUserDeleteSuccessModalClose()))));
            __builder2.AddComponentParameter(308, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Button_ModalDeleteUserSuccessOk));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(309, "\r\n\r\n");
        // Nick editor. Closing through the dialog's own control runs OnUserNickModalClose. The
        // content reads FieldUserNick.Nick directly, so FieldUserNick must be non-null whenever
        // this content renders.
        __builder.OpenComponent<MpkModal>(310);
        __builder.AddComponentParameter(311, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MpkModal.ModalType>(MpkModal.ModalType.Center));
        __builder.AddComponentParameter(312, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Modal_UserNickEdit_Title));
        __builder.AddComponentParameter(313, "IsActive", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((this.CurrentModal == UserAccountModal.ModalViews.EditUserNick)));
        __builder.AddComponentParameter(314, "OnClose", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<Task>(OnUserNickModalClose))));
        __builder.AddComponentParameter(315, "EnableClickOverModal", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(316, "ClassContent", (object)"ptl-modal-user-nick");
        __builder.AddAttribute(317, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            // Radzen form bound to FieldUserNick. On submit it runs the validators inside it. If
            // all of them pass, it calls OnUserNickSaveValid with the model; otherwise it calls
            // OnUserNickSaveInvalid with FormInvalidSubmitEventArgs.
            __builder2.OpenComponent<RadzenTemplateForm<FormChangeUserNickModel>>(318);
            __builder2.AddComponentParameter(319, "Data", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FormChangeUserNickModel>(this.FieldUserNick));
            __builder2.AddComponentParameter(320, "Submit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FormChangeUserNickModel>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FormChangeUserNickModel>((object)this, new System.Func<FormChangeUserNickModel, Task>(OnUserNickSaveValid))));
            __builder2.AddComponentParameter(321, "InvalidSubmit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FormInvalidSubmitEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FormInvalidSubmitEventArgs>((object)this, new System.Func<FormInvalidSubmitEventArgs, Task>(OnUserNickSaveInvalid))));
            // The inline style makes the form take the full width of the dialog body and grow as a
            // flex item. The same style is repeated on every form below.
            __builder2.AddComponentParameter(322, "Style", (object)"width: 100%; flex: 1;");
            // A RenderFragment of EditContext: the form passes in its context. The body here never
            // uses that context; the validators find their input by name instead.
            __builder2.AddAttribute(323, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>((Microsoft.AspNetCore.Components.Forms.EditContext context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenElement(324, "div");
                __builder3.AddAttribute(325, "class", "container");
                __builder3.AddAttribute(326, "b-mmqrh89ypy");
                __builder3.OpenElement(327, "div");
                __builder3.AddAttribute(328, "class", "row ptl-row-item");
                __builder3.AddAttribute(329, "b-mmqrh89ypy");
                __builder3.OpenElement(330, "div");
                __builder3.AddAttribute(331, "class", "col-12 col-md-5");
                __builder3.AddAttribute(332, "b-mmqrh89ypy");
                __builder3.OpenElement(333, "span");
                __builder3.AddAttribute(334, "class", "ptl-caption");
                __builder3.AddAttribute(335, "b-mmqrh89ypy");
                __builder3.AddContent(336, Lng.UserApp.UserAccountModal.CaptionNick);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(337, "\r\n                ");
                __builder3.OpenElement(338, "div");
                __builder3.AddAttribute(339, "class", "col-12 col-md-7");
                __builder3.AddAttribute(340, "b-mmqrh89ypy");
                __builder3.OpenElement(341, "div");
                __builder3.AddAttribute(342, "class", "d-flex flex-column");
                __builder3.AddAttribute(343, "b-mmqrh89ypy");
                __builder3.OpenComponent<RadzenTextBox>(344);
                // MaxLength 64 caps how many characters the browser accepts in the nick box. The
                // phone box and both the current- and new-email boxes use the same cap.
                __builder3.AddComponentParameter(345, "MaxLength", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<long>>(new long?(64L)));
                __builder3.AddComponentParameter(346, "AutoCompleteType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AutoCompleteType>(AutoCompleteType.Off));
                // The Name value is how both validators below locate this input. Renaming it means
                // renaming their Component values to match, or they will no longer check this
                // field.
                __builder3.AddComponentParameter(347, "Name", (object)"ComponentFirstName");
                __builder3.AddComponentParameter(348, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.FieldUserNick.Nick));
                // Two-way binding: ValueChanged writes each new text into FieldUserNick.Nick, and
                // ValueExpression names that same property so validation state attaches to the
                // right field.
                __builder3.AddComponentParameter(349, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => this.FieldUserNick.Nick = __value, this.FieldUserNick.Nick))));
                __builder3.AddComponentParameter(350, "ValueExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<Func<string>>>((System.Linq.Expressions.Expression<Func<string>>)(() => this.FieldUserNick.Nick)));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(351, "\r\n                        ");
                // An empty nick fails with the shared RequiredFields message. This is the only
                // check that runs on an empty box, apart from the disabled submit button below.
                __builder3.OpenComponent<RadzenRequiredValidator>(352);
                __builder3.AddComponentParameter(353, "Component", (object)"ComponentFirstName");
                __builder3.AddComponentParameter(354, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.RequiredFields));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(355, "\r\n                        ");
                __builder3.OpenComponent<PtRadzenCustomValidator>(356);
                __builder3.AddComponentParameter(357, "Component", (object)"ComponentFirstName");
                __builder3.AddComponentParameter(358, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.ThatSameNick));
                // Rejects a nick equal to the current one under an invariant-culture,
                // case-insensitive comparison. For example, with a current nick of "abc", the
                // entry "ABC" fails and "abd" passes. The lambda calls Equals on
                // FieldUserNick.Nick, so that value must be non-null when the validator runs. The
                // args parameter is not used.
                __builder3.AddComponentParameter(359, "ValidationFunc", (object)new System.Func<object?, bool>((args) => {
                    return !this.FieldUserNick.Nick.Equals(SessionService.User.Nick, StringComparison.InvariantCultureIgnoreCase);
}));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(360, "\r\n\r\n            ");
                __builder3.OpenElement(361, "div");
                __builder3.AddAttribute(362, "class", "row ptl-row-item");
                __builder3.AddAttribute(363, "b-mmqrh89ypy");
                __builder3.OpenElement(364, "div");
                __builder3.AddAttribute(365, "class", "col-12");
                __builder3.AddAttribute(366, "b-mmqrh89ypy");
                __builder3.OpenElement(367, "div");
                __builder3.AddAttribute(368, "class", "d-flex flex-row align-items-center justify-content-end");
                __builder3.AddAttribute(369, "b-mmqrh89ypy");
                __builder3.OpenComponent<MpkButton>(370);
                __builder3.AddComponentParameter(371, "Class", (object)"");
                // The submit button is disabled while the nick is null or empty.
                // HtmlButtonType.Submit makes a click submit the enclosing form, which runs
                // validation before either handler is chosen.
                __builder3.AddComponentParameter(372, "Disabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(string.IsNullOrEmpty(this.FieldUserNick.Nick)));
                __builder3.AddComponentParameter(373, "ButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MpkButtonType>>(new MpkButtonType?(MpkButtonType.Primary)));
                __builder3.AddComponentParameter(374, "HtmlButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<HtmlButtonType>>(new HtmlButtonType?(HtmlButtonType.Submit)));
                __builder3.AddComponentParameter(375, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Button_UpdateNick));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
            })));
            // Stores the rendered form instance in refFieldUserNick. The reference is set only
            // once the form has actually been rendered inside the dialog, so code that reads it
            // earlier must expect it to be unset.
            __builder2.AddComponentReferenceCapture(376, __value => this.refFieldUserNick = (RadzenTemplateForm<FormChangeUserNickModel>)__value);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(377, "\r\n\r\n");
        // Phone editor. It has the same shape as the nick editor, bound to FieldUserPhone and
        // closed through OnUserPhoneModalClose.
        __builder.OpenComponent<MpkModal>(378);
        __builder.AddComponentParameter(379, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MpkModal.ModalType>(MpkModal.ModalType.Center));
        __builder.AddComponentParameter(380, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Modal_UserPhoneEdit_Title));
        __builder.AddComponentParameter(381, "IsActive", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((this.CurrentModal == UserAccountModal.ModalViews.EditUserPhone)));
        __builder.AddComponentParameter(382, "OnClose", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<Task>(OnUserPhoneModalClose))));
        __builder.AddComponentParameter(383, "EnableClickOverModal", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(384, "ClassContent", (object)"ptl-modal-user-phone");
        __builder.AddAttribute(385, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenComponent<RadzenTemplateForm<FormChangeUserPhoneModel>>(386);
            __builder2.AddComponentParameter(387, "Data", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FormChangeUserPhoneModel>(this.FieldUserPhone));
            // Submit goes to OnUserPhoneSaveValid only when every phone validator present in the
            // tree at that moment passes.
            __builder2.AddComponentParameter(388, "Submit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FormChangeUserPhoneModel>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FormChangeUserPhoneModel>((object)this, new System.Func<FormChangeUserPhoneModel, Task>(OnUserPhoneSaveValid))));
            __builder2.AddComponentParameter(389, "InvalidSubmit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FormInvalidSubmitEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FormInvalidSubmitEventArgs>((object)this, new System.Func<FormInvalidSubmitEventArgs, Task>(OnUserPhoneSaveInvalid))));
            __builder2.AddComponentParameter(390, "Style", (object)"width: 100%; flex: 1;");
            __builder2.AddAttribute(391, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>((Microsoft.AspNetCore.Components.Forms.EditContext context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenElement(392, "div");
                __builder3.AddAttribute(393, "class", "container");
                __builder3.AddAttribute(394, "b-mmqrh89ypy");
                __builder3.OpenElement(395, "div");
                __builder3.AddAttribute(396, "class", "row ptl-row-item");
                __builder3.AddAttribute(397, "b-mmqrh89ypy");
                __builder3.OpenElement(398, "div");
                __builder3.AddAttribute(399, "class", "col-12 col-md-5");
                __builder3.AddAttribute(400, "b-mmqrh89ypy");
                __builder3.OpenElement(401, "span");
                __builder3.AddAttribute(402, "class", "ptl-caption");
                __builder3.AddAttribute(403, "b-mmqrh89ypy");
                __builder3.AddContent(404, Lng.UserApp.UserAccountModal.CaptionPhone);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(405, "\r\n                ");
                __builder3.OpenElement(406, "div");
                __builder3.AddAttribute(407, "class", "col-12 col-md-7");
                __builder3.AddAttribute(408, "b-mmqrh89ypy");
                __builder3.OpenElement(409, "div");
                __builder3.AddAttribute(410, "class", "d-flex flex-column");
                __builder3.AddAttribute(411, "b-mmqrh89ypy");
                __builder3.OpenComponent<RadzenTextBox>(412);
                __builder3.AddComponentParameter(413, "MaxLength", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<long>>(new long?(64L)));
                __builder3.AddComponentParameter(414, "AutoCompleteType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AutoCompleteType>(AutoCompleteType.Off));
                // ComponentPhone links this input to the Required validator and the conditional
                // length validator below.
                __builder3.AddComponentParameter(415, "Name", (object)"ComponentPhone");
                __builder3.AddComponentParameter(416, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.FieldUserPhone.Phone));
                __builder3.AddComponentParameter(417, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => this.FieldUserPhone.Phone = __value, this.FieldUserPhone.Phone))));
                __builder3.AddComponentParameter(418, "ValueExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<Func<string>>>((System.Linq.Expressions.Expression<Func<string>>)(() => this.FieldUserPhone.Phone)));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(419, "\r\n                        ");
                __builder3.OpenComponent<RadzenRequiredValidator>(420);
                __builder3.AddComponentParameter(421, "Component", (object)"ComponentPhone");
                __builder3.AddComponentParameter(422, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.RequiredFields));
                __builder3.CloseComponent();
                // The length check is added only once a phone has been typed, so an empty box
                // shows only the Required message. The condition is re-evaluated on each render,
                // so this validator enters and leaves the tree as the user types. For example,
                // "1234567" (7 characters) fails and "12345678" passes.
                if (!string.IsNullOrEmpty(this.FieldUserPhone.Phone)) {
                    __builder3.OpenComponent<RadzenLengthValidator>(423);
                    __builder3.AddComponentParameter(424, "Component", (object)"ComponentPhone");
                    // MinCharacters is a format string, and the 8 fills its placeholder. It has to
                    // match the Min value below if either one changes, or the message will name
                    // the wrong limit.
                    __builder3.AddComponentParameter(425, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(string.Format(Lng.App.Validations.MinCharacters, (object)8)));
                    __builder3.AddComponentParameter(426, "Min", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<int>>(8));
                    __builder3.CloseComponent();
                }
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(427, "\r\n\r\n            ");
                __builder3.OpenElement(428, "div");
                __builder3.AddAttribute(429, "class", "row ptl-row-item");
                __builder3.AddAttribute(430, "b-mmqrh89ypy");
                __builder3.OpenElement(431, "div");
                __builder3.AddAttribute(432, "class", "col-12");
                __builder3.AddAttribute(433, "b-mmqrh89ypy");
                __builder3.OpenElement(434, "div");
                __builder3.AddAttribute(435, "class", "d-flex flex-row align-items-center justify-content-end");
                __builder3.AddAttribute(436, "b-mmqrh89ypy");
                __builder3.OpenComponent<MpkButton>(437);
                __builder3.AddComponentParameter(438, "Class", (object)"");
                // Disabled while the phone is empty, matching the nick editor's rule.
                __builder3.AddComponentParameter(439, "Disabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(string.IsNullOrEmpty(this.FieldUserPhone.Phone)));
                __builder3.AddComponentParameter(440, "ButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MpkButtonType>>(new MpkButtonType?(MpkButtonType.Primary)));
                __builder3.AddComponentParameter(441, "HtmlButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<HtmlButtonType>>(new HtmlButtonType?(HtmlButtonType.Submit)));
                __builder3.AddComponentParameter(442, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Button_UpdatePhone));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
            })));
            // Captures the phone form into refFieldUserPhone, with the same timing rule as the
            // nick reference.
            __builder2.AddComponentReferenceCapture(443, __value => this.refFieldUserPhone = (RadzenTemplateForm<FormChangeUserPhoneModel>)__value);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(444, "\r\n\r\n\r\n");
        // Email editor bound to FieldUserEmail, with three fields: CurrentEmail, NewEmail and
        // NewEmailConfirm.
        __builder.OpenComponent<MpkModal>(445);
        __builder.AddComponentParameter(446, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MpkModal.ModalType>(MpkModal.ModalType.Center));
        __builder.AddComponentParameter(447, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Modal_UserEmailEdit_Title));
        __builder.AddComponentParameter(448, "IsActive", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((this.CurrentModal == UserAccountModal.ModalViews.EditUserEmail)));
        __builder.AddComponentParameter(449, "OnClose", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<Task>(OnUserEmailModalClose))));
        __builder.AddComponentParameter(450, "EnableClickOverModal", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(451, "ClassContent", (object)"ptl-modal-user-email");
        __builder.AddAttribute(452, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenComponent<RadzenTemplateForm<FormChangeUserEmailModel>>(453);
            __builder2.AddComponentParameter(454, "Data", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FormChangeUserEmailModel>(this.FieldUserEmail));
            __builder2.AddComponentParameter(455, "Submit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FormChangeUserEmailModel>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FormChangeUserEmailModel>((object)this, new System.Func<FormChangeUserEmailModel, Task>(OnUserEmailSaveValid))));
            __builder2.AddComponentParameter(456, "InvalidSubmit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FormInvalidSubmitEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FormInvalidSubmitEventArgs>((object)this, new System.Func<FormInvalidSubmitEventArgs, Task>(OnUserEmailSaveInvalid))));
            __builder2.AddComponentParameter(457, "Style", (object)"width: 100%; flex: 1;");
            __builder2.AddAttribute(458, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>((Microsoft.AspNetCore.Components.Forms.EditContext context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenElement(459, "div");
                __builder3.AddAttribute(460, "class", "container");
                __builder3.AddAttribute(461, "b-mmqrh89ypy");
                // The current-email row appears only when CurrentEmail has text, so a user without
                // an email sees only the two new-email fields.
                if (!string.IsNullOrEmpty(this.FieldUserEmail.CurrentEmail)) {
                    __builder3.OpenElement(462, "div");
                    __builder3.AddAttribute(463, "class", "row ptl-row-item");
                    __builder3.AddAttribute(464, "b-mmqrh89ypy");
                    __builder3.OpenElement(465, "div");
                    __builder3.AddAttribute(466, "class", "col-12 col-md-5");
                    __builder3.AddAttribute(467, "b-mmqrh89ypy");
                    __builder3.OpenElement(468, "span");
                    __builder3.AddAttribute(469, "class", "ptl-caption");
                    __builder3.AddAttribute(470, "b-mmqrh89ypy");
                    __builder3.AddContent(471, Lng.UserApp.UserAccountModal.CaptionCurrentEmail);
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(472, "\r\n                    ");
                    __builder3.OpenElement(473, "div");
                    __builder3.AddAttribute(474, "class", "col-12 col-md-7");
                    __builder3.AddAttribute(475, "b-mmqrh89ypy");
                    __builder3.OpenElement(476, "div");
                    __builder3.AddAttribute(477, "class", "d-flex flex-column");
                    __builder3.AddAttribute(478, "b-mmqrh89ypy");
                    __builder3.OpenComponent<RadzenTextBox>(479);
                    __builder3.AddComponentParameter(480, "MaxLength", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<long>>(new long?(64L)));
                    __builder3.AddComponentParameter(481, "AutoCompleteType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AutoCompleteType>(AutoCompleteType.Off));
                    __builder3.AddComponentParameter(482, "Name", (object)"ComponentCurrentEmail");
                    // The current-email box is disabled, so it displays the value but cannot be
                    // edited. Its binding and validators still exist and are evaluated against the
                    // stored value.
                    __builder3.AddComponentParameter(483, "Disabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.AddComponentParameter(484, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.FieldUserEmail.CurrentEmail));
                    __builder3.AddComponentParameter(485, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => this.FieldUserEmail.CurrentEmail = __value, this.FieldUserEmail.CurrentEmail))));
                    __builder3.AddComponentParameter(486, "ValueExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<Func<string>>>((System.Linq.Expressions.Expression<Func<string>>)(() => this.FieldUserEmail.CurrentEmail)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(487, "\r\n\r\n                            ");
                    __builder3.OpenComponent<RadzenRequiredValidator>(488);
                    __builder3.AddComponentParameter(489, "Component", (object)"ComponentCurrentEmail");
                    __builder3.AddComponentParameter(490, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.RequiredFields));
                    __builder3.CloseComponent();
                    if (!string.IsNullOrEmpty(this.FieldUserEmail.CurrentEmail)) {
                        __builder3.OpenComponent<RadzenCustomValidator>(491);
                        // IsValidEmail is an extension method, and its rules decide what counts as
                        // a valid address here and in the two other email format checks. The inner
                        // test repeats the row's outer condition.
                        __builder3.AddComponentParameter(492, "Validator", (object)new System.Func<bool>((() => this.FieldUserEmail.CurrentEmail.IsValidEmail())));
                        __builder3.AddComponentParameter(493, "Component", (object)"ComponentCurrentEmail");
                        __builder3.AddComponentParameter(494, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.IncorrectEmail));
                        __builder3.CloseComponent();
                    }
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                __builder3.OpenElement(495, "div");
                __builder3.AddAttribute(496, "class", "row ptl-row-item");
                __builder3.AddAttribute(497, "b-mmqrh89ypy");
                __builder3.OpenElement(498, "div");
                __builder3.AddAttribute(499, "class", "col-12 col-md-5");
                __builder3.AddAttribute(500, "b-mmqrh89ypy");
                __builder3.OpenElement(501, "span");
                __builder3.AddAttribute(502, "class", "ptl-caption");
                __builder3.AddAttribute(503, "b-mmqrh89ypy");
                __builder3.AddContent(504, Lng.UserApp.UserAccountModal.CaptionNewEmail);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(505, "\r\n                ");
                __builder3.OpenElement(506, "div");
                __builder3.AddAttribute(507, "class", "col-12 col-md-7");
                __builder3.AddAttribute(508, "b-mmqrh89ypy");
                __builder3.OpenElement(509, "div");
                __builder3.AddAttribute(510, "class", "d-flex flex-column");
                __builder3.AddAttribute(511, "b-mmqrh89ypy");
                __builder3.OpenComponent<RadzenTextBox>(512);
                __builder3.AddComponentParameter(513, "MaxLength", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<long>>(new long?(64L)));
                __builder3.AddComponentParameter(514, "AutoCompleteType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AutoCompleteType>(AutoCompleteType.Off));
                __builder3.AddComponentParameter(515, "Name", (object)"ComponentEmail");
                __builder3.AddComponentParameter(516, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.FieldUserEmail.NewEmail));
                __builder3.AddComponentParameter(517, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => this.FieldUserEmail.NewEmail = __value, this.FieldUserEmail.NewEmail))));
                __builder3.AddComponentParameter(518, "ValueExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<Func<string>>>((System.Linq.Expressions.Expression<Func<string>>)(() => this.FieldUserEmail.NewEmail)));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(519, "\r\n\r\n                        ");
                // The new email is required whether or not a current email exists.
                __builder3.OpenComponent<RadzenRequiredValidator>(520);
                __builder3.AddComponentParameter(521, "Component", (object)"ComponentEmail");
                __builder3.AddComponentParameter(522, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.RequiredFields));
                __builder3.CloseComponent();
                if (!string.IsNullOrEmpty(this.FieldUserEmail.NewEmail)) {
                    if (!string.IsNullOrEmpty(this.FieldUserEmail.CurrentEmail)) {
                        __builder3.OpenComponent<PtRadzenCustomValidator>(523);
                        __builder3.AddComponentParameter(524, "Component", (object)"ComponentEmail");
                        __builder3.AddComponentParameter(525, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.ThatSameEmail));
                        __builder3.AddComponentParameter(526, "ValidationFunc", (object)new System.Func<object?, bool>((args) => {
                            return !this.FieldUserEmail.CurrentEmail.Equals(this.FieldUserEmail.NewEmail, StringComparison.InvariantCultureIgnoreCase);
}));
                        __builder3.CloseComponent();
                    }
                    // Format check on the new address, added after the same-email check whenever
                    // NewEmail has text.
                    __builder3.OpenComponent<RadzenCustomValidator>(527);
                    __builder3.AddComponentParameter(528, "Validator", (object)new System.Func<bool>((() => this.FieldUserEmail.NewEmail.IsValidEmail())));
                    __builder3.AddComponentParameter(529, "Component", (object)"ComponentEmail");
                    __builder3.AddComponentParameter(530, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.IncorrectEmail));
                    __builder3.CloseComponent();
                }
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(531, "\r\n\r\n            ");
                __builder3.OpenElement(532, "div");
                __builder3.AddAttribute(533, "class", "row ptl-row-item");
                __builder3.AddAttribute(534, "b-mmqrh89ypy");
                __builder3.OpenElement(535, "div");
                __builder3.AddAttribute(536, "class", "col-12 col-md-5");
                __builder3.AddAttribute(537, "b-mmqrh89ypy");
                __builder3.OpenElement(538, "span");
                __builder3.AddAttribute(539, "class", "ptl-caption");
                __builder3.AddAttribute(540, "b-mmqrh89ypy");
                __builder3.AddContent(541, Lng.UserApp.UserAccountModal.CaptionNewEmailConfirm);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(542, "\r\n                ");
                __builder3.OpenElement(543, "div");
                __builder3.AddAttribute(544, "class", "col-12 col-md-7");
                __builder3.AddAttribute(545, "b-mmqrh89ypy");
                __builder3.OpenElement(546, "div");
                __builder3.AddAttribute(547, "class", "d-flex flex-column");
                __builder3.AddAttribute(548, "b-mmqrh89ypy");
                // Unlike the two other email boxes, the confirm box passes no MaxLength, so the
                // browser does not cap its length.
                __builder3.OpenComponent<RadzenTextBox>(549);
                __builder3.AddComponentParameter(550, "AutoCompleteType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AutoCompleteType>(AutoCompleteType.Off));
                __builder3.AddComponentParameter(551, "Name", (object)"ComponentEmailConfirm");
                __builder3.AddComponentParameter(552, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.FieldUserEmail.NewEmailConfirm));
                __builder3.AddComponentParameter(553, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => this.FieldUserEmail.NewEmailConfirm = __value, this.FieldUserEmail.NewEmailConfirm))));
                __builder3.AddComponentParameter(554, "ValueExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<Func<string>>>((System.Linq.Expressions.Expression<Func<string>>)(() => this.FieldUserEmail.NewEmailConfirm)));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(555, "\r\n\r\n                        ");
                __builder3.OpenComponent<RadzenRequiredValidator>(556);
                __builder3.AddComponentParameter(557, "Component", (object)"ComponentEmailConfirm");
                __builder3.AddComponentParameter(558, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.RequiredFields));
                __builder3.CloseComponent();
                // The confirm checks appear only after typing: an IsValidEmail format check, then
                // a match against NewEmail.
                if (!string.IsNullOrEmpty(this.FieldUserEmail.NewEmailConfirm)) {
                    __builder3.OpenComponent<RadzenCustomValidator>(559);
                    __builder3.AddComponentParameter(560, "Validator", (object)new System.Func<bool>((() => this.FieldUserEmail.NewEmailConfirm.IsValidEmail())));
                    __builder3.AddComponentParameter(561, "Component", (object)"ComponentEmailConfirm");
                    __builder3.AddComponentParameter(562, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.IncorrectEmail));
                    __builder3.CloseComponent();
                    __builder3.OpenComponent<PtRadzenCustomValidator>(563);
                    __builder3.AddComponentParameter(564, "Component", (object)"ComponentEmailConfirm");
                    __builder3.AddComponentParameter(565, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.DifferentEmail));
                    // Visible keeps the mismatch message hidden until NewEmail also has text. Its
                    // first half repeats the enclosing if, so only the NewEmail test changes
                    // anything here.
                    __builder3.AddComponentParameter(566, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!string.IsNullOrEmpty(this.FieldUserEmail.NewEmailConfirm) && !string.IsNullOrEmpty(this.FieldUserEmail.NewEmail)));
                    __builder3.AddComponentParameter(567, "ValidationFunc", (object)new System.Func<object?, bool>((args) => {
                        return this.FieldUserEmail.NewEmail == this.FieldUserEmail.NewEmailConfirm;
                    }));
                    __builder3.CloseComponent();
                }
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(568, "\r\n\r\n            ");
                __builder3.OpenElement(569, "div");
                __builder3.AddAttribute(570, "class", "row ptl-row-item");
                __builder3.AddAttribute(571, "b-mmqrh89ypy");
                __builder3.OpenElement(572, "div");
                __builder3.AddAttribute(573, "class", "col-12");
                __builder3.AddAttribute(574, "b-mmqrh89ypy");
                __builder3.OpenElement(575, "div");
                __builder3.AddAttribute(576, "class", "d-flex flex-row align-items-center justify-content-end");
                __builder3.AddAttribute(577, "b-mmqrh89ypy");
                __builder3.OpenComponent<MpkButton>(578);
                __builder3.AddComponentParameter(579, "Class", (object)"");
                // Submit stays disabled until both the new and the confirm fields have text.
                // CurrentEmail plays no part in this test.
                __builder3.AddComponentParameter(580, "Disabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((string.IsNullOrEmpty(this.FieldUserEmail.NewEmail) || string.IsNullOrEmpty(this.FieldUserEmail.NewEmailConfirm))));
                __builder3.AddComponentParameter(581, "ButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MpkButtonType>>(new MpkButtonType?(MpkButtonType.Primary)));
                __builder3.AddComponentParameter(582, "HtmlButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<HtmlButtonType>>(new HtmlButtonType?(HtmlButtonType.Submit)));
                __builder3.AddComponentParameter(583, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Button_UpdateEmail));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
            })));
            __builder2.AddComponentReferenceCapture(584, __value => this.refFieldUserEmail = (RadzenTemplateForm<FormChangeUserEmailModel>)__value);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(585, "\r\n\r\n");
        __builder.OpenComponent<MpkModal>(586);
        __builder.AddComponentParameter(587, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MpkModal.ModalType>(MpkModal.ModalType.Center));
        // The password dialog's title is chosen through these locals. ok holds the user, and on
        // becomes true only when a user exists and has a last-change date. mm, mv and ns carry the
        // builder, sequence number 588 and the parameter name into the call below. A null user
        // therefore gets the Set title instead of an exception.
        Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder mm = __builder;
        int mv = 588;
        string ns = "Title";
        MpkAppUser ok = SessionService.User;
        bool on;
        if ((object)ok == null) {
            on = false;
        }
        else {
            on = ok.DatePasswordLastChange.HasValue;
        }
        // Edit title when on is true, Set title otherwise. This is the same HasValue rule as the
        // panel's password button, plus the null-user fallback.
        mm.AddComponentParameter(mv, ns, (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(on ? Lng.UserApp.UserAccountModal.Modal_UserPasswordEdit_Title : Lng.UserApp.UserAccountModal.Modal_UserPasswordSet_Title));
        __builder.AddComponentParameter(589, "IsActive", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((this.CurrentModal == UserAccountModal.ModalViews.EditUserPassword)));
        __builder.AddComponentParameter(590, "OnClose", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<Task>(OnUserPasswordModalClose))));
        __builder.AddComponentParameter(591, "EnableClickOverModal", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(592, "ClassContent", (object)"ptl-modal-user-password");
        __builder.AddAttribute(593, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenComponent<RadzenTemplateForm<FormChangeUserPasswordModel>>(594);
            __builder2.AddComponentParameter(595, "Data", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FormChangeUserPasswordModel>(this.FieldUserPassword));
            // A single handler, OnUserPasswordChangeOrSetValid, covers both changing and setting a
            // password. The form asks only for a new password and its confirmation, with no field
            // for the old one.
            __builder2.AddComponentParameter(596, "Submit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FormChangeUserPasswordModel>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FormChangeUserPasswordModel>((object)this, new System.Func<FormChangeUserPasswordModel, Task>(OnUserPasswordChangeOrSetValid))));
            __builder2.AddComponentParameter(597, "InvalidSubmit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FormInvalidSubmitEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FormInvalidSubmitEventArgs>((object)this, new System.Func<FormInvalidSubmitEventArgs, Task>(OnUserPasswordChangeOrSetInvalid))));
            __builder2.AddComponentParameter(598, "Style", (object)"width: 100%; flex: 1;");
            __builder2.AddAttribute(599, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>((Microsoft.AspNetCore.Components.Forms.EditContext context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenElement(600, "div");
                __builder3.AddAttribute(601, "class", "container");
                __builder3.AddAttribute(602, "b-mmqrh89ypy");
                __builder3.OpenElement(603, "div");
                __builder3.AddAttribute(604, "class", "row ptl-row-item");
                __builder3.AddAttribute(605, "b-mmqrh89ypy");
                __builder3.OpenElement(606, "div");
                __builder3.AddAttribute(607, "class", "col-12 col-md-5");
                __builder3.AddAttribute(608, "b-mmqrh89ypy");
                __builder3.OpenElement(609, "span");
                __builder3.AddAttribute(610, "class", "ptl-caption");
                __builder3.AddAttribute(611, "b-mmqrh89ypy");
                // The captions and button labels in this form come from the UserAccountPage text
                // group, not UserAccountModal, so edits to those texts affect that group too.
                __builder3.AddContent(612, Lng.UserApp.UserAccountPage.CaptionNewPassword);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(613, "\r\n                ");
                __builder3.OpenElement(614, "div");
                __builder3.AddAttribute(615, "class", "col-12 col-md-7");
                __builder3.AddAttribute(616, "b-mmqrh89ypy");
                __builder3.OpenElement(617, "div");
                __builder3.AddAttribute(618, "class", "d-flex flex-column");
                __builder3.AddAttribute(619, "b-mmqrh89ypy");
                // RadzenPassword masks what is typed. Neither password box sets a MaxLength.
                __builder3.OpenComponent<RadzenPassword>(620);
                __builder3.AddComponentParameter(621, "AutoCompleteType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AutoCompleteType>(AutoCompleteType.Off));
                __builder3.AddComponentParameter(622, "Name", (object)"ComponentPassword");
                __builder3.AddComponentParameter(623, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.FieldUserPassword.Password));
                __builder3.AddComponentParameter(624, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => this.FieldUserPassword.Password = __value, this.FieldUserPassword.Password))));
                __builder3.AddComponentParameter(625, "ValueExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<Func<string>>>((System.Linq.Expressions.Expression<Func<string>>)(() => this.FieldUserPassword.Password)));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(626, "\r\n\r\n                        ");
                // The new password has no Required validator, and its length and uppercase checks
                // stay hidden while the box is empty. An empty first box is held back only by the
                // disabled submit button below.
                __builder3.OpenComponent<RadzenLengthValidator>(627);
                __builder3.AddComponentParameter(628, "Component", (object)"ComponentPassword");
                __builder3.AddComponentParameter(629, "Min", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<int>>(8));
                // Here the 8 is passed to the format as a string, while the phone form passes an
                // int; both fill the placeholder the same way.
                __builder3.AddComponentParameter(630, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(string.Format(Lng.App.Validations.MinCharacters, (object)"8")));
                __builder3.AddComponentParameter(631, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!string.IsNullOrEmpty(this.FieldUserPassword.Password)));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(632, "\r\n\r\n                        ");
                __builder3.OpenComponent<PtRadzenCustomValidator>(633);
                __builder3.AddComponentParameter(634, "Component", (object)"ComponentPassword");
                __builder3.AddComponentParameter(635, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.OneUpperLetter));
                // Passes when the value, converted to a string, has at least one character for
                // which char.IsUpper is true; a null value fails. For example, "password1" fails
                // and "Password1" passes. char.IsUpper is Unicode-aware, so "É" also counts. No
                // rule for digits or symbols exists.
                __builder3.AddComponentParameter(636, "ValidationFunc", (object)new System.Func<object?, bool>((args) => args != null && args.ToString().Any(x => char.IsUpper(x))));
                __builder3.AddComponentParameter(637, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!string.IsNullOrEmpty(this.FieldUserPassword.Password)));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(638, "\r\n\r\n            ");
                __builder3.OpenElement(639, "div");
                __builder3.AddAttribute(640, "class", "row ptl-row-item");
                __builder3.AddAttribute(641, "b-mmqrh89ypy");
                __builder3.OpenElement(642, "div");
                __builder3.AddAttribute(643, "class", "col-12 col-md-5");
                __builder3.AddAttribute(644, "b-mmqrh89ypy");
                __builder3.OpenElement(645, "span");
                __builder3.AddAttribute(646, "class", "ptl-caption");
                __builder3.AddAttribute(647, "b-mmqrh89ypy");
                __builder3.AddContent(648, Lng.UserApp.UserAccountPage.CaptionNewPasswordConfirm);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(649, "\r\n                ");
                __builder3.OpenElement(650, "div");
                __builder3.AddAttribute(651, "class", "col-12 col-md-7");
                __builder3.AddAttribute(652, "b-mmqrh89ypy");
                __builder3.OpenElement(653, "div");
                __builder3.AddAttribute(654, "class", "d-flex flex-column");
                __builder3.AddAttribute(655, "b-mmqrh89ypy");
                __builder3.OpenComponent<RadzenPassword>(656);
                __builder3.AddComponentParameter(657, "AutoCompleteType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AutoCompleteType>(AutoCompleteType.Off));
                __builder3.AddComponentParameter(658, "Name", (object)"ComponentPasswordConfirm");
                __builder3.AddComponentParameter(659, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.FieldUserPassword.PasswordConfirm));
                __builder3.AddComponentParameter(660, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => this.FieldUserPassword.PasswordConfirm = __value, this.FieldUserPassword.PasswordConfirm))));
                __builder3.AddComponentParameter(661, "ValueExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<Func<string>>>((System.Linq.Expressions.Expression<Func<string>>)(() => this.FieldUserPassword.PasswordConfirm)));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(662, "\r\n\r\n                        ");
                // The confirm box is the one password field with a Required validator, so an empty
                // confirmation is reported as missing.
                __builder3.OpenComponent<RadzenRequiredValidator>(663);
                __builder3.AddComponentParameter(664, "Component", (object)"ComponentPasswordConfirm");
                __builder3.AddComponentParameter(665, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.RequiredFields));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(666, "\r\n\r\n                        ");
                // The confirm box has its own copies of the length and uppercase rules, shown only
                // when it has text. Any change to the rules on the first box should be mirrored
                // here.
                __builder3.OpenComponent<RadzenLengthValidator>(667);
                __builder3.AddComponentParameter(668, "Component", (object)"ComponentPasswordConfirm");
                __builder3.AddComponentParameter(669, "Min", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<int>>(8));
                __builder3.AddComponentParameter(670, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(string.Format(Lng.App.Validations.MinCharacters, (object)"8")));
                __builder3.AddComponentParameter(671, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!string.IsNullOrEmpty(this.FieldUserPassword.PasswordConfirm)));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(672, "\r\n\r\n                        ");
                __builder3.OpenComponent<PtRadzenCustomValidator>(673);
                __builder3.AddComponentParameter(674, "Component", (object)"ComponentPasswordConfirm");
                __builder3.AddComponentParameter(675, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.OneUpperLetter));
                __builder3.AddComponentParameter(676, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!string.IsNullOrEmpty(this.FieldUserPassword.PasswordConfirm)));
                __builder3.AddComponentParameter(677, "ValidationFunc", (object)new System.Func<object?, bool>((args) => args != null && args.ToString().Any(x => char.IsUpper(x))));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(678, "\r\n\r\n                        ");
                __builder3.OpenComponent<PtRadzenCustomValidator>(679);
                __builder3.AddComponentParameter(680, "Component", (object)"ComponentPasswordConfirm");
                __builder3.AddComponentParameter(681, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.App.Validations.DifferentPassword));
                // The mismatch message shows only when both boxes have text, so no mismatch is
                // reported while one side is still empty.
                __builder3.AddComponentParameter(682, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((!string.IsNullOrEmpty(this.FieldUserPassword.PasswordConfirm) && !string.IsNullOrEmpty(this.FieldUserPassword.Password))));
                // Compares the two model properties with ordinal, case-sensitive ==, ignoring
                // args. For example, "Abcdefgh" against "abcdefgh" fails.
                __builder3.AddComponentParameter(683, "ValidationFunc", (object)new System.Func<object?, bool>((args) => this.FieldUserPassword.Password == this.FieldUserPassword.PasswordConfirm));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(684, "\r\n\r\n\r\n\r\n            ");
                __builder3.OpenElement(685, "div");
                __builder3.AddAttribute(686, "class", "row ptl-row-item");
                __builder3.AddAttribute(687, "b-mmqrh89ypy");
                __builder3.OpenElement(688, "div");
                __builder3.AddAttribute(689, "class", "col-12");
                __builder3.AddAttribute(690, "b-mmqrh89ypy");
                __builder3.OpenElement(691, "div");
                __builder3.AddAttribute(692, "class", "d-flex flex-row align-items-center justify-content-end");
                __builder3.AddAttribute(693, "b-mmqrh89ypy");
                __builder3.OpenComponent<MpkButton>(694);
                __builder3.AddComponentParameter(695, "Class", (object)"");
                // Disabled until both password boxes have text, which is the only guard against
                // submitting an empty first box.
                __builder3.AddComponentParameter(696, "Disabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((string.IsNullOrEmpty(this.FieldUserPassword.Password) || string.IsNullOrEmpty(this.FieldUserPassword.PasswordConfirm))));
                __builder3.AddComponentParameter(697, "ButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MpkButtonType>>(new MpkButtonType?(MpkButtonType.Primary)));
                __builder3.AddComponentParameter(698, "HtmlButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<HtmlButtonType>>(new HtmlButtonType?(HtmlButtonType.Submit)));
                // Same Change/Set rule as the panel button and the dialog title. This line
                // dereferences SessionService.User without the null fallback used for the title.
                __builder3.AddComponentParameter(699, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(SessionService.User.DatePasswordLastChange.HasValue ? Lng.UserApp.UserAccountPage.Button_ChangePassword : Lng.UserApp.UserAccountPage.Button_SetPassword));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
            })));
            // Captures the password form into refFieldUserPassword once it has rendered.
            __builder2.AddComponentReferenceCapture(700, __value => this.refFieldUserPassword = (RadzenTemplateForm<FormChangeUserPasswordModel>)__value);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(701, "\r\n\r\n\r\n");
        // Delete confirmation dialog. Closing it through the dialog's control runs
        // OnUserDeleteModalClose.
        __builder.OpenComponent<MpkModal>(702);
        __builder.AddComponentParameter(703, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MpkModal.ModalType>(MpkModal.ModalType.Center));
        __builder.AddComponentParameter(704, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Modal_UserDelete_Title));
        __builder.AddComponentParameter(705, "IsActive", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((this.CurrentModal == UserAccountModal.ModalViews.DeleteUser)));
        __builder.AddComponentParameter(706, "OnClose", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, new System.Func<Task>(OnUserDeleteModalClose))));
        __builder.AddComponentParameter(707, "EnableClickOverModal", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(708, "ClassContent", (object)"ptl-modal-user-delete");
        __builder.AddAttribute(709, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            // The delete form holds no validator components. Submitting calls OnUserDeleteValid or
            // OnUserDeleteInvalid depending on the form's validation result for FieldUserDelete.
            __builder2.OpenComponent<RadzenTemplateForm<FormDeleteUserModel>>(710);
            __builder2.AddComponentParameter(711, "Data", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FormDeleteUserModel>(this.FieldUserDelete));
            __builder2.AddComponentParameter(712, "Submit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FormDeleteUserModel>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FormDeleteUserModel>((object)this, new System.Func<FormDeleteUserModel, Task>(OnUserDeleteValid))));
            __builder2.AddComponentParameter(713, "InvalidSubmit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FormInvalidSubmitEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FormInvalidSubmitEventArgs>((object)this, new System.Func<FormInvalidSubmitEventArgs, Task>(OnUserDeleteInvalid))));
            __builder2.AddComponentParameter(714, "Style", (object)"width: 100%; flex: 1;");
            __builder2.AddAttribute(715, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>((Microsoft.AspNetCore.Components.Forms.EditContext context) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenElement(716, "div");
                __builder3.AddAttribute(717, "class", "container");
                __builder3.AddAttribute(718, "b-mmqrh89ypy");
                __builder3.OpenElement(719, "div");
                __builder3.AddAttribute(720, "class", "row ptl-row-item");
                __builder3.AddAttribute(721, "b-mmqrh89ypy");
                __builder3.OpenElement(722, "div");
                __builder3.AddAttribute(723, "class", "col-12");
                __builder3.AddAttribute(724, "b-mmqrh89ypy");
                __builder3.OpenElement(725, "span");
                __builder3.AddAttribute(726, "class", "ptl-delete-question");
                __builder3.AddAttribute(727, "b-mmqrh89ypy");
                __builder3.AddContent(728, Lng.UserApp.UserAccountModal.DeleteQuestion);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(729, "\r\n\r\n            ");
                __builder3.OpenElement(730, "div");
                __builder3.AddAttribute(731, "class", "row ptl-row-item");
                __builder3.AddAttribute(732, "b-mmqrh89ypy");
                __builder3.OpenElement(733, "div");
                __builder3.AddAttribute(734, "class", "col-12");
                __builder3.AddAttribute(735, "b-mmqrh89ypy");
                __builder3.OpenElement(736, "div");
                __builder3.AddAttribute(737, "class", "d-flex flex-row align-items-center justify-content-end");
                __builder3.AddAttribute(738, "b-mmqrh89ypy");
                __builder3.OpenComponent<MpkButton>(739);
                // Cancel button. HtmlButtonType.Button stops this click from submitting the form.
                // It calls OnUserDeleteModalClose, the same handler the dialog's OnClose uses. The
                // me-3 class adds space before the confirm button.
                __builder3.AddComponentParameter(740, "Class", (object)"me-3");
                __builder3.AddComponentParameter(741, "ButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MpkButtonType>>(new MpkButtonType?(MpkButtonType.Additional)));
                __builder3.AddComponentParameter(742, "HtmlButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<HtmlButtonType>>(new HtmlButtonType?(HtmlButtonType.Button)));
                __builder3.AddComponentParameter(743, "Click", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new System.Func<Task>(OnUserDeleteModalClose))));
                __builder3.AddComponentParameter(744, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Button_Cancel));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(745, "\r\n\r\n                        ");
                __builder3.OpenComponent<MpkButton>(746);
                __builder3.AddComponentParameter(747, "Class", (object)"");
                // Confirm button: a Danger-styled Submit button, so a click submits the form
                // rather than calling a handler directly.
                __builder3.AddComponentParameter(748, "ButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MpkButtonType>>(new MpkButtonType?(MpkButtonType.Danger)));
                __builder3.AddComponentParameter(749, "HtmlButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<HtmlButtonType>>(new HtmlButtonType?(HtmlButtonType.Submit)));
                __builder3.AddComponentParameter(750, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Button_ConfirmDelete));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
            })));
            __builder2.AddComponentReferenceCapture(751, __value => this.refFieldUserDelete = (RadzenTemplateForm<FormDeleteUserModel>)__value);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(752, "\r\n\r\n");
        // Error dialog. It has no OnClose, so leaving it goes through the OK button, which calls
        // OnUpdateErrorModalClose.
        __builder.OpenComponent<MpkModal>(753);
        __builder.AddComponentParameter(754, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MpkModal.ModalType>(MpkModal.ModalType.Center));
        __builder.AddComponentParameter(755, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Modal_ErrorUpdate_Title));
        __builder.AddComponentParameter(756, "IsActive", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>((this.CurrentModal == UserAccountModal.ModalViews.UpdateError)));
        __builder.AddComponentParameter(757, "ClassContent", (object)"ptl-modal-error");
        __builder.AddComponentParameter(758, "EnableClickOverModal", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddAttribute(759, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenElement(760, "div");
            __builder2.AddAttribute(761, "class", "container");
            __builder2.AddAttribute(762, "b-mmqrh89ypy");
            __builder2.OpenElement(763, "div");
            __builder2.AddAttribute(764, "class", "row ptl-row-item");
            __builder2.AddAttribute(765, "b-mmqrh89ypy");
            __builder2.OpenElement(766, "div");
            __builder2.AddAttribute(767, "class", "col-12");
            __builder2.AddAttribute(768, "b-mmqrh89ypy");
            __builder2.OpenElement(769, "div");
            __builder2.AddAttribute(770, "class", "d-flex flex-column");
            __builder2.AddAttribute(771, "b-mmqrh89ypy");
            __builder2.OpenElement(772, "span");
            __builder2.AddAttribute(773, "b-mmqrh89ypy");
            // Shows whatever ModalUpdateErrorInfoText holds at render time. If it is null or
            // empty, the dialog shows only the title and the button.
            __builder2.AddContent(774, ModalUpdateErrorInfoText);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(775, "\r\n                    ");
            __builder2.OpenComponent<MpkButton>(776);
            __builder2.AddComponentParameter(777, "Class", (object)"");
            __builder2.AddComponentParameter(778, "ButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<MpkButtonType>>(new MpkButtonType?(MpkButtonType.Primary)));
            __builder2.AddComponentParameter(779, "HtmlButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<HtmlButtonType>>(new HtmlButtonType?(HtmlButtonType.Button)));
            __builder2.AddComponentParameter(780, "Click", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new System.Func<Task>(() => OnUpdateErrorModalClose()))));
            __builder2.AddComponentParameter(781, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Lng.UserApp.UserAccountModal.Button_ModalErrorOk));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
        // Busy overlay: an MpkModal that receives only Type. It is added to the tree while IsBusy
        // is true and removed once IsBusy turns false. It gets no IsActive, title or content here,
        // so what it displays comes from MpkModal's own defaults.
        if (this.IsBusy) {
            __builder.OpenComponent<MpkModal>(782);
            __builder.AddComponentParameter(783, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MpkModal.ModalType>(MpkModal.ModalType.Center));
            __builder.CloseComponent();
        }
        // Closes the root div opened at the start, after the last dialog and the optional busy
        // overlay.
        __builder.CloseElement();
    }
}
