/*
 * Shows the current order's files as a grid of clickable thumbnails, lets the user pick some of
 * them, and hands the picked resources back to the caller. ShowModal opens the dialog through
 * Radzen's DialogService and passes in a result object. OnInitialized wraps each order file in a
 * presenter that carries its own IsSelected flag. The click handlers flip those flags, with
 * MaxSelectItems capping the count, and the render tree redraws from them. OnCloseClick copies the
 * selected resources into the shared result before the dialog closes, and ShowModal then returns
 * that same object.
 */
using System.Threading;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using MelnoLia.BlazorComponents.Components;
using Radzen;
using Microsoft.AspNetCore.Components.Web;

namespace LorlaRa.Client.Pages.Editors;

public class MyFilesDialog : ComponentBase, IDisposable
{
    /// <summary>
    /// Attribute name added to every rendered element so the component's scoped style rules match
    /// this markup.
    /// </summary>
    private const string CssScope = "b-0w7nm48snz";

    /// <summary>
    /// Owned by this component and released in Dispose.
    /// </summary>
    private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
    private bool isRefresh;
    private bool isInitialized;
    private int CurrentSelectedCount;

    #region Injects

    [Inject]
    public SessionService SessionService { get; set; }

    /// <summary>
    /// Both text services are read through SessionService on every access, so the labels follow
    /// whatever language that session currently holds.
    /// </summary>
    private Services.LngService Lng => SessionService.Lng;
    private MelnoLia.CosmosDb.Model.Texts.LngCommonService LngCommon => SessionService.LngCommon;

