using System.IO;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Maui.Devices.Sensors;
using LorlaRa.Client.PlatformsBase;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

#if ANDROID
using Android.App;
using Android.Database;
using Android.Graphics;
using Android.Provider;
using Android.Util;
using AndroidX.ExifInterface.Media;
using BumpTech.GlideLib;
using static Android.OS.Environment;
using static Android.Provider.MediaStore;
using Debug = System.Diagnostics.Debug;
using View = Android.Views.View;
#elif IOS

#endif

namespace LorlaRa.Client.Pages.Editors;

#region Parameter Routing

public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
{
}

#endregion

#region Functions - Modals

public partial class StandardEditorPrintsPage
{
    protected async Task OnModalManageAllRotateRightImageClick()
    {
        try
        {
            foreach (var field in EditorData?.Items
                         .Where(x => x.IsPhotoOrFileNotUploadedPreparedForUpload)
                         .Where(x => CurrentSelectedElements > 0 ? x.IsSelected : true))
            {
                if (field.DisplayItems?.Count > 0)
                {
                    foreach (var displayItem in field.DisplayItems)
                    {
                        if (!displayItem.IsDisposed)
                        {
                            field.OperationRotateRightImage(displayItem);
                        }
                    }
                }
                else
                {
                    field.OperationRotateRightImage(null);
                }
            }
        }
        catch (Exception exception)
        {
            SessionService.SendLogError("StandardEditorPrintsPage.OnModalManageAllRotateRightImageClick -> throw an unexpected exception", exception, nameof(OnModalManageAllRotateRightImageClick));
            throw;
        }
#if WEB || IOS
        await Task.CompletedTask;
#endif
    }
}

#endregion

#region Functions - Files Upload

