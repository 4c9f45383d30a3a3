/*
 * Implements the photo-editing operations of an editor item: describing the chosen crop, rotating
 * and flipping, switching full frame on and off, auto cropping, white borders and cropper
 * resizing. Each operation first updates this item's own CropInfo, Crop, Border and IsCropperAuto
 * state. When the display item has a cropper that is initialized and not disposed, the operation
 * also pushes the change to it and reads the resulting crop box back through CropInfoSetSize. That
 * method copies the box and then recomputes DPI, quality band and orientation, in that order,
 * before refreshing the displays. Most methods report unexpected exceptions through SendLog and
 * rethrow them.
 */
using System.Runtime.Serialization;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Interfaces;

public partial class EditorStandardItem
{
    /// <summary>
    ///     Description: <br />
    ///     Create a description of the editing selected for this element. <br />
    /// </summary>
    public string GetEditorInfo(LngService Lng)
    {
        // The checks run in a fixed priority: the central crop options come first, then Crop.None,
        // Crop.Crop and Crop.FullFrame. Any other combination yields an empty string.
        try
        {
            // With a central crop option, only FullFrame is reported as such. Every other Crop
            // value under these options is described as automatic cropping.
            if (CropOptions == CropOptions.CentralFixedCrop || CropOptions == CropOptions.CentralLaboCrop)
            {
                if (Crop == Crop.FullFrame)
                {
                    return Lng.ShopApp.EditorTileAndPreviewComponents.CroppingFullFrame ?? "";
                }

                // Downloader processing selects the "system" suffix and any other processing
                // selects the "laboratory" one. For example, CroppingAuto plus a space plus
                // CroppingAutoSystem. A null resource concatenates as empty text, so only the
                // other part remains.
                if (ShopProduct!.PhotoProcessing == PhotoProcessing.Downloader)
                {
                    return Lng.ShopApp.EditorTileAndPreviewComponents.CroppingAuto + " " +
                           Lng.ShopApp.EditorTileAndPreviewComponents.CroppingAutoSystem;
                }
                else
                {
                    return Lng.ShopApp.EditorTileAndPreviewComponents.CroppingAuto + " " +
                           Lng.ShopApp.EditorTileAndPreviewComponents.CroppingAutoLaboratory;
                }
            }

            if (Crop == Crop.None)
            {
                return Lng.ShopApp.EditorTileAndPreviewComponents.NoCropping ?? "";
            }

            if (Crop == Crop.Crop)
            {
                // IsCropperAuto is set by OperationAutoCrop and cleared by OperationRotateCrop. So
                // a crop box the user turned by hand is reported as custom.
                if (IsCropperAuto)
                {
                    if (ShopProduct!.PhotoProcessing == PhotoProcessing.Downloader)
                    {
                        return Lng.ShopApp.EditorTileAndPreviewComponents.CroppingAuto + " " +
                               Lng.ShopApp.EditorTileAndPreviewComponents.CroppingAutoSystem;
                    }
                    else
                    {
                        return Lng.ShopApp.EditorTileAndPreviewComponents.CroppingAuto + " " +
                               Lng.ShopApp.EditorTileAndPreviewComponents.CroppingAutoLaboratory;
                    }
                }

                return Lng.ShopApp.EditorTileAndPreviewComponents.CroppingCustom ?? "";
            }

            if (Crop == Crop.FullFrame)
            {
                return Lng.ShopApp.EditorTileAndPreviewComponents.CroppingFullFrame ?? "";
            }

            return string.Empty;
        }
        catch (Exception ex)
        {
            // The exception is rethrown after logging, so callers still see the failure.
            SendLog($"EditorStandardItem({EditorType}).GetEditorInfo -> throw an unexpected exception.", ex);
            throw;
        }
    }

    // EditOptions Info
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsEditOptionInfoEnabled => Photo != null;


    /// <summary>
    /// Like the other option flags, this computed value is excluded from Newtonsoft, DataContract
    /// and System.Text.Json serialization, so it is never stored. Text editing is offered only in
    /// the advanced editor, and only when the product item's CustomTextOption is not NotAllowed.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsEditOptionTextEnabled => EditorType == EditorTypes.AdvanceEditor &&
                                           ProductItem != null &&
                                           ProductItem.CustomTextOption != CustomTextOption.NotAllowed;