    [Inject]
    private NotificationService NotificationService { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private DialogService DialogService { get; set; }

    #endregion

    #region Parameters

    [Parameter]
    public int? MaxSelectItems { get; set; }

    /// <summary>
    /// Filled in place by OnCloseClick, so a caller holding the same instance, as ShowModal does,
    /// sees the selection after the dialog closes.
    /// </summary>
    [Parameter]
    public MyFilesDialogResult Result { get; set; }

    [Parameter]
    public EventCallback<MyFilesDialogResult> OnClose { get; set; }

    #endregion

    #region MyGallery

    /// <summary>
    /// One presenter per file of the session's order, built once in OnInitialized; every selection
    /// count and the rendered grid are derived from the IsSelected flags in this list.
    /// </summary>
    private List<MyFilePresenterModel> orderFiles = new List<MyFilePresenterModel>();

    #endregion

    #region Lifecycle

    /// <summary>
    /// Every handler in this class logs an unexpected exception through SessionService and then
    /// rethrows it with a bare throw, which keeps the original stack trace.
    /// </summary>
    protected override void OnInitialized()
    {
        try
        {
            // A caller that does not pass Result still gets an object to write the selection into.
            if (Result == null)
            {
                Result = new MyFilesDialogResult();
            }

            // With no order, or an order without files, the list stays empty and the grid section
            // is not rendered at all.
            if (SessionService.Order != null)
            {
                if (SessionService.Order.Files != null)
                {
                    foreach(var file in SessionService.Order.Files)
                    {
                        MyFilePresenterModel presenter = new MyFilePresenterModel(file);
                        orderFiles.Add(presenter);
                    }
                }
            }

            base.OnInitialized();
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("MyFilesDialog.OnInitialized -> throw an unexpected exception.", ex, nameof(OnInitialized));
            throw;
        }
    }

    #endregion

    #region Actions

    /// <summary>
    /// Hands back Result without rebuilding the selection, so whatever SelectedOrderResource
    /// already held is returned unchanged.
    /// </summary>
    private async Task OnCancelClick()
    {
        if (OnClose.HasDelegate)
        {
            await OnClose.InvokeAsync(Result);
        }
        DialogService?.Close();
    }

    private async Task OnCloseClick()
    {
        try
        {
            // Rebuilt from scratch on each close, so the result holds exactly the presenters
            // selected right now, in list order.
            Result.SelectedOrderResource = new List<OrderResource>();
            foreach (var presenter in orderFiles)
            {
                if (presenter.IsSelected)
                {
                    Result.SelectedOrderResource.Add(presenter.PhotoOrder);
                }
            }

            // An empty selection is reported as null rather than an empty list; callers must check
            // for null.
            if (Result.SelectedOrderResource.Count <= 0)
            {
                Result.SelectedOrderResource = null;
            }

            // The callback runs before the dialog closes, so a listener sees the finished Result
            // first.
            if (OnClose.HasDelegate)
            {
                await OnClose.InvokeAsync(Result);
            }
            DialogService?.Close();
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("MyFilesDialog.OnCloseClick -> throw an unexpected exception.", ex, nameof(OnCloseClick));
            throw;
        }
    }

    /// <summary>
    /// The presenter clicked most recently, whether that click selected or deselected it;
    /// OnItemClick drops it when the cap is hit.
    /// </summary>
    private MyFilePresenterModel oldSelected { get; set; }
    /// <summary>
    /// Toggles one presenter. With no cap, selecting always succeeds. With a cap, once the count
    /// reaches it, a new selection is allowed and the previously clicked item is cleared instead.
    /// Example with MaxSelectItems = 1: clicking A selects A; clicking B finds 1 &gt;= 1, selects
    /// B, clears A and remembers B.
    /// </summary>
    public async Task OnItemClick(MyFilePresenterModel myPresenter)
    {
        try
        {
            if (myPresenter.IsSelected)
            {
                myPresenter.IsSelected = false;
            }
            else
            {
                if (MaxSelectItems == null)
                {
                    myPresenter.IsSelected = true;                    
                }
                else
                {
                    // Counted before myPresenter is switched on, so the cap is compared with the
                    // selection as it stands before this click.
                    if (orderFiles.Count(x => x.IsSelected) >= MaxSelectItems.Value)
                    {
                        myPresenter.IsSelected = true;
                        if (oldSelected != null)
                        {
                            oldSelected.IsSelected = false;
                        }
                    }
                    else
                    {
                        myPresenter.IsSelected = true;
                    }
                }
            }
            oldSelected = myPresenter;
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("MyFilesDialog.OnItemClick -> throw an unexpected exception.", ex, nameof(OnItemClick));
            throw;
        }
    }

    /// <summary>
    /// False whenever no cap is set; otherwise true once the selected count is equal to or above
    /// MaxSelectItems.
    /// </summary>
    public bool MaximumItemsHasReached()
    {
        try
        {
            if (MaxSelectItems == null)
            {
                return false;
            }

            if (orderFiles.Count(x => x.IsSelected) >= MaxSelectItems.Value)
            {
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("MyFilesDialog.MaximumItemsHasReached -> throw an unexpected exception.", ex, nameof(MaximumItemsHasReached));
            throw;
        }
    }

    /// <summary>
    /// Drives the Disabled state of the Select button during rendering.
    /// </summary>
    public bool IsAnySelected()
    {
        try
        {
            if (orderFiles.Count(x => x.IsSelected) > 0)
            {
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("MyFilesDialog.IsAnySelected -> throw an unexpected exception.", ex, nameof(IsAnySelected));
            throw;
        }
    }

    public async Task OnSelectAllClick()
    {
        try
        {
            // Cleared because a bulk change leaves no single last-clicked item for the cap logic
            // to drop.
            oldSelected = null;
            foreach (var presenter in orderFiles)
            {
                presenter.IsSelected = true;
            }
            // Called through InvokeAsync so the redraw is queued on the renderer's dispatcher.
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("MyFilesDialog.OnSelectAllClick -> throw an unexpected exception.", ex, nameof(OnSelectAllClick));
            throw;
        }
    }

    public async Task OnUnselectAllClick()
    {
        try
        {
            oldSelected = null;
            foreach (var presenter in orderFiles)
            {
                presenter.IsSelected = false;
            }
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("MyFilesDialog.OnUnselectAllClick -> throw an unexpected exception.", ex, nameof(OnUnselectAllClick));
            throw;
        }
    }

    /// <summary>
    /// Selects everything unless every file is already selected, in which case it clears all. With
    /// 3 files and 1 selected it selects all; with 3 of 3 it clears. An empty list gives 0 == 0, so
    /// it takes the clear branch.
    /// </summary>
    private async Task OnAllClick()
    {
        try
        {
            int count = orderFiles.Count(x => x.IsSelected == true);
            if (count >= 0 && count != orderFiles.Count)
            {
                await OnSelectAllClick();
            }
            else
            {
                await OnUnselectAllClick();
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("MyFilesDialog.OnAllClick -> throw an unexpected exception.", ex, nameof(OnAllClick));
            throw;
        }
    }

    /// <summary>
    /// Uses the same test as OnAllClick, so the label always names the action a click would
    /// perform.
    /// </summary>
    private string GetAllClickText()
    {
        try
        {
            int count = orderFiles.Count(x => x.IsSelected == true);
            if (count >= 0 && count != orderFiles.Count)
            {
                return Lng.ComponentsApp.MyFilesDialog.Button_SelectAll;
            }
            else
            {
                return Lng.ComponentsApp.MyFilesDialog.Button_UnselectAll;
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("MyFilesDialog.GetAllClickText -> throw an unexpected exception.", ex, nameof(GetAllClickText));
            throw;
        }
    }

    /// <summary>
    /// Mirrors the OnAllClick test so the icon changes together with the label.
    /// </summary>
    private PtMaterialIcons GetAllClickIcon()
    {
        try
        {
            int count = orderFiles.Count(x => x.IsSelected == true);
            if (count >= 0 && count != orderFiles.Count)
            {
                return PtMaterialIcons.crop_16_9;
            }
            else
            {
                return PtMaterialIcons.Checkbox;
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError("MyFilesDialog.GetAllClickIcon -> throw an unexpected exception.", ex, nameof(GetAllClickIcon));
            throw;
        }
    }

    #endregion

    #region Dialog

    /// <summary>
    /// The result object goes in as the Result parameter; OpenAsync completes when the dialog
    /// closes, and by then OnCloseClick has filled it. The dictionary keys use nameof so they match
    /// the parameter property names. A null maxSelectedItems means no cap.
    /// </summary>
    public async static Task<MyFilesDialogResult> ShowModal(DialogService dService, string title, int? maxSelectedItems = null)
    {
        MyFilesDialogResult result = new MyFilesDialogResult();
        await dService.OpenAsync<MyFilesDialog>(title, new Dictionary<string, object>() { { nameof(MaxSelectItems), maxSelectedItems}, { nameof(Result), result } }, new DialogOptions() { Width = "auto", Height = "auto", ShowClose = false, Draggable = true, AutoFocusFirstElement = false });
        return result;
    }

    #endregion

    #region Render

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column ptl-my-files");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "ptl-images");
        builder.AddAttribute(5, CssScope);
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "container-fluid container-lg");
        builder.AddAttribute(8, CssScope);
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "row");
        builder.AddAttribute(11, CssScope);
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-12");
        builder.AddAttribute(14, CssScope);
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "d-flex flex-column h-100 w-100");
        builder.AddAttribute(17, CssScope);

        // Reaching the image code below implies the list was built from SessionService.Order, so
        // Order is non-null when its StorageUri is read.
        if (orderFiles.Count > 0)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "d-flex flex-row align-items-center align-items-lg-start justify-content-center justify-content-lg-start flex-wrap ptl-order");
            builder.AddAttribute(20, CssScope);

            foreach (var photo in orderFiles)
            {
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "d-flex flex-column ptl-photo-file-presenter");
                builder.AddAttribute(23, CssScope);

                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "ptl-content");
                // The lambda captures the loop variable photo, so each tile toggles its own
                // presenter.
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, args => OnItemClick(photo)));
                builder.AddAttribute(27, CssScope);

                builder.OpenElement(28, "img");
                builder.AddAttribute(29, "class", "ptl-img ptl-img-hover");
                builder.AddAttribute(30, "style", "content-visibility: auto;");
                builder.AddAttribute(31, "loading", "lazy");
                builder.AddAttribute(32, "src", photo.GetImageSrc(SessionService.Order.StorageUri, OrderResourceSize.File512));
                builder.AddAttribute(33, CssScope);
                builder.CloseElement();

                // The selection marker is drawn only on selected tiles. Clicking it runs the same
                // toggle as clicking the tile.
                if (photo.IsSelected)
                {
                    builder.OpenComponent<PtIcon>(34);
                    builder.AddComponentParameter(35, "Class", "ptl-icon-selected");
                    builder.AddComponentParameter(36, "Src", PtMaterialIcons.crop_16_9);
                    builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create(this, () => OnItemClick(photo)));
                    builder.CloseComponent();
                }
                builder.CloseElement();

                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "d-flex align-items-center justify-content-center");
                builder.AddAttribute(41, CssScope);
                builder.OpenElement(42, "span");
                builder.AddAttribute(43, "class", "ptl-file-name");
                builder.AddAttribute(44, CssScope);
                builder.AddContent(45, photo.PhotoOrder.Name + " " + photo.PhotoOrder.FileExt);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        // These six closes end the five nested layout divs and the outer container opened at the
        // top, so the footer that follows is a sibling root element, not a child.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "ptg-footer ptl-bottom ptl-buttons");
        builder.AddAttribute(49, CssScope);
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "container ");
        builder.AddAttribute(52, CssScope);
        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "row");
        builder.AddAttribute(55, CssScope);
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "col-12");
        builder.AddAttribute(58, CssScope);
        builder.OpenElement(59, "div");
        // With no cap the footer holds two controls and spreads them apart; with a cap only the
        // Select button remains, so it is centered.
        builder.AddAttribute(60, "class", "d-flex flex-row flex-wrap align-items-center  " + (MaxSelectItems == null ? "justify-content-between" : "justify-content-center"));
        builder.AddAttribute(61, CssScope);

        // The select-all toggle appears only without a cap, because selecting everything could
        // exceed MaxSelectItems.
        if (MaxSelectItems == null)
        {
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "d-flex flex-column");
            builder.AddAttribute(64, CssScope);
            builder.OpenComponent<MpkButtonSimple>(65);
            // Cast to the nullable type, presumably matching the child component's parameter type.
            builder.AddComponentParameter(66, "IconPt", (PtMaterialIcons?)GetAllClickIcon());
            builder.AddComponentParameter(67, "OnClick", EventCallback.Factory.Create(this, OnAllClick));
            builder.AddComponentParameter(68, "Text", GetAllClickText());
            builder.AddComponentParameter(69, "Class", " mx-2");
            builder.AddComponentParameter(70, "UseDefaultStyle", false);
            builder.AddComponentParameter(71, "IsLinkButton", true);
            builder.AddComponentParameter(72, "LinkButtonVerticalOnMobile", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "d-flex flex-row");
        builder.AddAttribute(75, CssScope);
        builder.OpenComponent<MpkButton>(76);
        builder.AddComponentParameter(77, "Text", Lng.ComponentsApp.MyFilesDialog.Button_Select);
        builder.AddComponentParameter(78, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
        builder.AddComponentParameter(79, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCloseClick));
        // Re-evaluated on every render, so the button enables as soon as one file is selected.
        builder.AddComponentParameter(80, "Disabled", !IsAnySelected());
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion

    /// <summary>
    /// Releases the token source created with the component.
    /// </summary>
    public void Dispose()
    {
        cancellationTokenSource.Dispose();
    }
}