public partial class StandardEditorPrintsPage
{
    protected override async Task PrepareNativeUpload(bool isTryAgain = false)
    {
        if (CurrentSelectedElements > 0)
        {
            OnModalManageAllHide(true);
        }

        IsPreparing = true;
        PhotosNotUploadInfoShopDisplay = false;
        await InvokeAsync(StateHasChanged);
        await Task.Delay(2); // -> Otherwise the "prepare" indicator will not be displayed as it involves many tasks

        UploadLogCreate();
        var log = new PtLogItem("Prepare upload - Native").SetSource($"{nameof(StandardEditorPrintsPage)}.{nameof(PrepareNativeUpload)}")
            .AddParam("IsTryAgain", isTryAgain.ToString())
            .AddParam("Files", HandleNativeFiles?.Count.ToString());

        try
        {
            UploadLog.AddInnerItem(log);
            
            if (HandleNativeFiles == null && !isTryAgain)
            {
                log.SwitchTo(PtLogLevel.Warning, $"Args can't be null");
                return;
            }

            if (EditorData == null)
            {
                log.SwitchTo(PtLogLevel.Error, $"{nameof(EditorData)} can't be null");
                return;
            }

            if (HandleNativeFiles != null)
            {
                var unsupportedItems = HandleNativeFiles
                    .Where(x => string.IsNullOrWhiteSpace(x.Name) || string.IsNullOrWhiteSpace(Path.GetExtension(x.Name)) ||
                                AppEnvironment.SupportedImageFormat.Contains(Path.GetExtension(x.Name)
                                    .ToLower()))
                    .ToList();
                if (unsupportedItems.Count == 0)
                {
                    return;
                }

                HandleNativeFiles = new List<Photo>(unsupportedItems);
            }

            LastUploadSource = LastUploadSources.Native;

            await InvokeAsync(StateHasChanged);
            await Task.Delay(2); // -> Otherwise the "prepare" indicator will not be displayed as it involves many tasks

            if (SessionService.User?.IsNotRegisteredUser ?? false)
            {
                SessionService.User.HasTempUserAcceptedSystemConsentsByFileUploads = true;
            }

            if (isTryAgain)
            {
                await OnModalSelectionModeViewHide();
            }
            else
            {
                await ManageUiState(StandardEditorBasePage.State.Prepare);

                if (CurrentModal != ModalViews.None)
                {
                    await SetSelectionModeViewState(false, true, false);
                }

                await InvokeAsync(StateHasChanged);
                await Task.Delay(2); // -> Otherwise the "prepare" indicator will not be displayed as it involves many tasks
            }

            CurrentThumbnailsFilesToUpload = 0;
            CurrentThumbnailsFilesUploading = 0;
            CurrentFilesToUpload = 0;
            CurrentFilesUploading = 0;

            var hasToCreateNewCancellationTokenSource = false;
            if (CancellationTokenSource.IsCancellationRequested && !CancellationTokenSource.TryReset())
            {
                hasToCreateNewCancellationTokenSource = true;
                CancellationTokenSource = new CancellationTokenSource();
            }

            if (!isTryAgain && HandleNativeFiles?.Count > MaxFilesToSend && MaxFilesToSend != 1)
            {
                log.AddStep($"Files limit reached", $"Max files to send: {MaxFilesToSend}");
                await OnModalErrorMessageShow(Lng.ShopApp.EditorPrintsProductPage.Notification_FileLimitTitle,
                    string.Format(Lng.ShopApp.EditorPrintsProductPage.Notification_FileLimitDetails, MaxFilesToSend),
                    customAction: EventCallback.Factory.Create(this, UploadFinish));
                return;
            }

            foreach (var field in EditorData.Items) field.HasFileAccessError = false;

            if (!isTryAgain)
            {
                foreach (var field in EditorData.Items)
                    if (field.Photo != null)
                    {
                        if (field.Photo.WebFileHandle != null)
                        {
                            field.Photo.NativeFileHandle = null;
                            field.Photo.WebFileHandle = null;
                        }

                        if (field.Photo.State == OrderResourcePhotoStates.UploadServerProcessing) field.DisplayItemsChange(OrderResourcePhotoStates.OnServer);

                        if (hasToCreateNewCancellationTokenSource && field.Photo.State != OrderResourcePhotoStates.OnServer &&
                            field.Photo.NativeFileHandle != null)
                        {
                            field.SetCancellationTokenSource(CancellationTokenSource);
                        }
                    }

                log.AddStep("Clear cancelled items");
                await OnStateHasChanged();
            }
            else
            {
                foreach (var field in EditorData.Items)
                    if (field.Photo != null)
                    {
                        if (field.Photo.State != OrderResourcePhotoStates.UploadPrepare)
                            if (field.Photo.IsUploadError || field.Photo.IsUploadCancelled || field.CancellationTokenSource.IsCancellationRequested)
                                if (field.Photo.NativeFileHandle != null)
                                {
                                    if (!string.IsNullOrEmpty(field.Photo.FileThumbnailBlobUrl))
                                        field.DisplayItemsChange(OrderResourcePhotoStates.SuccessUploadThumbnail);
                                    else
                                        field.DisplayItemsChange(OrderResourcePhotoStates.UploadPrepare);
                                }

                        if (field.Photo.State != OrderResourcePhotoStates.OnServer && field.Photo.NativeFileHandle != null)
                        {
                            if (field.Photo.CancellationTokenSource.IsCancellationRequested)
                            {
                                if (!field.Photo.CancellationTokenSource.TryReset())
                                    field.Photo.CancellationTokenSource = new CancellationTokenSource();
                            }

                            if (hasToCreateNewCancellationTokenSource)
                            {
                                field.SetCancellationTokenSource(CancellationTokenSource);
                            }
                        }
                    }

                log.AddStep("Manage items after cancelled");
            }

            if (!isTryAgain)
            {
                log.AddStep("Initialize files - start");
                await InitializeNativeFiles();
                log.AddStep("Initialize files - end");
            }

            IsPreparing = false;

            await InvokeAsync(StateHasChanged);

            log.AddStep("Load thumbnails - start");
            await LoadThumbnails();
            log.AddStep("Load thumbnails - end");
        }
        catch (Exception e)
        {
            IsPreparing = false;

            if (e is not OperationCanceledException)
            {
                log.SwitchTo(PtLogLevel.Warning, $"Unexpected exception", e);
                await OnModalErrorMessageShow(Lng.ShopApp.EditorPrintsProductPage.Notification_FileUploadTitle,
                    Lng.ShopApp.EditorPrintsProductPage.Notification_FileUploadDetails);
            }

            if (!IsDisposed)
            {
                log.AddStep("Upload finish - start");
                await UploadFinish();
                log.AddStep("Upload finish - end");
            }
        }
        finally
        {
            IsPreparing = false;
        }
    }
}

#endregion
