/*
 * Maps many editor routes to one Blazor page and, in this part, assigns files picked on the device
 * to the editor's empty item slots, opens the full presenter for an item, cancels selection mode
 * and releases resources on disposal. InitializeNativeFiles reads HandleNativeFiles, trims the
 * list to the file and selection limits, then fills slots that have no Photo, starting at
 * CurrentManageItem or at the first item. CurrentManageItem and SelectionImageLimit are shared
 * state: FullPresenterModalShow sets CurrentManageItem, and the file import reads it and may clear
 * it. Disposal cancels the shared CancellationTokenSource, then disposes croppers and thumbnail
 * blob URLs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Pages.Editors.Components;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Client.Extensions;
using MelnoLia.CosmosDb.Model.MelnoLia;
using String = System.String;
using LorlaRa.Client.Interfaces;
using File = System.IO.File;

namespace LorlaRa.Client.Pages.Editors;

/// <summary>
/// Standard editor page for all services/products.
/// </summary>
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/pp")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/tc")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyOrder")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyDevice")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyDevice/Album")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/AddFrom/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyOrder")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyDevice")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyDevice/Album")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice/Album")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FullView/AddFrom/MyDevice/Album/{NativeModalPhotoSelectAlbumIndex:int}")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/Error")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/FileAccessError")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/TransformationInfo")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/PrintsManageAll")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/DeleteAllQuestion")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/PrintsManageAll/DeleteAllQuestion")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/PrintsManageAll/TransformationInfo")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/Validation")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/Options")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/file-info")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/pp")]
[Route("{ConfigParameter}/ea/{ProductFriendlyId:int}/tc")]
public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
{


    // Attaches each selected file to an editor item that has no Photo yet, logging every step
    // under one log item that is added to UploadLog. It stops early if the shared token was
    // cancelled during UI preparation or during assignment.
    protected override async Task InitializeNativeFiles()
    {
        var logItem = new PtLogItem("Initialize files - Web", PtLogLevel.Info).SetSource($"{nameof(StandardEditorAdvancePage)}.{nameof(InitializeNativeFiles)}");
        UploadLog.AddInnerItem(logItem);
        try
        {
            // The file list is read once here, so every later step works on the same collection.
            var nativeFiles = HandleNativeFiles;
            await ManageUiState(State.Prepare);

            //Intentional cancellation
            if (CancellationTokenSource.IsCancellationRequested)
            {
                logItem.AddStep("User cancel operation");
                return;
            }

            List<Photo> filesToUpload;
            // When the product accepts only one file, only the first selected file is kept.
            if (nativeFiles.Count > 1 && MaxFilesToSend == 1)
            {
                filesToUpload = nativeFiles.Take(1).ToList();
            }
            else
            {
                filesToUpload = nativeFiles.ToList();
            }

            // Existing photos lose their web and native file handles before the new files are
            // assigned.
            foreach (var item in EditorData.Items)
            {
                if (item.Photo != null)
                {
                    item.Photo.WebFileHandle = null;
                    item.Photo.NativeFileHandle = null;
                }
            }
            

            // A targeted item with a limit of 0 is treated as a limit of 1, so the Take below
            // keeps one file instead of none.
            if (CurrentManageItem is not null && SelectionImageLimit == 0)
            {
                SelectionImageLimit = 1;
            }

            var emptySpots = EditorData.Items.Count(x => x.Photo == null);
            // With a limit above 1 the cap is the number of empty slots; otherwise it is the limit
            // itself. Example: limit 5, 3 empty slots, 4 files gives 3 files; limit 1 gives 1 file
            // whatever the slot count.
            filesToUpload = filesToUpload.Take(SelectionImageLimit > 1 ? emptySpots : SelectionImageLimit).ToList();

            // Searching starts just after the targeted item. If that item is not in the list,
            // IndexOf returns -1 and the search starts at 0.
            var indexToNextUpload = CurrentManageItem is not null ? EditorData.Items.IndexOf(CurrentManageItem) + 1 : 0;

            logItem.AddStep("Initialize - Start");
            EditorStandardItem tempItem = null;
            foreach (var photo in filesToUpload)
            {
                //empty spot
                if (CurrentManageItem is not null)
                {
                    // The first file goes to the targeted item. Except in a single-item editor,
                    // the target is then cleared so later files go through the forward search.
                    tempItem = CurrentManageItem;

                    if (EditorDataItemsCount != 1)
                    {
                        CurrentManageItem = null;
                    }
                }
                else if (indexToNextUpload <= EditorDataItemsCount - 1)
                {
                    // Scans forward for the next slot without a Photo and moves the cursor past
                    // it. If none is found, tempItem is left on the last scanned item, which has a
                    // Photo and is skipped below.
                    for (var i = indexToNextUpload; i < EditorData.Items.Count; i++)
                    {
                        tempItem = EditorData.Items[i];
                        if (tempItem.Photo == null)
                        {
                            indexToNextUpload = i + 1;
                            break;
                        }
                    }
                }


                // tempItem is still null only when no branch above ever set it, for example when
                // the cursor starts beyond the last item.
                if (tempItem == null)
                {
                    continue;
                }


                // Filled slots are never overwritten; this also skips an item kept over from an
                // earlier iteration when no new slot was found.
                if (tempItem?.Photo != null)
                {
                    continue;
                }


                // Each newly filled slot starts with a fresh crop state before the file is
                // attached.
                tempItem.CropInfo = new CropInfo();

                tempItem.SetAdvanceEditor(JsRuntime, ProductShop, EditorData.EditorTypes, CancellationTokenSource, SessionService, false);
                tempItem.SetNativeBrowserFile(photo, logItem);

                // A single-item editor re-renders after each file, instead of waiting for the
                // single refresh after the loop.
                if (EditorDataItemsCount == 1)
                {
                    await this.InvokeAsync(StateHasChanged);
                }
            }

            logItem.AddStep("Initialize - End");

            EditorData.RefreshItemsUi();

            //Intentional cancellation
            if (CancellationTokenSource.IsCancellationRequested)
            {
                logItem.AddStep("User cancel operation");
                return;
            }
        }
        catch (Exception exception)
        {
            // The log item is switched to error with the exception attached, and the exception is
            // rethrown so the caller still sees the failure.
            logItem.SwitchTo(PtLogLevel.Error, "Unexpected exception", exception);
            throw;
        }
    }


    // Empty override: this page does no server processing step.
    protected override async Task ServerProcessing()
    {
    }

    // Empty override: hiding the manage-all modal triggers nothing on this page.
    protected override async Task OnModalManageAllHide(bool invokeNativeBack = true)
    {
    }

    private bool SinglePhotoProductAndNonPhotoLoaded { get; set; }

    // Acts only when no modal is open. It records the item as CurrentManageItem, so a following
    // file import fills that item first, and sets CurrentOption if one was given. The base call
    // does not receive the option.
    protected override async Task FullPresenterModalShow(EditorStandardItem item, StandardEditorPhotoOptionsPresenter.EditorOption? editorOption = null)
    {
        try
        {
            if (CurrentModal == ModalViews.None)
            {
                if (editorOption is not null)
                {
                    CurrentOption = editorOption.Value;
                }

                CurrentManageItem = item;
                await base.FullPresenterModalShow(item);
            }
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Editor advance - FullPresenterModalShow - Error", SessionService,
                    $"{nameof(StandardEditorAdvancePage)}.{nameof(FullPresenterModalShow)}")
                .Error("Unexpected exception - FullPresenterModalShow", e, nameof(FullPresenterModalShow))
                .Send();
            throw;
        }
    }

    // Item targeted by the next file import; set when the full presenter opens and cleared during
    // import once multiple items exist.
    public EditorStandardItem CurrentManageItem { get; set; }
    // Upper bound on how many files one import assigns; 0 with no targeted item means no file is
    // assigned.
    public int SelectionImageLimit { get; set; }

    // Closes the selection view, then goes back one native navigation step. The two branches
    // differ only in the label passed for a single-item versus a multi-item editor.
    private async Task SelectionModeCancel()
    {
        try
        {
        await OnModalSelectionModeViewHide();


        if (EditorDataItemsCount == 1)
        {
            await NavigationService.NativeBack("StandardEditorBasePage.SelectionModeCancel_1", 1);
        }
        else
        {
            await NavigationService.NativeBack("StandardEditorBasePage.SelectionModeCancel_2", 1);
        }
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Editor advance - SelectionModeCancel - Error", SessionService,
                    $"{nameof(StandardEditorAdvancePage)}.{nameof(SelectionModeCancel)}")
                .Error("Unexpected exception - SelectionModeCancel", e, nameof(SelectionModeCancel))
                .Send();
            throw;
        }
    }





    // Marks the page disposed before base disposal, then cancels pending work that observes the
    // shared token.
    public override void Dispose()
    {
        IsDisposed = true;
        base.Dispose();

        // The null-conditional check skips a missing token, and a token that is already cancelled
        // is not cancelled again.
        if (CancellationTokenSource?.IsCancellationRequested == false)
        {
            CancellationTokenSource.Cancel(false);
        }
    }

    // Cancels pending work first, restores the main layout's top area, runs base disposal, then
    // frees per-item resources. Any failure is logged and rethrown.
    public override async ValueTask DisposeAsync()
    {
        try
        {
            IsDisposed = true;

            if (CancellationTokenSource?.IsCancellationRequested == false)
            {
                CancellationTokenSource.Cancel(false);
            }


            SessionService.ReferenceMainLayout.DisplayTop = true;
            SessionService.ReferenceMainLayout.Refresh();
            await base.DisposeAsync();

            if (EditorData != null)
            {
                foreach (var printsPresenterModel in EditorData.Items)
                {
                    for (int i = 0; i < printsPresenterModel.DisplayItems.Count; i++)
                    {
                        var displayItem = printsPresenterModel.DisplayItems[i];
                        // The property pattern matches only a non-null cropper that is initialized
                        // and not yet disposed; the reference is cleared afterwards so it cannot
                        // be disposed twice.
                        if (displayItem.Cropper is { IsInitialized: true, IsDisposed: false })
                        {
                            await displayItem.Cropper.DisposeAsync();
                            displayItem.Cropper = null;
                        }
                    }


                    // Thumbnail blob URLs are kept when the order is being added to the basket;
                    // otherwise each non-empty one is removed through the JS service.
                    if (IsOrderAddToBasket == false && printsPresenterModel.Photo != null &&
                        string.IsNullOrEmpty(printsPresenterModel.Photo.FileThumbnailBlobUrl) == false)
                    {
                        try
                        {
                            //Clear file blob data url
                            await this.EditorsJsService.RemoveBlob(printsPresenterModel.Photo.FileThumbnailBlobUrl);

                            // The native blob is cleared only for photos that still hold a native
                            // file handle.
                            if (printsPresenterModel.Photo.NativeFileHandle != null)
                            {
                                printsPresenterModel.Photo.ClearNativeBlob();
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Editor advance - DisposeAsync - Error", SessionService,
                    $"{nameof(StandardEditorAdvancePage)}.{nameof(DisposeAsync)}")
                .Error("Unexpected exception - DisposeAsync", e, nameof(DisposeAsync))
                .Send();
            throw;
        }
    }
}
