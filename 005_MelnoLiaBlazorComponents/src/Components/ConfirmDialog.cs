/*
 * Shows a modal message with a Confirm button, an optional Cancel button and an optional "(SA)
 * Skip" button, and reports which one was clicked. ShowModal creates a ConfirmDialogResult and
 * passes it to the component as a parameter. It then awaits the dialog, and each button handler
 * writes its outcome into that same object before closing the dialog through the injected
 * DialogService.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Extensions;
using Radzen;
using Radzen.Blazor;

namespace MelnoLia.BlazorComponents.Components;

public class ConfirmDialogResult
{
    /// <summary>
    /// Cancel is also the initial value, so if the dialog closes by a route other than the three
    /// handlers, such as the title-bar close, the result reads Cancel.
    /// </summary>
    public enum Results
    {
        Cancel = 0,
        Confirmed = 1,
        ConfirmedSA = 2,
    }

    public Results? Result = Results.Cancel;
}

public class ConfirmDialogSettings
{
    /// <summary>
    /// OnlyApprove renders only the confirm button. Cancellable adds the cancel button.
    /// </summary>
    public enum Mode
    {
        OnlyApprove = 0,
        Cancellable = 1,
    }

    public string? CssClass { get; set; }
    public string? Title { get; set; }
    public bool EnableClose { get; set; }
    public string TextButtonConfirm { get; set; } = "Confirm";
    public string TextButtonCancel { get; set; } = "Cancel";
    public Mode DialogMode { get; set; } = default;
    /// <summary>
    /// Rendered through HtmlEncodeEx and then as a MarkupString, so it is read unconditionally when
    /// rendering.
    /// </summary>
    public string TextDisplay { get; set; }
    public ButtonStyle? ButtonConfirmStyle { get; set; } = null;
    public bool ShowSAConfirmButton { get; set; } = default;
}

public class ConfirmDialog : ComponentBase
{
    #region Vars
    /// <summary>
    /// The dialog closes itself through this injected service and not through a callback from the
    /// caller.
    /// </summary>
    [Inject] public DialogService DialogService { get; set; } = null!;
    [Parameter] public ConfirmDialogSettings Settings { get; set; } = default!;
    [Parameter] public ConfirmDialogResult Result { get; set; } = default!;
    #endregion


    public void OnCancelClick()
    {
        Result.Result = ConfirmDialogResult.Results.Cancel;
        DialogService.Close();
    }

    public void OnConfirmClick()
    {
        Result.Result = ConfirmDialogResult.Results.Confirmed;
        DialogService.Close();
    }

    public void OnSAConfirmClick()
    {
        Result.Result = ConfirmDialogResult.Results.ConfirmedSA;
        DialogService.Close();
    }

    /// <summary>
    /// OpenAsync completes only when the dialog closes, so by the time the result is returned one
    /// of the handlers may have filled it in.
    /// </summary>
    public static async Task<ConfirmDialogResult> ShowModal(DialogService dService, ConfirmDialogSettings settings)
    {
        ConfirmDialogResult result = new ConfirmDialogResult();

        await dService.OpenAsync<ConfirmDialog>(settings.Title,
            new Dictionary<string, object>()
            {
                { "Settings", settings },
                { "Result", result },
            }, new DialogOptions
            {
                Width = "auto",
                Height = "auto",
                CssClass = settings.CssClass,
                ShowTitle = !string.IsNullOrWhiteSpace(settings.Title) || settings.EnableClose,
                AutoFocusFirstElement = false,
                CloseDialogOnOverlayClick = false,
                ShowClose = settings.EnableClose

            });

        return result;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column fenriza-components-confirm-dialog");
        builder.AddAttribute(2, "style", "max-width: 650px;");

        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "class", "fenriza-components-confirm-dialog-text-display");
        builder.AddAttribute(5, "style", "margin-top: 45px; margin-left: 15px; margin-right: 15px;");
        // The HtmlEncodeEx output is inserted as raw markup, not as escaped text.
        builder.AddContent(6, (MarkupString)Settings.TextDisplay.HtmlEncodeEx());
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex justify-content-center flex-row flex-wrap");
        builder.AddAttribute(9, "style", "margin-top: 45px; margin-bottom: 30px;");

        // The SA button comes before the confirm button and sets ConfirmedSA instead of Confirmed.
        if (Settings.ShowSAConfirmButton)
        {
            builder.OpenComponent<PtButton>(10);
            builder.AddComponentParameter(11, "Text", "(SA) Skip");
            builder.AddComponentParameter(12, "Click", EventCallback.Factory.Create(this, OnSAConfirmClick));
            builder.AddComponentParameter(13, "ButtonStyle", ButtonStyle.Warning);
            builder.CloseComponent();
        }

        builder.OpenComponent<RadzenButton>(14);
        builder.AddComponentParameter(15, "Style", "margin-right: 10px; margin-top: 6px !important;");
        builder.AddComponentParameter(16, "Text", Settings.TextButtonConfirm);
        builder.AddComponentParameter(17, "Size", ButtonSize.Medium);
        // Falls back to the Secondary style when no confirm style is configured.
        builder.AddComponentParameter(18, "ButtonStyle", Settings.ButtonConfirmStyle ?? ButtonStyle.Secondary);
        builder.AddComponentParameter(19, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnConfirmClick));
        builder.CloseComponent();

        if (Settings.DialogMode == ConfirmDialogSettings.Mode.Cancellable)
        {
            builder.OpenComponent<RadzenButton>(20);
            builder.AddComponentParameter(21, "Style", "margin-top: 6px !important;");
            builder.AddComponentParameter(22, "Text", Settings.TextButtonCancel);
            builder.AddComponentParameter(23, "Size", ButtonSize.Medium);
            builder.AddComponentParameter(24, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelClick));
            builder.AddComponentParameter(25, "ButtonStyle", ButtonStyle.Light);
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
