/*
 * Bulk print tools for the prints editor: each handler applies one edit, such as an effect, flip,
 * rotation, full-frame toggle, auto crop or crop restore, to the prints that are neither marked
 * for removal nor disposed, limited to the selected ones when any are selected. Each print with
 * display items gets the operation once per live display item. A print without display items gets
 * one call with null in place of an item. Every handler logs an unexpected exception through
 * SessionService and then rethrows it, so the caller still sees the failure.
 */
using LorlaRa.Client.Interfaces;
using System.Runtime.CompilerServices;

namespace LorlaRa.Client.Pages.Editors;

public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
{
    /// <summary>
    /// Applies the chosen effect to the targeted prints. The same effect value is passed on every
    /// call, so all targeted display items end up with one shared effect.
    /// </summary>
    private async Task OnModalManageAllEffectClick(Effect effect)
    {
        try
        {
            // Prints marked for removal and disposed prints are skipped. When at least one print is
            // selected, only selected prints change; with zero selected, every print changes.
            foreach (var editorItem in EditorData?.Items.Where(x => !x.ToBeRemoved && !x.IsDisposed).Where(x => CurrentSelectedElements > 0 ? x.IsSelected : true))
            {
                // A null or empty DisplayItems list both lead to the else branch. For example, a
                // selected print with two display items, one of them disposed, gets a single
                // OperationEffect call, while a print with no display items gets one call with
                // null.
                if (editorItem.DisplayItems?.Count > 0)
                {
                    foreach (var item in editorItem.DisplayItems)
                    {
                        // Disposed display items are skipped individually; the remaining items of
                        // the same print are still processed.
                        if (item.IsDisposed) continue;
                        editorItem.OperationEffect(item, effect);
                    }
                }
                else
                {
                    // Null stands for the print as a whole when it has nothing displayed, so the
                    // operation still reaches it.
                    editorItem.OperationEffect(null, effect);
                }
            }
        }
        catch (Exception ex)
        {
            // The log entry carries the handler name, and the rethrow keeps the original exception
            // and its stack trace for the caller.
            SessionService.SendLogError(
                $"StandardEditorPrintsPage.OnModalManageAllEffectClick -> throw an unexpected exception", ex, nameof(OnModalManageAllEffectClick));
            throw;
        }
    }

    /// <summary>
    /// Flips the image of every targeted display item, or of the print itself when it has none,
    /// following the same selection and disposal rules as the other handlers.
    /// </summary>
    private async Task OnModalManageAllFlipImageClick()
    {
        try
        {
            foreach (var editorItem in EditorData?.Items.Where(x => !x.ToBeRemoved && !x.IsDisposed).Where(x => CurrentSelectedElements > 0 ? x.IsSelected : true))
            {
                if (editorItem.DisplayItems?.Count > 0)
                {
                    foreach (var item in editorItem.DisplayItems)
                    {
                        if (item.IsDisposed) continue;
                        editorItem.OperationFlipImage(item);
                    }
                }
                else
                {
                    editorItem.OperationFlipImage(null);
                }
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError(
                $"StandardEditorPrintsPage.OnModalManageAllFlipImageClick -> throw an unexpected exception", ex, nameof(OnModalManageAllFlipImageClick));
            throw;
        }
    }

    /// <summary>
    /// Turns full frame off on the targeted prints. Unlike most handlers, it reads EditorData.Items
    /// without a null-conditional operator.
    /// </summary>
    private async Task OnModalManageAllFullFrameOffDivClick()
    {
        try
        {
            foreach (var editorItem in EditorData.Items.Where(x => !x.ToBeRemoved && !x.IsDisposed).Where(x => CurrentSelectedElements > 0 ? x.IsSelected : true))
            {
                if (editorItem.DisplayItems?.Count > 0)
                {
                    foreach (var item in editorItem.DisplayItems)
                    {
                        if (item.IsDisposed) continue;
                        editorItem.OperationFullFrameOffImage(item);
                    }
                }
                else
                {
                    editorItem.OperationFullFrameOffImage(null);
                }
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError(
                $"StandardEditorPrintsPage.OnModalManageAllFullFrameOffDivClick -> throw an unexpected exception", ex, nameof(OnModalManageAllFullFrameOffDivClick));
            throw;
        }
    }

    /// <summary>
    /// Turns full frame on for the targeted prints, using the same iteration pattern as the off
    /// handler.
    /// </summary>
    private async Task OnModalManageAllFullFrameOnDivClick()
    {
        try
        {
            foreach (var editorItem in EditorData.Items.Where(x => !x.ToBeRemoved && !x.IsDisposed).Where(x => CurrentSelectedElements > 0 ? x.IsSelected : true))
            {
                if (editorItem.DisplayItems?.Count > 0)
                {
                    foreach (var item in editorItem.DisplayItems)
                    {
                        if (item.IsDisposed) continue;
                        editorItem.OperationFullFrameOnImage(item);
                    }
                }
                else
                {
                    editorItem.OperationFullFrameOnImage(null);
                }
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError(
                $"StandardEditorPrintsPage.OnModalManageAllFullFrameOnDivClick -> throw an unexpected exception", ex, nameof(OnModalManageAllFullFrameOnDivClick));
            throw;
        }
    }

    /// <summary>
    /// Auto crop first clears full frame and sets the white border to 0. It then restores the
    /// editor's base settings and reapplies what those settings enable. The order matters:
    /// FullFrameEnabled and WhiteBorderEnabled are read only after SetBaseEditor, so they reflect
    /// the base settings rather than the print's earlier state.
    /// </summary>
    private async Task OnModalManageAllAutoCropClick()
    {
        try
        {
            foreach (var editorItem in EditorData?.Items.Where(x => !x.ToBeRemoved && !x.IsDisposed).Where(x => CurrentSelectedElements > 0 ? x.IsSelected : true))
            {
                if (editorItem.DisplayItems?.Count > 0)
                {
                    foreach (var item in editorItem.DisplayItems)
                    {
                        if (item.IsDisposed) continue;
                        // Full frame off and a zero white border run before SetBaseEditor, so no
                        // earlier frame or border remains when the base values are applied.
                        editorItem.OperationFullFrameOffImage(item);
                        editorItem.OperationWhiteBorder(item, 0);
                        // SetBaseEditor acts on the whole print, so it runs once for each live
                        // display item of that print.
                        editorItem.SetBaseEditor();
                        if (editorItem.FullFrameEnabled())
                        {
                            editorItem.OperationFullFrameOffImage(item);
                        }
                        if (editorItem.WhiteBorderEnabled())
                        {
                            // The border comes from GetBaseBorder and is read after SetBaseEditor,
                            // so it is the base border, not the one cleared just above.
                            Border baseBorder = editorItem.GetBaseBorder();
                            await editorItem.OperationWhiteBorder(item, baseBorder);
                        }
                    }
                }
                else
                {
                    // This branch repeats the same reset-then-reapply sequence on the print
                    // itself, passing null where the display item would go.
                    editorItem.OperationFullFrameOffImage(null);
                    editorItem.OperationWhiteBorder(null, 0);
                    editorItem.SetBaseEditor();
                    if (editorItem.FullFrameEnabled())
                    {
                        editorItem.OperationFullFrameOffImage(null);
                    }
                    if (editorItem.WhiteBorderEnabled())
                    {
                        Border baseBorder = editorItem.GetBaseBorder();
                        await editorItem.OperationWhiteBorder(null, baseBorder);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError(
                $"StandardEditorPrintsPage.OnModalManageAllAutoCropClick -> throw an unexpected exception", ex, nameof(OnModalManageAllAutoCropClick));
            throw;
        }
    }

    /// <summary>
    /// Applies OperationRotateCrop to each targeted display item, or once with null for a print
    /// that has no display items.
    /// </summary>
    private async Task OnModalManageAllRotateCropClick()
    {
        try
        {
            foreach (var editorItem in EditorData?.Items.Where(x => !x.ToBeRemoved && !x.IsDisposed).Where(x => CurrentSelectedElements > 0 ? x.IsSelected : true))
            {
                if (editorItem.DisplayItems?.Count > 0)
                {
                    foreach (var item in editorItem.DisplayItems)
                    {
                        if (item.IsDisposed) continue;
                        editorItem.OperationRotateCrop(item);
                    }
                }
                else
                {
                    editorItem.OperationRotateCrop(null);
                }
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError(
                $"StandardEditorPrintsPage.OnModalManageAllRotateCropClick -> throw an unexpected exception", ex, nameof(OnModalManageAllRotateCropClick));
            throw;
        }
    }

    /// <summary>
    /// Rotates the targeted images left, one call per live display item or one null call per print
    /// without items. Clicking again applies another rotation.
    /// </summary>
    private async Task OnModalManageAllRotateLeftImageClick()
    {
        try
        {
            foreach (var editorItem in EditorData?.Items.Where(x => !x.ToBeRemoved && !x.IsDisposed).Where(x => CurrentSelectedElements > 0 ? x.IsSelected : true))
            {
                if (editorItem.DisplayItems?.Count > 0)
                {
                    foreach (var item in editorItem.DisplayItems)
                    {
                        if (item.IsDisposed) continue;
                        editorItem.OperationRotateLeftImage(item);
                    }
                }
                else
                {
                    editorItem.OperationRotateLeftImage(null);
                }
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError(
                $"StandardEditorPrintsPage.OnModalManageAllRotateLeftImageClick -> throw an unexpected exception", ex, nameof(OnModalManageAllRotateLeftImageClick));
            throw;
        }
    }

    /// <summary>
    /// Gives every print, or only the selected ones, the crop its product starts with.
    /// </summary>
    private async Task OnModalManageAllRestoreOriginalCropClick()
    {
        try
        {
            foreach (var editorItem in EditorData?.Items.Where(x => !x.ToBeRemoved && !x.IsDisposed).Where(x => CurrentSelectedElements > 0 ? x.IsSelected : true))
            {
                // The crop is set on the print itself, not per display item, so a print's display
                // items are not enumerated here and disposed ones are not checked.
                editorItem.Crop = editorItem.GetBaseCrop();
                // Refreshes the display items after the crop change so the new crop becomes
                // visible.
                editorItem.DisplayItemsRefreshUi();
            }
        }
        catch (Exception ex)
        {
            SessionService.SendLogError(
                $"StandardEditorPrintsPage.OnModalManageAllRestoreOriginalCropClick -> throw an unexpected exception", ex, nameof(OnModalManageAllRestoreOriginalCropClick));
            throw;
        }
    }
}
