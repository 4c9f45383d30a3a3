/*
 * Prepares natively picked photos for upload in the advanced editor, or re-arms the previous batch
 * when retrying. PrepareNativeUpload filters the native files by extension, clears the item being
 * managed, closes the selector modal and steps back in navigation, and resets the upload counters
 * and the shared cancellation token source. A retry returns failed or cancelled items to a
 * pre-upload state, while a fresh run drops old file handles, blob URLs and cancelled items, then
 * initializes the new files. Both paths finish by loading thumbnails. Errors end in UploadFinish
 * unless the page is disposed.
 */
using LorlaRa.Shared;
using static LorlaRa.Shared.Localization.SectionsApp.ShopSectionApp;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using Radzen;
using System.IO.Compression;
using LorlaRa.Client.Interfaces;
using Microsoft.AspNetCore.Components.Forms;
using MelnoLia.CosmosDb.Model;
using Microsoft.AspNetCore.WebUtilities;

namespace LorlaRa.Client.Pages.Editors;

/// <summary>
/// StandardEditorAdvancePage
/// </summary>
public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
{

    #region "Protected"

    /// <summary>
    /// When isTryAgain is true, the method reuses the existing items and HandleNativeFiles may be
    /// null. Otherwise the new files replace what is in the editor. IsPreparing is reset in the
    /// finally block, so the early returns also clear it.
    /// </summary>
    protected override async Task PrepareNativeUpload(
        bool isTryAgain
        )
    {
        /*KEEP, BECAUSE WHEN IS TRY AGAIN AND FROM NATIVE, IS CALLING AGAIN*/
        IsPreparing = true;
        // Renders the preparing state before any work starts, and the short delay lets that render
        // happen.
        await InvokeAsync(StateHasChanged);
        await Task.Delay(2);
        UploadLogCreate();
        var logNativeFiles = new PtLogItem("Prepare upload - Native").SetSource("StandardEditorAdvancePage.PrepareNativeUpload").AddParam("IsTryAgain", isTryAgain.ToString()).AddParam("Files", HandleNativeFiles?.Count.ToString());
        try
        {
            UploadLog.AddInnerItem(logNativeFiles);

            // A fresh run with no files is logged as a warning and stops. A retry may continue
            // with no new files.
            if (HandleNativeFiles == null && !isTryAgain)
            {
                logNativeFiles.SwitchTo(PtLogLevel.Warning, "Args can't be null");
                return;
            }

            if (EditorData == null)
            {
                logNativeFiles.SwitchTo(PtLogLevel.Error, "EditorData can't be null");
                return;
            }

            if (HandleNativeFiles != null)
            {
                // Keeps files with no name, files with no extension, and files whose lower-cased
                // extension is supported. For example, "a.JPG" is checked as ".jpg", and "scan" is
                // kept.
                var files = HandleNativeFiles.Where(x => string.IsNullOrWhiteSpace(x.Name) || string.IsNullOrWhiteSpace(Path.GetExtension(x.Name)) || AppEnvironment.SupportedImageFormat.Contains(Path.GetExtension(x.Name).ToLower())).ToList();

                // If every file is filtered out, the method returns without a log step and leaves
                // HandleNativeFiles unfiltered.
                if (files.Count == 0)
                {
                    return;
                }

                HandleNativeFiles = new List<Photo>(files);
            }
            LastUploadSource = LastUploadSources.Native;

            if (CurrentManageItem != null)
            {
                // The UId of the managed item is saved before its data is cleared.
                FullPresenterItemUId = CurrentManageItem.UId;
                await CurrentManageItem.ClearData(); //here, hs to be done the full cancel of all possible modules to prevent prepare antoher things while crops or events are not important if is canceled
            }

            await InvokeAsync(StateHasChanged);

            await Task.Delay(10);

            // For an unregistered user, uploading files counts as accepting the system consents.
            if (SessionService.User?.IsNotRegisteredUser == true) SessionService.User.HasTempUserAcceptedSystemConsentsByFileUploads = true;

            if (isTryAgain)
            {
                await OnModalSelectionModeViewHide();
            }
            else
            {
                await ManageUiState(StandardEditorBasePage.State.Prepare);

                var currentUrl = await BrowserHelperService.GetCurrentUrl();

                // If the selector modal was opened over the full presenter, whether the browser
                // URL or the navigation URI shows its postfix, the method goes back two history
                // steps. From the plain selector, it hides the modal and goes back one step.
                if (CurrentModal == ModalViews.SelectorChoose && (currentUrl.Contains(GetPostfix(ModalViews.FullPresenter), StringComparison.InvariantCultureIgnoreCase) || NavigationService.Uri.Contains(GetPostfix(ModalViews.FullPresenter), StringComparison.InvariantCultureIgnoreCase)))
                {
                    CurrentModal = ModalViews.None;
                    await NavigationService.NativeBack("StandardEditorPrintsPage.PrepareNativeUpload_2", 2);
                }
                else if (CurrentModal == ModalViews.SelectorChoose)
                {
                    await OnModalSelectionModeViewHide();
                    await NavigationService.NativeBack("StandardEditorAdvancePage.PrepareNativeUpload_1", 1);
                }

                await InvokeAsync(StateHasChanged);

                await Task.Delay(10);
            }

            SinglePhotoProductAndNonPhotoLoaded = false;

            CurrentThumbnailsFilesToUpload = 0;
            CurrentThumbnailsFilesUploading = 0;

            CurrentFilesToUpload = 0;
            CurrentFilesUploading = 0;

            var isCanceledReset = false;

            // A cancelled source that cannot be reset is replaced. isCanceledReset then lets
            // retried items pick up the new shared source.
            if (CancellationTokenSource.IsCancellationRequested)
            {
                if (CancellationTokenSource.TryReset() == false)
                {
                    isCanceledReset = true;
                    CancellationTokenSource = new CancellationTokenSource();
                }
            }

            // The limit applies only to fresh runs, and it is skipped when MaxFilesToSend is 1.
            // With a limit of 50 and 51 files, the error modal is shown and closing it runs
            // UploadFinish.
            if (!isTryAgain && HandleNativeFiles?.Count > MaxFilesToSend && MaxFilesToSend != 1)
            {
                logNativeFiles.AddStep("Files limit reached", $"Max files to send: {MaxFilesToSend}");

                await OnModalErrorMessageShow(Lng.ShopApp.EditorMultiProductPage.Notification_FileLimitTitle, string.Format(Lng.ShopApp.EditorMultiProductPage.Notification_FileLimitDetails, MaxFilesToSend), customAction: EventCallback.Factory.Create(this, UploadFinish));
                return;
            }

            foreach (var item in EditorData.Items)
            {
                item.HasFileAccessError = false;
            }

            // On a retry, each photo not yet on the server that errored or was cancelled goes back
            // to SuccessUploadThumbnail if it already has a thumbnail blob, and to UploadPrepare
            // if it does not. The web-handle check and the native-handle check apply the same
            // rule.
            if (isTryAgain)
            {
                foreach (var item in EditorData.Items)
                {
                    if (item.Photo != null)
                    {
                        if (item.Photo.State != OrderResourcePhotoStates.OnServer && (item.Photo.IsUploadError || item.Photo.IsUploadCancelled || item.CancellationTokenSource.IsCancellationRequested) && item.Photo.WebFileHandle != null)
                        {
                            item.DisplayItemsChange(!string.IsNullOrEmpty(item.Photo.FileThumbnailBlobUrl) ? OrderResourcePhotoStates.SuccessUploadThumbnail : OrderResourcePhotoStates.UploadPrepare);
                        }

                        if (item.Photo.State != OrderResourcePhotoStates.OnServer && (item.Photo.IsUploadError || item.Photo.IsUploadCancelled || item.CancellationTokenSource.IsCancellationRequested) && item.Photo.NativeFileHandle != null)
                        {
                            item.DisplayItemsChange(!string.IsNullOrEmpty(item.Photo.FileThumbnailBlobUrl) ? OrderResourcePhotoStates.SuccessUploadThumbnail : OrderResourcePhotoStates.UploadPrepare);
                        }

                        // A native photo not yet on storage gets a usable token source again,
                        // either by reset or by replacement. It is tied to the new shared source
                        // when that source was replaced.
                        if (item.Photo.State != OrderResourcePhotoStates.OnStorage && item.Photo.NativeFileHandle != null)
                        {
                            if (item.Photo.CancellationTokenSource.IsCancellationRequested && !item.Photo.CancellationTokenSource.TryReset()) item.Photo.CancellationTokenSource = new CancellationTokenSource();
                            if (isCanceledReset) item.SetCancellationTokenSource(CancellationTokenSource);
                        }
                    }
                }

                logNativeFiles.AddStep("Manage items after cancelled");
            }
            else
            {
                foreach (var item in EditorData.Items)
                {
                    // A fresh run revokes each old thumbnail blob URL and drops the file handles,
                    // so earlier files are not uploaded again.
                    if (item.Photo != null)
                    {
                        if (item.Photo.WebFileHandle != null)
                        {
                            if (!string.IsNullOrEmpty(item.Photo.FileThumbnailBlobUrl)) await EditorsJsService.RemoveBlob(item.Photo.FileThumbnailBlobUrl);
                            item.Photo.WebFileHandle = null;
                        }

                        if (item.Photo.NativeFileHandle != null)
                        {
                            if (!string.IsNullOrEmpty(item.Photo.FileThumbnailBlobUrl)) await EditorsJsService.RemoveBlob(item.Photo.FileThumbnailBlobUrl);
                            if (item.Photo.NativeFileHandle != null) item.Photo.ClearNativeBlob();
                            item.Photo.NativeFileHandle = null;
                        }

                        // Cancelled photos are removed along with their display items. A cropper
                        // is disposed only if it was initialized and not already disposed.
                        if (item.Photo.State == OrderResourcePhotoStates.Cancelled)
                        {
                            item.Photo = null;

                            foreach (var ditem in item.DisplayItems)
                            {
                                if (ditem.Cropper != null && ditem.Cropper.IsInitialized && !ditem.Cropper.IsDisposed) await ditem.Cropper.DisposeAsync(); //only if this editor had go into edition mode
                                ditem.Cropper = null;
                            }
                            item.DisplayItems.Clear();
                        }
                    }

                }

                logNativeFiles.AddStep("Clear cancelled items");
                await OnStateHasChanged();
            }

            // The item UI is refreshed after the item states have changed on either path.
            EditorData.RefreshItemsUi();

            if (!isTryAgain)
            {
                logNativeFiles.AddStep("Initialize files - start");
                // Only fresh runs create items from the native files, because a retry works on the
                // items that already exist.
                await InitializeNativeFiles();
                logNativeFiles.AddStep("Initialize files - end");
            }

            // Preparing ends before thumbnails load, so the editor can show them as they arrive.
            IsPreparing = false;
            await InvokeAsync(StateHasChanged);

            logNativeFiles.AddStep("Load thumbnails - start");
            await LoadThumbnails();
            logNativeFiles.AddStep("Load thumbnails - end");
        }
        catch (Exception e)
        {
            IsPreparing = false;

            // A cancellation ends quietly. Any other exception is logged and shown to the user.
            if (e is not OperationCanceledException)
            {
                logNativeFiles.SwitchTo(PtLogLevel.Warning, "Unexpected exception", e);
                await OnModalErrorMessageShow(Lng.ShopApp.EditorMultiProductPage.Notification_FileUploadTitle, Lng.ShopApp.EditorMultiProductPage.Notification_FileUploadDetails);
            }

            // A disposed page skips UploadFinish.
            if (IsDisposed) return;

            logNativeFiles.AddStep("Upload finish - start");
            await UploadFinish();
            logNativeFiles.AddStep("Upload finish - end");
        }
        finally
        {
            IsPreparing = false;
        }

    }

    #endregion
}
