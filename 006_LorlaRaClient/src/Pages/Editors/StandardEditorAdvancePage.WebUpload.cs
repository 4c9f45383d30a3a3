/*
 * Prepares a browser-input upload for the advanced editor. It keeps only picked files whose
 * extension is in AppEnvironment.SupportedImageFormat, or whose name or extension is blank. It
 * then resets counters and the session cancellation token, and either releases old per-item photo
 * handles (fresh upload) or rewinds failed items to a resumable state (retry). Finally it
 * initializes the files and loads thumbnails. Each stage is recorded as a step on a log item
 * attached to UploadLog, and IsPreparing plus explicit re-renders drive the UI. The finally block
 * clears IsPreparing whatever the outcome.
 */
using System.Threading.Tasks;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using LorlaRa.Shared;
using static LorlaRa.Shared.Localization.SectionsApp.ShopSectionApp;
using System.Linq;
using System;

namespace LorlaRa.Client.Pages.Editors;

//================================================================
// StandardEditorAdvancePage
//
public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
{
    // PrepareWebUpload
    //
    // Prepare web upload
    //
    protected override async ValueTask PrepareWebUpload(bool isTryAgain)
    {
        // Switch page state 
        IsPreparing = true;

        // Render UI
        await InvokeAsync(StateHasChanged);

        // Little delay before triggget js file uploads - Native apps need time
        await Task.Delay(2);

        // Start Ui state logging
        UploadLogCreate();

        // Add start
        var ptLog = new PtLogItem("Prepare upload - Web", PtLogLevel.Info)
            .SetSource(nameof(StandardEditorAdvancePage) + "." + nameof(PrepareWebUpload))
            .AddParam("IsTryAgain", isTryAgain.ToString())
            .AddParam("Files", HandleWebFiles?.FileCount.ToString());

        // Process steps
        try
        {
            //Add root step
            UploadLog.AddInnerItem(ptLog);

            // Check
            if (HandleWebFiles == null && !isTryAgain)
            {
                // A fresh upload needs picked files, but a retry may run without them because it
                // works only on the items already held in EditorData.
                ptLog.SwitchTo(PtLogLevel.Warning, "Args can't be null");
                return;
            }

            // Check
            if (EditorData == null)
            {
                ptLog.SwitchTo(PtLogLevel.Error, "EditorData can't be null");
                return;
            }

            // Free
            if (HandleWebFiles != null)
            {
                // Filter files for only allowed extensions  
                var fileAllowed = HandleWebFiles.GetMultipleFiles(HandleWebFiles.FileCount)
                    .Where(x => string.IsNullOrWhiteSpace(x.Name) ||
                            string.IsNullOrWhiteSpace(Path.GetExtension(x.Name)) ||
                            AppEnvironment.SupportedImageFormat.Contains(Path.GetExtension(x.Name).ToLower()))
                    .ToList();

                // Check
                if (fileAllowed.Count == 0)
                    return;

                // Replace
                HandleWebFiles = new InputFileChangeEventArgs(fileAllowed);
            }

            // If filtering leaves no files, the method returns before reaching this point, so the
            // source is recorded only when there is something to upload.
            LastUploadSource = LastUploadSources.WebInput;

            // Free
            if (CurrentManageItem != null)
            {
                FullPresenterItemUId = CurrentManageItem.UId;
                await CurrentManageItem!.ClearData();
            }

            // Render UI
            await InvokeAsync(StateHasChanged);
            // The short pause after requesting a render gives the UI a moment to update before
            // modal and navigation changes begin.
            await Task.Delay(10);

            // Files uploaded by an unregistered user mark that user as having accepted the system
            // consents.
            if ((SessionService.User?.IsNotRegisteredUser ?? false))
                SessionService.User.HasTempUserAcceptedSystemConsentsByFileUploads = true;

            // Manage components and state
            if (isTryAgain)
            {
                // Close modal if exists
                await OnModalSelectionModeViewHide();
            }
            else
            {
                // Preview
                await ManageUiState(State.Prepare);

                // URL
                string url = await BrowserHelperService.GetCurrentUrl();

                // Close modal if exists
                if (CurrentModal == ModalViews.SelectorChoose &&
                    (url.Contains(GetPostfix(ModalViews.FullPresenter), StringComparison.InvariantCultureIgnoreCase) ||
                       (NavigationService.Uri.Contains(GetPostfix(ModalViews.FullPresenter), StringComparison.InvariantCultureIgnoreCase))))
                {
                    // The chooser is open and either the browser URL or the navigation URI carries
                    // the full-presenter postfix, so two history entries are popped instead of
                    // one.
                    CurrentModal = ModalViews.None;
                    await NavigationService.NativeBack($"{nameof(StandardEditorPrintsPage)}.{nameof(PrepareWebUpload)}_2", 2);
                }
                else if (CurrentModal == ModalViews.SelectorChoose)
                {
                    // Only the chooser is open here: it is hidden and a single back step is taken.
                    await OnModalSelectionModeViewHide();
                    await NavigationService.NativeBack($"{nameof(StandardEditorAdvancePage)}.{nameof(PrepareWebUpload)}_1", 1);
                }

                // Render UI
                await InvokeAsync(StateHasChanged);
                await Task.Delay(10);
            }




            // Clear native files
            SinglePhotoProductAndNonPhotoLoaded = false;

            // Init
            CurrentThumbnailsFilesToUpload = 0;
            CurrentThumbnailsFilesUploading = 0;

            // Init
            CurrentFilesToUpload = 0;
            CurrentFilesUploading = 0;

            // Check the cancellation state
            bool tokenCancelled = false;
            // A session token cancelled by an earlier run is reused when TryReset succeeds. When
            // it fails, a new source replaces it and tokenCancelled is set, so the retry branch
            // below can hand the new token to items still holding the cancelled one.
            if (CancellationTokenSource.IsCancellationRequested)
            {
                if (!CancellationTokenSource.TryReset())
                {
                    tokenCancelled = true;
                    CancellationTokenSource = new CancellationTokenSource();
                }
            }

            // Check
            if (!isTryAgain && (HandleWebFiles?.FileCount > MaxFilesToSend && MaxFilesToSend != 1))
            {
                // The limit applies only to fresh uploads and is skipped when MaxFilesToSend is 1.
                // For example, with a maximum of 20, picking 25 files logs this step, shows the
                // limit message with UploadFinish passed as its callback, and returns. When
                // HandleWebFiles is null, the lifted comparison is false.
                ptLog!.AddStep("Files limit reached", $"Max files to send: {MaxFilesToSend}");
                await OnModalErrorMessageShow(Lng.ShopApp.EditorMultiProductPage.Notification_FileLimitTitle, string.Format(Lng.ShopApp.EditorMultiProductPage.Notification_FileLimitDetails, MaxFilesToSend), null, EventCallback.Factory.Create(this, UploadFinish));
                return;
            }

            // ------------------------------------------------------------
            // Libera el acceso anterior de archivos en nativo a canceladas
            // ------------------------------------------------------------

            // Session - Clear cancelled items
            foreach (var item in EditorData!.Items)
                item.HasFileAccessError = false;

            // Check
            if (!isTryAgain)
            {
                // On a fresh upload, each item drops its previous web or native file handle, and
                // its thumbnail blob URL is passed to RemoveBlob first, so the new selection
                // starts without stale handles.
                foreach (var item in EditorData.Items)
                {
                    if (item.Photo == null)
                        continue;

                    if (item.Photo.WebFileHandle != null)
                    {
                        if (!String.IsNullOrEmpty(item.Photo.FileThumbnailBlobUrl))
                            await EditorsJsService.RemoveBlob(item.Photo.FileThumbnailBlobUrl);

                        item.Photo.WebFileHandle = null;
                    }

                    if (item.Photo.NativeFileHandle != null)
                    {
                        if (!String.IsNullOrEmpty(item.Photo.FileThumbnailBlobUrl))
                            await EditorsJsService.RemoveBlob(item.Photo.FileThumbnailBlobUrl);

                        if (item.Photo.NativeFileHandle != null)
                            item.Photo.ClearNativeBlob();

                        item.Photo.NativeFileHandle = null;
                    }

                    // Cancelled photos are detached entirely. Every cropper that is initialized
                    // and not yet disposed is disposed before the display item list is emptied, so
                    // no live cropper is left orphaned.
                    if (item.Photo.State == OrderResourcePhotoStates.Cancelled)
                    {
                        item.Photo = null;

                        foreach (var displayItem in item.DisplayItems)
                        {
                            // Check
                            if (displayItem.Cropper != null && displayItem.Cropper.IsInitialized && !displayItem.Cropper.IsDisposed)
                                await displayItem.Cropper.DisposeAsync();

                            // Clear
                            displayItem.Cropper = null;
                        }

                        item.DisplayItems.Clear();
                    }
                }

                // Session - Manage items after cancelled
                ptLog!.AddStep("Clear cancelled items");
                // Re-render after the session items were cleaned, before RefreshItemsUi and file
                // initialization.
                await OnStateHasChanged();
            }
            else
            { 

                // On retry, a photo that failed, was cancelled, or whose item token is cancelled
                // is rewound. It goes to UploadPrepare when no thumbnail blob URL exists, or to
                // SuccessUploadThumbnail when one does, so the next pass resumes at the right
                // stage. Deleted photos are left untouched.
                foreach (var item in EditorData!.Items)
                {
                    if (item.Photo != null)
                    {
                        if (item.Photo.State != OrderResourcePhotoStates.Deleted)
                            if (item.Photo.IsUploadError || item.Photo.IsUploadCancelled || item.CancellationTokenSource.IsCancellationRequested)
                                if (item.Photo.WebFileHandle != null)
                                    if (string.IsNullOrEmpty(item.Photo.FileThumbnailBlobUrl))
                                        item.DisplayItemsChange(OrderResourcePhotoStates.UploadPrepare);
                                    else
                                        item.DisplayItemsChange(OrderResourcePhotoStates.SuccessUploadThumbnail);

                        // For native handles, the photo's own State is set as well as the display
                        // items' state, whereas the web-handle block above changes only the
                        // display items.
                        if (item.Photo.State != OrderResourcePhotoStates.Deleted)
                            if (item.Photo.IsUploadError || item.Photo.IsUploadCancelled || item.CancellationTokenSource.IsCancellationRequested)
                                if (item.Photo.NativeFileHandle != null)
                                    if (string.IsNullOrEmpty(item.Photo.FileThumbnailBlobUrl))
                                    {
                                        item.Photo.State = OrderResourcePhotoStates.UploadPrepare;
                                        item.DisplayItemsChange(OrderResourcePhotoStates.UploadPrepare);
                                    }
                                    else
                                    {
                                        item.Photo.State = OrderResourcePhotoStates.SuccessUploadThumbnail;
                                        item.DisplayItemsChange(OrderResourcePhotoStates.SuccessUploadThumbnail);
                                    }

                        // Web photos not yet on the server get a usable photo token: it is reset,
                        // or replaced when reset fails. If the session token was replaced above,
                        // the item is switched to the new session source.
                        if (item.Photo.State != OrderResourcePhotoStates.OnServer && item.Photo.WebFileHandle != null)
                        {
                            // Photo - Check the cancellation state
                            if (item.Photo.CancellationTokenSource.IsCancellationRequested && !item.Photo.CancellationTokenSource.TryReset())
                                item.Photo.CancellationTokenSource = new CancellationTokenSource();

                            // Photo - Replace with new token due session token is cancelled
                            if (tokenCancelled)
                                item.SetCancellationTokenSource(CancellationTokenSource);
                        }
                    }
                }

                // Session - Manage items after cancelled
                ptLog!.AddStep("Manage items after cancelled");
            }

            // States
            EditorData.RefreshItemsUi();

            // Check
            if (!isTryAgain)
            {
                // Files - Initialize
                ptLog!.AddStep("Initialize files - start");
                // Only a fresh upload initializes files from HandleWebFiles. A retry reuses the
                // photos already attached to the items.
                await InitializeWebFiles();
                ptLog!.AddStep("Initialize files - end");
            }

            // Finish
            IsPreparing = false;

            // Render UI
            await InvokeAsync(StateHasChanged);

            // Load
            ptLog!.AddStep("Load thumbnails - start");
            // Thumbnails load on both paths, after IsPreparing is cleared and the UI is rendered.
            await LoadThumbnails();
            ptLog!.AddStep("Load thumbnails - end");
        }
        catch (Exception ex)
        {
            IsPreparing = false;

            // Check
            if (ex is not OperationCanceledException)
            {
                // An OperationCanceledException is treated as an expected stop: it is neither
                // logged as a warning nor shown to the user.
                ptLog.SwitchTo(PtLogLevel.Warning, "Unexpected exception", ex);

                // Message
                await OnModalErrorMessageShow(Lng.ShopApp.EditorMultiProductPage.Notification_FileUploadTitle, Lng.ShopApp.EditorMultiProductPage.Notification_FileUploadDetails);
            }

            // When the page is already disposed, the finishing step is skipped.
            if (IsDisposed)
                return;

            // Close process
            ptLog!.AddStep("Upload finish - start");
            // Closes the upload process after a failure so the page does not stay in a
            // half-prepared state.
            await UploadFinish();
            ptLog!.AddStep("Upload finish - end");
        }
        finally
        {
            // Runs after every return and exception inside the try block, including the early
            // validation returns, so the preparing flag is cleared on each of those exits.
            IsPreparing = false;
        }
    }
}