    /// <summary>
    /// Crop editing is offered when free cropping is allowed, or whenever the shop product's
    /// full-frame option is anything other than Fill.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsEditOptionCropEnabled => CropOptions == CropOptions.Crop ||
                                           !(ShopProduct.FullFrameOptions == FullFrameOptions.Fill);

    /// <summary>
    /// Borders are offered only outside the advanced editor, and only when the product's BorderMode
    /// is not NoBorder.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsEditOptionBorderEnabled => EditorType != EditorTypes.AdvanceEditor &&
                                             ShopProduct.BorderMode != BorderMode.NoBorder;

    // Operations edition info
    public async Task OperationRotateRightImage(DisplayItem displayItem)
    {
        try
        {
            // ScaleX is read before SetAsEmptyCrop so that the current mirror state can be
            // reapplied to the cropper after it has been rotated.
            int cacheScaleX = CropInfo.ScaleX;

            CropInfo.SetAsEmptyCrop();

            // Rotation steps clockwise by 90 and wraps from 360 to 90. Starting at 0 the sequence
            // is 90, 180, 270, 360, 90. So both 0 and 360 can denote the unrotated image.
            if (CropInfo.Rotate == 360)
            {
                CropInfoSetRotate(90);
            }
            else
            {
                CropInfoSetRotate(CropInfo.Rotate + 90);
            }

            await OperationRotateImage(displayItem, cacheScaleX);
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).OperationRotateRightImage -> throw an unexpected exception.",
                ex);
            throw;
        }
    }

    public async Task OperationRotateLeftImage(DisplayItem displayItem)
    {
        try
        {
            // ScaleX is kept aside before the crop is emptied, as in OperationRotateRightImage,
            // and handed to OperationRotateImage to restore.
            int cacheScaleX = CropInfo.ScaleX;

            CropInfo.SetAsEmptyCrop();

            // Rotation steps counter-clockwise by 90 and wraps from 0 to 270. From 360 it goes to
            // 270, and from 90 it goes to 0.
            if (CropInfo.Rotate == 0)
            {
                CropInfoSetRotate(270);
            }
            else
            {
                CropInfoSetRotate(CropInfo.Rotate - 90);
            }

            await OperationRotateImage(displayItem, cacheScaleX);
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).OperationRotateLeftImage -> throw an unexpected exception.",
                ex);
            throw;
        }
    }

    /// <summary>
    /// This is the shared second half of both rotate operations; the new angle is already stored in
    /// CropInfo.Rotate. The cropper is driven only when it exists, is initialized and is not
    /// disposed. Otherwise only the stored angle changes, and the cropper picks it up later.
    /// </summary>
    private async Task OperationRotateImage(DisplayItem displayItem, int cacheScaleX)
    {
        try
        {
            if (displayItem != null)
            {
                if (!displayItem.IsDisposed)
                {
                    if (displayItem.Cropper != null)
                    {
                        if (displayItem.Cropper.IsInitialized)
                        {
                            if (!displayItem.Cropper.IsDisposed)
                            {
                                // IsFullOpacity is raised for the duration of the cropper calls.
                                // The finally block lowers it again whatever happens.
                                displayItem.IsFullOpacity = true;
                                displayItem.RefreshUiEvent?.Invoke();
                                
                                // Each awaited delay yields before the next cropper call. The
                                // sequence is reset, aspect ratio, rotation, then read-back, and
                                // each step works on the result of the previous one.
                                await Task.Delay(5);

                                await displayItem.Cropper.ResetCropperAsync();

                                await Task.Delay(2);

                                // The aspect ratio is computed from CropInfo after the rotation
                                // was stored, so a quarter turn can give the crop box a different
                                // ratio.
                                await displayItem.Cropper.SetAspectRatioAsync(GetAspectRatio(CropInfo));

                                await Task.Delay(2);
                                
                                await displayItem.Cropper.RotateToImageAsync(CropInfo.Rotate);

                                await Task.Delay(2);

                                CropInfo? _cropInfo = (await displayItem.Cropper.GetCropInfoAsync())?.Object;
                                CropInfoSetSize(_cropInfo);

                                // The cropper's fresh crop data is given the ScaleX cached before
                                // the crop was emptied, so a flipped image stays flipped after
                                // rotating. The data is then written back and read again so that
                                // CropInfo matches what the cropper actually applied.
                                _cropInfo!.ScaleX = cacheScaleX;
                                await displayItem.Cropper.SetDataAsync(_cropInfo);

                                _cropInfo = (await displayItem.Cropper.GetCropInfoAsync())?.Object;
                                CropInfoSetSize(_cropInfo);
                            }
                        }
                    }
                }

                displayItem.RefreshUiEvent();
            }
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).OperationRotateImage -> throw an unexpected exception.", ex);
            throw;
        }
        finally
        {
            // This runs on success, on failure and when the cropper was unusable, so the opacity
            // flag never stays raised.
            if (displayItem != null)
            {
                displayItem.IsFullOpacity = false;
                displayItem.RefreshUiEvent?.Invoke();
            }
        }
    }

    /// <summary>
    /// This turns only the crop box, not the image. The box comes from the cropper and is copied
    /// into CropInfo. Nothing happens to CropInfo when the cropper is missing, uninitialized or
    /// disposed.
    /// </summary>
    public async Task OperationRotateCrop(DisplayItem displayItem)
    {
        try
        {
            if (displayItem != null)
            {
                if (!displayItem.IsDisposed)
                {
                    if (displayItem.Cropper != null)
                    {
                        if (displayItem.Cropper.IsInitialized)
                        {
                            if (!displayItem.Cropper.IsDisposed)
                            {
                                await displayItem.Cropper.RotateCropBoxAsync();

                                CropInfo? _cropInfo = (await displayItem.Cropper.GetCropInfoAsync())?.Object;
                                CropInfoSetSize(_cropInfo);

                                // A box turned by hand is no longer automatic. GetEditorInfo then
                                // reports custom cropping, and CropperResize re-applies the stored
                                // CropInfo instead of leaving the box to the cropper.
                                IsCropperAuto = false;
                            }
                        }
                    }
                }

                displayItem.RefreshUiEvent();
            }
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).OperationRotateCrop -> throw an unexpected exception.", ex);
            throw;
        }
    }

    /// <summary>
    /// This mirrors the image horizontally. With a live cropper, both the mirror state and the crop
    /// box position are updated. Without one, only the stored ScaleX and Rotate change.
    /// </summary>
    public async Task OperationFlipImage(DisplayItem displayItem)
    {
        try
        {
            if (displayItem != null && !displayItem.IsDisposed && displayItem.Cropper != null &&
                displayItem.Cropper.IsInitialized && !displayItem.Cropper.IsDisposed)
            {
                Cropper2ImageResult? currentImageData = await displayItem.Cropper.GetImageDataAsync();
                Cropper2CropInfoResult currentInfo = await displayItem.Cropper.GetDataInfoAsync();
                // ScaleX toggles between 1 and -1. Any value other than 1 becomes 1.
                if (CropInfo.ScaleX == 1)
                {
                    CropInfoSetScaleX(-1);
                }
                else
                {
                    CropInfoSetScaleX(1);
                }

                // The new crop box starts as a copy of the cropper's current data, and only its X
                // is mirrored.
                CropInfo flipCropInfo = new(currentInfo.Object!);
                // Under a quarter turn the on-screen horizontal axis is the image's height. So X
                // is mirrored against NaturalHeight, and the turn direction is swapped between 90
                // and 270, because mirroring reverses a quarter turn.
                if (CropInfo.Rotate == 90)
                {
                    CropInfoSetRotate(270);
                    flipCropInfo.X = currentImageData.Object!.NaturalHeight - currentInfo.Object!.Width -
                                     currentInfo.Object!.X;
                    await displayItem.Cropper.RotateToImageAsync(CropInfo.Rotate);
                }
                else if (CropInfo.Rotate == 270)
                {
                    CropInfoSetRotate(90);
                    flipCropInfo.X = currentImageData.Object!.NaturalHeight - currentInfo.Object!.Width -
                                     currentInfo.Object!.X;
                    await displayItem.Cropper.RotateToImageAsync(CropInfo.Rotate);
                }
                else
                {
                    // Mirroring keeps the box's distance from the opposite edge. For example, with
                    // natural width 4000, box width 1000 and X 500, the new X is 4000 - 1000 - 500
                    // = 2500. Rotations of 0, 180 and 360 keep their angle.
                    flipCropInfo.X = currentImageData.Object!.NaturalWidth - currentInfo.Object!.Width -
                                     currentInfo.Object!.X;
                }

                // The copied box takes the updated angle and mirror state, so a single
                // SetDataAsync applies both position and flip.
                flipCropInfo.Rotate = CropInfo.Rotate;
                flipCropInfo.ScaleX = CropInfo.ScaleX;
                await displayItem.Cropper.SetDataAsync(flipCropInfo);

                CropInfo? _cropInfo = (await displayItem.Cropper.GetCropInfoAsync())?.Object;
                CropInfoSetSize(_cropInfo);
            }
            else
            {
                if (CropInfo.ScaleX == 1)
                {
                    CropInfoSetScaleX(-1);
                }
                else
                {
                    CropInfoSetScaleX(1);
                }

                // This is the same angle swap as the cropper branch, applied to the stored state
                // only.
                if (CropInfo.Rotate == 90)
                {
                    CropInfoSetRotate(270);
                }
                else if (CropInfo.Rotate == 270)
                {
                    CropInfoSetRotate(90);
                }
            }

            if (displayItem != null)
            {
                displayItem.RefreshUiEvent();
            }
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).OperationFlipImage -> throw an unexpected exception.", ex);
            throw;
        }
    }

    public void OperationFullFrameOnImage(DisplayItem displayItem)
    {
        try
        {
            // The full-frame sizes are recomputed from the current border and orientations before
            // the crop mode switches to FullFrame.
            SetFullFrame();
            Crop = Crop.FullFrame;

            if (displayItem != null)
            {
                displayItem.RefreshUiEvent();
            }
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).OperationFullFrameOnImage -> throw an unexpected exception.",
                ex);
            throw;
        }
    }

    public void OperationFullFrameOffImage(DisplayItem displayItem)
    {
        try
        {
            SetFullFrame();

            // Leaving full frame returns to cropping for the crop-capable options, and to no
            // cropping for NoCrop. Any other CropOptions value throws ArgumentOutOfRangeException,
            // which is logged and rethrown.
            switch (CropOptions)
            {
                case CropOptions.CentralLaboCrop:
                case CropOptions.CentralFixedCrop:
                case CropOptions.Crop:
                    Crop = Crop.Crop;
                    break;

                case CropOptions.NoCrop:
                    Crop = Crop.None;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (displayItem != null)
            {
                displayItem.RefreshUiEvent();
            }
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).OperationFullFrameOffImage -> throw an unexpected exception.",
                ex);
            throw;
        }
    }


    /// <summary>
    /// This resets the crop to the cropper's default automatic box. The image is unmirrored and
    /// unrotated first, and the previous flip and rotation are then reapplied on the cropper.
    /// </summary>
    public async Task OperationAutoCrop(DisplayItem displayItem)
    {
        try
        {
            if (displayItem != null)
            {
                // A missing cropper is created on demand. A false or null result from
                // TryCreateCropper ends the operation before any state changes.
                if (displayItem.Cropper == null)
                {
                    bool? t = await TryCreateCropper(displayItem, null);
                    if (!t.GetValueOrDefault())
                    {
                        return;
                    }
                }
            }

            // Scale and rotation are cached because they are reset to 1 and 0 below, so the auto
            // box is computed on the plain image.
            int scaleXCache = CropInfo.ScaleX;
            int rotateCache = CropInfo.Rotate;
            CropInfo.SetAsEmptyCrop();
            CropInfoSetScaleX(1);
            CropInfoSetRotate(0);
            Crop = Crop.Crop;

            IsCropperAuto = true;

            // The border is switched off first so that OperationWhiteBorder, which returns early
            // when the border is unchanged, actually re-applies WithBorder to the freshly reset
            // cropper.
            if (Border == Border.WithBorder)
            {
                Border = Border.NoBorder;

                if (displayItem != null)
                {
                    // The aspect ratio is set before ResetCropperAsync, so the reset builds its
                    // default box with the ratio derived from the emptied CropInfo.
                    await displayItem.Cropper.SetAspectRatioAsync(GetAspectRatio(CropInfo));
                    await displayItem.Cropper.ResetCropperAsync();
                }

                await OperationWhiteBorder(displayItem, Border.WithBorder);
            }
            else
            {
                if (displayItem != null)
                {
                    await displayItem.Cropper.SetAspectRatioAsync(GetAspectRatio(CropInfo));
                    await displayItem.Cropper.ResetCropperAsync();
                }
            }

            if (displayItem != null)
            {
                // The auto box is read back first. Flip and rotation are then restored one at a
                // time, each followed by a fresh read-back so that CropInfo tracks the cropper.
                CropInfo? _cropInfo = (await displayItem.Cropper.GetCropInfoAsync())?.Object;
                CropInfoSetSize(_cropInfo);

                // This is reached only when the item was mirrored before. A cached ScaleX of -1
                // differs from the reset value of 1, so the mirror is pushed to the cropper.
                if (scaleXCache != CropInfo.ScaleX)
                {
                    CropInfoSetScaleX(scaleXCache);
                    await displayItem.Cropper.SetDataAsync(CropInfo);

                    _cropInfo = (await displayItem.Cropper.GetCropInfoAsync())?.Object;
                    CropInfoSetSize(_cropInfo);
                }

                if (rotateCache != CropInfo.Rotate)
                {
                    CropInfoSetRotate(rotateCache);
                    await displayItem.Cropper.RotateToImageAsync(CropInfo.Rotate);

                    _cropInfo = (await displayItem.Cropper.GetCropInfoAsync())?.Object;
                    CropInfoSetSize(_cropInfo);
                }

                displayItem.RefreshUiEvent();
            }
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).OperationAutoCrop -> throw an unexpected exception.", ex);
            throw;
        }
    }

    public async Task OperationWhiteBorder(DisplayItem displayItem, Border border)
    {
        try
        {
            // Setting the border it already has does nothing: there is no cropper call, no
            // full-frame recompute and no refresh.
            if (Border == border)
            {
                return;
            }

            Border = border;

            if (displayItem != null)
            {
                if (!displayItem.IsDisposed)
                {
                    if (displayItem.Cropper != null)
                    {
                        if (displayItem.Cropper.IsInitialized)
                        {
                            if (!displayItem.Cropper.IsDisposed)
                            {
                                // This compares the photo pixels left outside the crop on each
                                // axis. The box is reshaped along the axis with more slack, and
                                // the other side is kept.
                                decimal marginX = Photo.Width - CropInfo.Width;
                                decimal marginY = Photo.Height - CropInfo.Height;
                                CropInfo tempCrop = new(CropInfo);
                                // AspectRatioCurrent is read only after SetBorder has been
                                // awaited, so the ratio used below is the one the cropper holds
                                // after the border change.
                                await displayItem.Cropper.SetBorder(border);
                                if (marginX > marginY)
                                {
                                    // The width is recomputed from the height and then centred on
                                    // the old box. For example, a 1000x800 box at X 200 with ratio
                                    // 1.5 becomes 1200 wide at X 200 + (1000 - 1200) / 2 = 100.
                                    decimal width = tempCrop.Width;
                                    tempCrop.Width = tempCrop.Height * displayItem.Cropper.AspectRatioCurrent;
                                    tempCrop.X = tempCrop.X + (width - tempCrop.Width) / 2;
                                }
                                else
                                {
                                    // The height is recomputed as width divided by the ratio and
                                    // centred the same way. For example, a 1200x1000 box at Y 100
                                    // with ratio 1.5 becomes 800 high at Y 100 + (1000 - 800) / 2
                                    // = 200.
                                    decimal height = tempCrop.Height;
                                    tempCrop.Height = tempCrop.Width / displayItem.Cropper.AspectRatioCurrent;
                                    tempCrop.Y = tempCrop.Y + (height - tempCrop.Height) / 2;
                                }

                                await displayItem.Cropper.SetCropperDataAsync(tempCrop);
                                CropInfo? _cropInfo = (await displayItem.Cropper.GetCropInfoAsync())?.Object;
                                CropInfoSetSize(_cropInfo);
                            }
                        }
                    }
                }
            }

            // Full-frame sizes depend on Border, so they are recomputed even when no cropper was
            // updated.
            SetFullFrame();

            if (displayItem != null)
            {
                displayItem.RefreshUiEvent();
            }
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).OperationWhiteBorder -> throw an unexpected exception.",
                ex);
            throw;
        }
    }

    /// <summary>
    /// This forwards to the OperationEffect overload that takes the effect first.
    /// </summary>
    public async Task OperationEffect(DisplayItem displayItem, Effect effect)
    {
        await OperationEffect(effect, displayItem);
    }

    // Resize event
    public async Task CropperResize(DisplayItem displayItem)
    {
        try
        {
            // The semaphore serializes resize handling, so overlapping resize events cannot
            // interleave their cropper calls. The finally block releases it on every path,
            // including the early returns below.
            await cropperResizeSemaphore.WaitAsync();

            if (displayItem == null)
            {
                return;
            }
            
            if (displayItem.Cropper == null)
            {
                return;
            }
            
            if (displayItem.Cropper?.IsInitialized != true)
            {
                return;
            }
            
            var result = await displayItem.Cropper.Resize();

            // A successful resize re-applies the stored crop only when it is not automatic. An
            // automatic box is left as the cropper recomputed it.
            if (result.Status == true)
            {
                if (IsCropperAuto == false)
                {
                    // The cropper is checked again after each await, because the display item may
                    // no longer have one once the awaited call returns.
                    if (displayItem?.Cropper == null)
                    {
                        return;
                    }
                    
                    await displayItem.Cropper.SetCropperDataAsync(CropInfo);
                    
                    if (displayItem.Cropper == null)
                    {
                        return;
                    }
                    
                    CropInfo? cropInfo = (await displayItem.Cropper.GetCropInfoAsync())?.Object;
                    CropInfoSetSize(cropInfo);
                }
            }
            else
            {
                // Log everything not normal on error 1
                PtMpkLogger.Create("Resize Cropper error (1)", RefSessionService,
                        $"EditorStandardItem({EditorType}).CropperResize")
                    .Error("Unexpected exception on cropper resize 1",
                        "CropperResize",
                        3730,
                        new[] { "JsResult", result.GetStringLog(), "Display item", DisplayItem.GetLog(displayItem) })
                    .Send();
            }
        }
        catch (Exception)
        {
            // Exceptions are logged under a separate code from the status failure above and then
            // rethrown.
            PtMpkLogger.Create("Resize Cropper error (2)", RefSessionService,
                    $"EditorStandardItem({EditorType}).CropperResize")
                .Error("Unexpected exception on cropper resize 2",
                    "CropperResize",
                    3740,
                    new[] { "Display item", displayItem.GetStringLog() })
                .Send();
            throw;
        }
        finally
        {
            cropperResizeSemaphore.Release();
        }
    }
    
    // Photo info
    private void SetOrientation()
    {
        try
        {
            // The cropper orientation is updated only once a crop box has been received. Product
            // and image orientations are recomputed every time.
            if (CropInfo.IsSet)
            {
                OrientationCropper = GetOrientation(CropInfo.Width, CropInfo.Height);
            }

            OrientationProduct = GetOrientation(GetProductWidthMm(), GetProductHeightMm());
            OrientationImage = GetOrientation(GetPhotoWidth(), GetPhotoHeight());
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).SetOrientation -> throw an unexpected exception.", ex);
            throw;
        }
    }

    private void SetDpi()
    {
        try
        {
            // A border adds its width on both sides of each dimension. For example, a 100x150 mm
            // product with a 5 mm border counts as 110x160 mm.
            decimal productWidthWithBorderMm = GetProductWidthMm() + (Border == Border.WithBorder
                ? new decimal(2) * ShopProduct.BorderSizeMm
                : decimal.Zero);
            decimal productHeightWithBorderMm = GetProductHeightMm() + (Border == Border.WithBorder
                ? new decimal(2) * ShopProduct.BorderSizeMm
                : decimal.Zero);

            // DPI is computed from the longer side of the product and the longer side of the pixel
            // source. These are not matched by orientation.
            decimal productBiggerSizeInMm = Math.Max(productWidthWithBorderMm, productHeightWithBorderMm);

            if (Photo != null)
            {
                int photoBiggerSizeInPx = Math.Max(GetPhotoWidth(), GetPhotoHeight());
                // A zero size on either side leaves the previous DPI values untouched instead of
                // dividing by zero.
                if (photoBiggerSizeInPx != 0 && productBiggerSizeInMm != decimal.Zero)
                {
                    // Pixels are divided by inches (mm / 25.4) and rounded with decimal
                    // Math.Round, which rounds midpoints to even. For example, 3000 px over 150 mm
                    // gives 3000 / 5.9055 = 508. Over 160 mm it gives 476.25, which rounds to 476.
                    // The same value feeds both the image and full-frame DPI.
                    int PhotoDpi = (int)Math.Round(photoBiggerSizeInPx / (productBiggerSizeInMm / 25.4M));

                    DpiImage = PhotoDpi;
                    DpiFullFrame = PhotoDpi;
                }
            }

            if (CropInfo.IsSet)
            {
                // The cropper DPI uses the crop box pixels instead of the whole photo, so a
                // tighter crop yields a lower DPI than the image.
                decimal cropperBiggerSizeInPx = Math.Max(CropInfo.Width, CropInfo.Height);
                if (cropperBiggerSizeInPx != decimal.Zero && productBiggerSizeInMm != decimal.Zero)
                {
                    int CropperDpi = (int)Math.Round(cropperBiggerSizeInPx / (productBiggerSizeInMm / 25.4M));
                    DpiCropper = CropperDpi;
                }
            }
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).SetDpi -> throw an unexpected exception.", ex);
            throw;
        }
    }

    private void SetQuality()
    {
        try
        {
            // Each DPI value is placed in one of three bands. For example, with OptimumDpi 300 and
            // MinimumDpi 150, a DPI of 300 or more is OK, 151 to 299 is Warning, and 150 or less
            // is ToLowRes.
            if (Photo != null && ShopProduct != null)
            {
                if (DpiImage >= ShopProduct.OptimumDpi)
                {
                    QualityImage = PhotoDpiQuality.OK;
                }
                else if (DpiImage < ShopProduct.OptimumDpi && DpiImage > ShopProduct.MinimumDpi)
                {
                    QualityImage = PhotoDpiQuality.Warning;
                }
                else if (DpiImage <= ShopProduct.MinimumDpi || DpiImage == 0)
                {
                    QualityImage = PhotoDpiQuality.ToLowRes;
                }
                else
                {
                    throw new Exception("Dev error");
                }
            }

            // The cropper quality is graded with the same bands as the image, using DpiCropper.
            if (CropInfo != null && ShopProduct != null)
            {
                if (DpiCropper >= ShopProduct.OptimumDpi)
                {
                    QualityCropper = PhotoDpiQuality.OK;
                }
                else if (DpiCropper < ShopProduct.OptimumDpi && DpiCropper > ShopProduct.MinimumDpi)
                {
                    QualityCropper = PhotoDpiQuality.Warning;
                }
                else if (DpiCropper <= ShopProduct.MinimumDpi || DpiCropper == 0)
                {
                    QualityCropper = PhotoDpiQuality.ToLowRes;
                }
                else
                {
                    throw new Exception("Dev error");
                }
            }

            // The full-frame quality needs only the shop product, because DpiFullFrame is set
            // together with DpiImage in SetDpi.
            if (ShopProduct != null)
            {
                if (DpiFullFrame >= ShopProduct.OptimumDpi)
                {
                    QualityFullFrame = PhotoDpiQuality.OK;
                }
                else if (DpiFullFrame < ShopProduct.OptimumDpi && DpiFullFrame > ShopProduct.MinimumDpi)
                {
                    QualityFullFrame = PhotoDpiQuality.Warning;
                }
                else if (DpiFullFrame <= ShopProduct.MinimumDpi || DpiFullFrame == 0)
                {
                    QualityFullFrame = PhotoDpiQuality.ToLowRes;
                }
                else
                {
                    throw new Exception("Dev error");
                }
            }
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).SetQuality -> throw an unexpected exception.", ex);
            throw;
        }
    }

    public void SetFullFrame()
    {
        try
        {
            // The display border is the product's border size in pixels, or zero without a border.
            // It is subtracted twice from the display size below.
            if (Border == Border.WithBorder)
            {
                FullFrameDisplayBorder = ShopProduct.BorderSizePx;
            }
            else
            {
                FullFrameDisplayBorder = 0;
            }

            // The product's optimum pixel size is swapped only when product and image have
            // opposite non-square orientations, so the frame follows the photo. A square on either
            // side keeps the product's own width and height.
            if (OrientationProduct == OrientationImage)
            {
                FullFrameDisplayWidth = GetProductOptimumWidthPx();
                FullFrameDisplayHeight = GetProductOptimumHeightPx();
            }
            else if (OrientationProduct == Orientation.Horizontal)
            {
                if (OrientationImage == Orientation.Square)
                {
                    FullFrameDisplayWidth = GetProductOptimumWidthPx();
                    FullFrameDisplayHeight = GetProductOptimumHeightPx();
                }
                else if (OrientationImage == Orientation.Horizontal)
                {
                    FullFrameDisplayWidth = GetProductOptimumWidthPx();
                    FullFrameDisplayHeight = GetProductOptimumHeightPx();
                }
                else if (OrientationImage == Orientation.Vertical)
                {
                    FullFrameDisplayWidth = GetProductOptimumHeightPx();
                    FullFrameDisplayHeight = GetProductOptimumWidthPx();
                }
            }
            else if (OrientationProduct == Orientation.Vertical)
            {
                if (OrientationImage == Orientation.Square)
                {
                    FullFrameDisplayWidth = GetProductOptimumWidthPx();
                    FullFrameDisplayHeight = GetProductOptimumHeightPx();
                }
                else if (OrientationImage == Orientation.Vertical)
                {
                    FullFrameDisplayWidth = GetProductOptimumWidthPx();
                    FullFrameDisplayHeight = GetProductOptimumHeightPx();
                }
                else if (OrientationImage == Orientation.Horizontal)
                {
                    FullFrameDisplayWidth = GetProductOptimumHeightPx();
                    FullFrameDisplayHeight = GetProductOptimumWidthPx();
                }
            }
            else if (OrientationProduct == Orientation.Square)
            {
                FullFrameDisplayWidth = GetProductOptimumWidthPx();
                FullFrameDisplayHeight = GetProductOptimumHeightPx();
            }

            FullFrameDisplayWidth = Math.Round(FullFrameDisplayWidth, 2);
            FullFrameDisplayHeight = Math.Round(FullFrameDisplayHeight, 2);
            FullFrameDisplayBorder = Math.Round(FullFrameDisplayBorder, 2);
            // The inner frame is the display size minus a border on each side. For example, a
            // 1800x1200 display with a 60 px border gives 1680x1080.
            FullFrameHeight = Math.Round(
                FullFrameDisplayHeight - new decimal(2) * FullFrameDisplayBorder, 2);
            FullFrameWidth = Math.Round(FullFrameDisplayWidth - new decimal(2) * FullFrameDisplayBorder, 2);
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).SetFullFrame -> throw an unexpected exception.", ex);
            throw;
        }
    }

    public Orientation GetOrientation(CropInfo cropInfo)
    {
        try
        {
            // A missing crop counts as square instead of failing.
            if (cropInfo == null)
            {
                return Orientation.Square;
            }

            return GetOrientation(cropInfo.Width, cropInfo.Height);
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).GetOrientation -> throw an unexpected exception.", ex);
            throw;
        }
    }

    public Orientation GetOrientation(decimal width, decimal height)
    {
        try
        {
            // The comparison is strict, so equal sides, including 0 by 0, give Square.
            if (width > height)
            {
                return Orientation.Horizontal;
            }
            else if (height > width)
            {
                return Orientation.Vertical;
            }
            else
            {
                return Orientation.Square;
            }
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).GetOrientation -> throw an unexpected exception.", ex);
            throw;
        }
    }


    // CropInfo
    private void CropInfoSetSize(CropInfo? args)
    {
        try
        {
            // A null result, such as from a cropper read that returned nothing, leaves CropInfo
            // untouched and skips all recomputation.
            if (args == null)
            {
                return;
            }

            // Only size and position are copied. Rotate and ScaleX stay as this item set them, so
            // the flip and rotate operations remain the single source of those values.
            CropInfo.IsSet = true;

            CropInfo.Width = args!.Width;
            CropInfo.Height = args.Height;

            CropInfo.X = args.X;
            CropInfo.Y = args.Y;

            // The order matters: SetQuality grades the DPI values that SetDpi has just recomputed,
            // and the UI refresh comes last so that displays show the updated results.
            SetDpi();
            SetQuality();
            SetOrientation();

            DisplayItemsRefreshUi();
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).CropInfoSetSize -> throw an unexpected exception.", ex);
            throw;
        }
    }

    private void CropInfoSetScaleX(int scaleX)
    {
        try
        {
            // ScaleX is 1 for the normal image and -1 for a mirrored one, as toggled by
            // OperationFlipImage.
            CropInfo.ScaleX = scaleX;
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).CropInfoSetScaleX -> throw an unexpected exception.", ex);
            throw;
        }
    }

    private void CropInfoSetRotate(int rotate)
    {
        try
        {
            // Rotate holds the quarter-turn angle produced by the rotate and flip operations. 0
            // and 360 can both occur, and flip swaps 90 with 270.
            CropInfo.Rotate = rotate;
        }
        catch (Exception ex)
        {
            SendLog($"EditorStandardItem({EditorType}).CropInfoSetRotate -> throw an unexpected exception.", ex);
            throw;
        }
    }
}
