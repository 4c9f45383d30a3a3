/*
 * Renders a developer panel for the current session as a hand-built Blazor render tree with a user
 * section, an order section and a configuration section, all nested in one outer column. The user
 * and order parts read SessionService.User and SessionService.Order on each render and show a
 * one-line marker when either is null. When AppEnvironment.IsDebug() returns true, two text box
 * and button rows are added inside the user section. Their text is held in DevLogAsUserUid and
 * DevRestoreOrderUid, and each button stays disabled until its box holds text. The configuration
 * part reads and writes the static AppEnvironment.IsMobileDevice value directly and shows the user
 * agent.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using Radzen.Blazor;

namespace LorlaRa.Client.Pages.Developer;

public class DeveloperModal : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to each element this component opens, so style rules keyed on
    /// that attribute match only this component's markup. Raw markup strings below carry the same
    /// literal inline because they do not pass through AddAttribute.
    /// </summary>
    private const string ScopeAttribute = "b-py1xb4ref6";

    /// <summary>
    /// Source of the User and Order objects read during rendering; nothing is cached between
    /// renders, so a re-render shows whatever the service holds at that moment.
    /// </summary>
    [Inject]
    public SessionService SessionService { get; set; }
        
    [Inject]
    public UserApiService UserApiService { get; set; }
    
    [Inject]
    public OrderApiService OrderApiService { get; set; }

    /// <summary>
    /// Written by the log-as text box's ValueChanged callback; starting at null keeps the Switch
    /// user button disabled until something is typed.
    /// </summary>
    public string DevLogAsUserUid { get; set; } = null;
    /// <summary>
    /// Holds the restore-order text box value and drives the Switch order button's Disabled state
    /// the same way.
    /// </summary>
    public string DevRestoreOrderUid { get; set; } = null;

    public static bool IsDevRestoreOrder { get; set; } = false;

    private async Task DevLogAsUserAction()
    {
    }
    
    private async Task DevRestoreOrderAction()
    {
    }

    /// <summary>
    /// Each sequence number is a fixed literal tied to its place in this method, not a running
    /// count of emitted frames, which lets the renderer match frames by position when diffing.
    /// Branches use disjoint ranges, for example 10 to 63 for a present user and 64 for the null
    /// case.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column");
        builder.AddAttribute(2, ScopeAttribute);

        // This user-section div stays open past the debug-only block, so the log-as and restore
        // rows render inside it; it is closed only just before the order section starts.
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-column plt-section-user");
        builder.AddAttribute(5, ScopeAttribute);

        builder.OpenComponent<PtSection>(6);
        builder.AddComponentParameter(7, "Title", "User");
        builder.AddComponentParameter(8, "Description", "Important information about logged user");
        builder.AddComponentParameter(9, "Size", PtSection.Sizes.Small);
        builder.CloseComponent();

        // A null user renders only a marker span in place of the whole detail column, with the
        // scope attribute written inline in the markup.
        if (SessionService.User != null)
        {
            // Read once so every field below comes from the same User instance.
            var user = SessionService.User;

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "d-flex flex-column ");
            builder.AddAttribute(12, ScopeAttribute);

            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "ptl-text-content");
            builder.AddAttribute(15, ScopeAttribute);
            // Label and value are separate content frames, so the fixed label and the changing
            // value are diffed independently.
            builder.AddContent(16, "Uid: ");
            builder.AddContent(17, user.Uid);
            builder.CloseElement();

            // These whitespace-only frames sit between the inline spans and render as a visible
            // gap between them.
            builder.AddMarkupContent(18, "\r\n                ");

            builder.OpenElement(19, "span");
            builder.AddAttribute(20, "class", "ptl-text-content");
            builder.AddAttribute(21, ScopeAttribute);
            builder.AddContent(22, "Mail: ");
            builder.AddContent(23, user.Email);
            builder.CloseElement();

            builder.AddMarkupContent(24, "\r\n                ");

            builder.OpenElement(25, "span");
            builder.AddAttribute(26, "class", "ptl-text-content");
            builder.AddAttribute(27, ScopeAttribute);
            builder.AddContent(28, "HasPassword: ");
            // A non-string value goes through AddContent's object overload and is shown as its
            // ToString text, so a boolean appears as True or False.
            builder.AddContent(29, user.PasswordIsSet);
            builder.CloseElement();

            builder.AddMarkupContent(30, "\r\n                ");

            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "d-flex flex-row");
            builder.AddAttribute(33, ScopeAttribute);

            builder.OpenElement(34, "span");
            builder.AddAttribute(35, "class", "ptl-text-content");
            builder.AddAttribute(36, ScopeAttribute);
            // The flag text comes from bool interpolation: a null or empty GoogleId gives Google:
            // False and skips the id and picture below, and any other value gives Google: True.
            builder.AddContent(37, $"Google: {!string.IsNullOrEmpty(user.GoogleId)}");
            builder.CloseElement();

            // Id span and picture are emitted only when a Google id exists; otherwise the frames
            // numbered 38 to 46 are simply absent, which the diff handles by position.
            if (!string.IsNullOrEmpty(user.GoogleId))
            {
                builder.OpenElement(38, "span");
                builder.AddAttribute(39, "class", "ptl-text-content");
                builder.AddAttribute(40, ScopeAttribute);
                builder.AddContent(41, "(Id: " + user.GoogleId + ")");
                builder.CloseElement();

                builder.AddMarkupContent(42, "\r\n                        ");

                builder.OpenElement(43, "img");
                builder.AddAttribute(44, "src", user.GooglePictureUrl);
                builder.AddAttribute(45, "style", "width: 30px; height: 30px;");
                builder.AddAttribute(46, ScopeAttribute);
                builder.CloseElement();
            }

            // Closes the Google row, so the conditional id and picture stay on the same line as
            // the flag text.
            builder.CloseElement();

            builder.AddMarkupContent(47, "\r\n                ");

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "d-flex flex-row");
            builder.AddAttribute(50, ScopeAttribute);

            builder.OpenElement(51, "span");
            builder.AddAttribute(52, "class", "ptl-text-content");
            builder.AddAttribute(53, ScopeAttribute);
            // Same pattern as the Google row: bool interpolation of whether FacebookId is
            // non-empty, followed by the optional details.
            builder.AddContent(54, $"Facebook: {!string.IsNullOrEmpty(user.FacebookId)}");
            builder.CloseElement();

            if (!string.IsNullOrEmpty(user.FacebookId))
            {
                builder.OpenElement(55, "span");
                builder.AddAttribute(56, "class", "ptl-text-content");
                builder.AddAttribute(57, ScopeAttribute);
                builder.AddContent(58, "(Id: " + user.FacebookId + ")");
                builder.CloseElement();

                builder.AddMarkupContent(59, "\r\n                        ");

                builder.OpenElement(60, "img");
                builder.AddAttribute(61, "src", user.FacebookId);
                builder.AddAttribute(62, "style", "width: 30px; height: 30px;");
                builder.AddAttribute(63, ScopeAttribute);
                builder.CloseElement();
            }

            builder.CloseElement();
            // Two closes in a row: first the Facebook row, then the detail column opened for the
            // non-null user.
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(64, "<span b-py1xb4ref6> User is null </span>");
        }

        // When IsDebug() returns false neither row is rendered, but DevLogAsUserUid and
        // DevRestoreOrderUid keep whatever values they already had.
        if (AppEnvironment.IsDebug())
        {
            builder.OpenComponent<PtSection>(65);
            builder.AddComponentParameter(66, "Title", "Log as (only on debug)");
            builder.AddComponentParameter(67, "Description", "Log as user");
            builder.AddComponentParameter(68, "Size", PtSection.Sizes.Small);
            builder.CloseComponent();

            builder.AddMarkupContent(69, "\r\n            ");

            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "d-flex flex-column");
            builder.AddAttribute(72, ScopeAttribute);

            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "d-flex flex-row");
            builder.AddAttribute(75, ScopeAttribute);
            builder.AddMarkupContent(76, "<span class=\"ptl-text-title\" b-py1xb4ref6>UId:</span>\r\n                    ");

            builder.OpenComponent<RadzenTextBox>(77);
            builder.AddComponentParameter(78, "Value", DevLogAsUserUid);
            // Value, ValueChanged and ValueExpression together form the same binding that
            // @bind-Value would produce. Creating the callback with this as receiver makes the
            // component re-render after the assignment, and that re-render re-evaluates the
            // button's Disabled value.
            builder.AddComponentParameter(79, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => DevLogAsUserUid = value));
            builder.AddComponentParameter(80, "ValueExpression", (Expression<Func<string>>)(() => DevLogAsUserUid));
            builder.CloseComponent();

            builder.AddMarkupContent(81, "\r\n                    ");

            builder.OpenComponent<RadzenButton>(82);
            builder.AddComponentParameter(83, "Text", "Switch user");
            // Uses the factory overload that takes a Task-returning delegate with no arguments, so
            // the mouse event data is dropped; the component re-renders when the returned task
            // completes.
            builder.AddComponentParameter(84, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, DevLogAsUserAction));
            // Worked case: a null or empty field gives Disabled true. Typing abc stores abc
            // through the callback, so the re-render passes false and the button becomes
            // clickable. Clearing the box disables it again.
            builder.AddComponentParameter(85, "Disabled", string.IsNullOrEmpty(DevLogAsUserUid));
            builder.CloseComponent();

            builder.CloseElement();
            // Closes the input row and then the column that wraps it.
            builder.CloseElement();

            builder.OpenComponent<PtSection>(86);
            builder.AddComponentParameter(87, "Title", "Switch MpkOrder");
            builder.AddComponentParameter(88, "Description", "Restore order");
            builder.AddComponentParameter(89, "Size", PtSection.Sizes.Small);
            builder.CloseComponent();

            builder.AddMarkupContent(90, "\r\n            ");

            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "d-flex flex-column");
            builder.AddAttribute(93, ScopeAttribute);

            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "d-flex flex-row");
            builder.AddAttribute(96, ScopeAttribute);
            builder.AddMarkupContent(97, "<span class=\"ptl-text-title\" b-py1xb4ref6>UId:</span>\r\n                    ");

            builder.OpenComponent<RadzenTextBox>(98);
            // Same three-part binding as the log-as row, this time targeting DevRestoreOrderUid.
            builder.AddComponentParameter(99, "Value", DevRestoreOrderUid);
            builder.AddComponentParameter(100, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => DevRestoreOrderUid = value));
            builder.AddComponentParameter(101, "ValueExpression", (Expression<Func<string>>)(() => DevRestoreOrderUid));
            builder.CloseComponent();

            builder.AddMarkupContent(102, "\r\n                    ");

            builder.OpenComponent<RadzenButton>(103);
            builder.AddComponentParameter(104, "Text", "Switch order");
            builder.AddComponentParameter(105, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, DevRestoreOrderAction));
            // Same empty-text rule as the log-as button, applied to DevRestoreOrderUid.
            builder.AddComponentParameter(106, "Disabled", string.IsNullOrEmpty(DevRestoreOrderUid));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the user section, which holds both the user details and any debug rows.
        builder.CloseElement();

        builder.AddMarkupContent(107, "\r\n    \r\n    ");

        builder.OpenElement(108, "div");
        builder.AddAttribute(109, "class", "d-flex flex-column plt-section-order");
        builder.AddAttribute(110, ScopeAttribute);

        builder.OpenComponent<PtSection>(111);
        builder.AddComponentParameter(112, "Title", "Order");
        builder.AddComponentParameter(113, "Description", "Important information about order");
        builder.AddComponentParameter(114, "Size", PtSection.Sizes.Small);
        builder.CloseComponent();

        // Read straight from the service on each render; when it is null, a marker span replaces
        // the uid block.
        if (SessionService.Order != null)
        {
            builder.OpenElement(115, "div");
            builder.AddAttribute(116, "class", "d-flex flex-column");
            builder.AddAttribute(117, ScopeAttribute);
            builder.AddMarkupContent(118, "<span class=\"ptl-text-title\" b-py1xb4ref6>Order: </span>\r\n                ");

            builder.OpenElement(119, "span");
            builder.AddAttribute(120, "class", "ptl-text-content");
            builder.AddAttribute(121, ScopeAttribute);
            builder.AddContent(122, "Uid: ");
            builder.AddContent(123, SessionService.Order.Uid);
            builder.CloseElement();

            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(124, "<span b-py1xb4ref6> Order is null </span>");
        }

        builder.CloseElement();

        builder.AddMarkupContent(125, "\r\n    \r\n    ");

        builder.OpenElement(126, "div");
        builder.AddAttribute(127, "class", "d-flex flex-column plt-section-app");
        builder.AddAttribute(128, ScopeAttribute);

        builder.OpenComponent<PtSection>(129);
        builder.AddComponentParameter(130, "Title", "Config");
        builder.AddComponentParameter(131, "Description", "Information about application session configuration");
        builder.AddComponentParameter(132, "Size", PtSection.Sizes.Small);
        builder.CloseComponent();

        builder.AddMarkupContent(133, "\r\n        ");

        builder.OpenElement(134, "div");
        builder.AddAttribute(135, "class", "d-flex flex-row");
        builder.AddAttribute(136, ScopeAttribute);
        builder.AddMarkupContent(137, "<span b-py1xb4ref6>Is mobile device: </span>\r\n            ");

        // Typed as bool? to match AppEnvironment.IsMobileDevice. The callback writes the static
        // value directly, so other code reading it sees the change without a reload, and this
        // component re-renders afterwards.
        builder.OpenComponent<RadzenCheckBox<bool?>>(138);
        builder.AddComponentParameter(139, "Value", AppEnvironment.IsMobileDevice);
        builder.AddComponentParameter(140, "ValueChanged",
            EventCallback.Factory.Create<bool?>(this, value => AppEnvironment.IsMobileDevice = value));
        builder.AddComponentParameter(141, "ValueExpression", (Expression<Func<bool?>>)(() => AppEnvironment.IsMobileDevice));
        builder.CloseComponent();

        builder.AddMarkupContent(142, "\r\n            ");
        builder.AddMarkupContent(143, "<span b-py1xb4ref6>(can change, no reload)</span>");
        builder.CloseElement();

        builder.AddMarkupContent(144, "\r\n        \r\n        ");

        builder.OpenElement(145, "div");
        builder.AddAttribute(146, "class", "d-flex flex-row");
        builder.AddAttribute(147, ScopeAttribute);
        builder.AddMarkupContent(148, "<span b-py1xb4ref6>User agent: </span>\r\n            ");

        builder.OpenElement(149, "span");
        builder.AddAttribute(150, ScopeAttribute);
        // The user agent is emitted as plain text content, not as markup.
        builder.AddContent(151, AppEnvironment.UserAgent);
        builder.CloseElement();

        // Closes the user-agent row, then the config section, and finally the outermost column
        // opened at the start of this method.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
