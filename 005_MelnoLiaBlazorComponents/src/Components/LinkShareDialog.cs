/*
 * Shows a Radzen modal that presents a link in a read-only box, with a copy button and a cancel
 * button. Callers fill a LinkShareDialogSettings and pass it to ShowModal, which opens this
 * component through DialogService with the settings as its Settings parameter. Copying runs the
 * caller-supplied clipboard delegate, shows a success notification and closes the dialog. The
 * cancel button and the title bar's close icon only close it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using MelnoLia.BlazorComponents.Extensions;

using Radzen;
using Radzen.Blazor;

using System;
using System.Threading.Tasks;

namespace MelnoLia.BlazorComponents.Components;

/// <summary>
/// Options for the dialog. The caller must set ClipboardWriteTextAsync, because the component
/// writes to the clipboard only through it.
/// </summary>
public class LinkShareDialogSettings
{
    /// <summary>
    /// Single-argument awaitable callback; the component awaits it before notifying.
    /// </summary>
    public delegate ValueTask AsyncEventHandler<T>(T e);

    public AsyncEventHandler<string> ClipboardWriteTextAsync
    {
        get;
        set;
    }

    public string Link { get; set; }

    public string Text { get; set; }

    public string Info { get; set; }

    public string TextNotificationSuccessCopyDetails { get; set; }

    public string TextNotificationSuccessCopyTitle { get; set; }

    /// <summary>
    /// Only the cancel text has a default; the other texts stay null unless set, and a null or
    /// whitespace Info hides the info row.
    /// </summary>
    public string TextButtonCancel { get; set; } = "Cancel";
}

public class LinkShareDialog : ComponentBase
{
    [Inject]
    private DialogService DialogService
    {
        get;
        set;
    }

    [Inject]
    private NotificationService NotificationService
    {
        get;
        set;
    }

    [Parameter]
    public LinkShareDialogSettings Settings
    {
        get;
        set;
    }

    /// <summary>
    /// The clipboard write is awaited first, so a throwing or null delegate stops the method before
    /// the notification and the dialog stays open. On success, the 2000 ms toast is shown and then
    /// the dialog closes.
    /// </summary>
    public async Task OnCopyToClipboard()
    {
        await Settings.ClipboardWriteTextAsync(Settings.Link);
        NotificationService.Notify(new NotificationMessage()
        {
            Severity = NotificationSeverity.Success,
            Summary = Settings.TextNotificationSuccessCopyTitle,
            Detail = Settings.TextNotificationSuccessCopyDetails,
            Duration = 2000
        });
        DialogService.Close();
    }

    public void OnCancelClick()
    {
        DialogService.Close();
    }

    /// <summary>
    /// Opens the dialog and completes when it closes. The "Settings" key must match the Settings
    /// property name for the parameter to bind. "f" is the dialog title, which ShowTitle = false
    /// hides, so the component draws its own title bar.
    /// </summary>
    public static async Task ShowModal(DialogService dService, LinkShareDialogSettings settings)
    {
        await dService.OpenAsync<LinkShareDialog>("f", new()
        {
            { "Settings", settings }
        }, new()
        {
            Width = "40rem",
            Height = "auto",
            ShowTitle = false,
            AutoFocusFirstElement = false,
            CloseDialogOnOverlayClick = false,
            ShowClose = true,
            Draggable = true,
        });
    }

    /// <summary>
    /// Settings is read directly during rendering, so it must be non-null before the first render.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column");
        // This negative margin, together with the body's 1.25rem padding below, lets the custom
        // title bar span the full width while the body keeps its inset.
        builder.AddAttribute(2, "style", "margin: -1.25rem;");

        // Title bar with the close icon
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "rz-dialog rz-dialog-titlebar d-flex align-items-end");
        builder.AddAttribute(5, "style", "border-bottom-left-radius: 0px; border-bottom-right-radius: 0px; height: 52px !important; min-height: auto !important; min-width: 100% !important; position: unset;");
        builder.OpenComponent<PtIcon>(6);
        builder.AddComponentParameter(7, "Src", PtMaterialIcons.X);
        // The close icon shares OnCancelClick with the cancel button.
        builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, OnCancelClick));
        builder.AddComponentParameter(9, "Class", "ptg-pticon-30 ptg-other-onhover-pointer");
        builder.AddComponentParameter(10, "Style", "color: white;");
        builder.CloseComponent();
        builder.CloseElement();

        // Body
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "d-flex flex-column");
        builder.AddAttribute(14, "style", "padding: 1.25rem;");

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "m-2 d-flex flex-row align-items-center");
        builder.AddAttribute(17, "style", "margin-bottom: 20px");
        builder.OpenComponent<RadzenIcon>(18);
        builder.AddComponentParameter(19, "Icon", "link");
        builder.AddComponentParameter(20, "Style", "margin-right: 20px; font-size: xx-large;");
        builder.CloseComponent();
        builder.OpenComponent<RadzenLabel>(22);
        builder.AddComponentParameter(23, "Text", Settings.Text);
        builder.AddComponentParameter(24, "class", "ptg-text-header-3");
        builder.CloseComponent();
        builder.CloseElement();

        // The info row appears only for non-blank Info; Text and Link are rendered without any
        // check.
        if (!string.IsNullOrWhiteSpace(Settings.Info))
        {
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "m-2 d-flex flex-row align-items-center");
            builder.AddAttribute(27, "style", "margin-bottom: 20px");
            builder.OpenComponent<RadzenLabel>(28);
            builder.AddComponentParameter(29, "Text", Settings.Info);
            builder.AddComponentParameter(30, "class", "ptg-text-description-1");
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Link with the copy button
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "d-flex flex-row align-items-center justify-content-center");
        builder.AddAttribute(33, "style", "margin-bottom: 15px; margin-top: 15px;");
        builder.OpenComponent<RadzenTextBox>(34);
        // The read-only box shows Settings.Link, the same value OnCopyToClipboard writes.
        builder.AddComponentParameter(35, "Value", Settings.Link);
        builder.AddComponentParameter(36, "ReadOnly", true);
        builder.AddComponentParameter(37, "Style", "width: 100%;");
        builder.CloseComponent();
        builder.OpenComponent<PtButton>(39);
        builder.AddComponentParameter(40, "IconPt", (PtMaterialIcons?)PtMaterialIcons.Copy);
        // EventCallback.Factory.Create wraps the Task-returning method, so the copy, toast and
        // close run as one awaited handler, and this component re-renders after it completes.
        builder.AddComponentParameter(41, "Click", EventCallback.Factory.Create(this, OnCopyToClipboard));
        builder.AddComponentParameter(42, "Style", "min-width: 80px !important; max-width: 40px; color: white;");
        builder.AddComponentParameter(43, "ButtonStyle", ButtonStyle.Secondary);
        builder.CloseComponent();
        builder.CloseElement();

        // Cancel button
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "mt-2 d-flex justify-content-center flex-row");
        builder.AddAttribute(47, "style", "width: 100%;");
        builder.OpenComponent<PtButton>(48);
        builder.AddComponentParameter(49, "Text", Settings.TextButtonCancel);
        builder.AddComponentParameter(50, "Click", EventCallback.Factory.Create(this, OnCancelClick));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }
}
