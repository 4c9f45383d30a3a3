/*
 * Wraps a JavaScript image cropper reached through IJSRuntime, where every call goes to a
 * Cropper2PtFunctions function keyed by the image's lower-cased id. Create must run first. It
 * registers a DotNetObjectReference so the script can call the JSInvokable handlers, stores the
 * loaded image data, derives Scale and four candidate aspect ratios, and then places the first
 * crop box. CropInfo values on the C# side are in original-file pixels, while CropperData is in
 * the cropper's loaded-image pixels; Scale converts between them by multiplying or dividing. Most
 * methods return a failed result instead of calling the script when IsInitialized is false, and
 * DisposeAsync removes the cropper.
 */
using Microsoft.JSInterop;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

#nullable disable

namespace LorlaRa.Client.Interfaces
{
    /// <summary>
    /// Implements IAsyncDisposable so the owner can await removal of the script-side cropper.
    /// </summary>
    public class Cropper2Js : IAsyncDisposable
    {

        /// <summary>
        /// Set true only at the end of a Create whose script steps all succeeded; most other
        /// methods test it before calling the script.
        /// </summary>
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Marks a Create in progress. Create tests it together with IsInitialized, so a second
        /// call made while the first is still awaiting the script does nothing. Create's finally
        /// block clears it on every exit.
        /// </summary>
        public bool IsStartInitialization { get; set; }
        /// <summary>
        /// Set by DisposeAsync and cleared when Create starts; among the methods here only Resize
        /// and ReplaceUrl test it.
        /// </summary>
        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Raised from CropperOnChangeEvent with the box already converted to original-file pixels.
        /// </summary>
        public EventHandler<CropInfo> CropOnChange { get; set; }
        /// <summary>
        /// Raised from CropperOnMoveEvent with the same conversion but without edge clamping.
        /// </summary>
        public EventHandler<CropInfo> CropOnMove { get; set; }

        /// <summary>
        /// Used for every script call; DisposeAsync sets it to null.
        /// </summary>
        private IJSRuntime jsRuntime;
        public Cropper2Js(IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
        }

        /// <summary>
        /// Natural size of the image as the cropper loaded it; set in Create, refreshed by
        /// RefreshScale and used as the bound for the edge clamping.
        /// </summary>
        public CropperImage CropperImage { get; private set; }
        /// <summary>
        /// Digits kept by every Math.Round in this class, for ratios and pixel values alike: 1700 /
        /// 1100 = 1.54545... becomes 1.545.
        /// </summary>
        static int AspectRatioDecimalPlaces = 3;

        /// <summary>
        /// Passed to the script in Create so it can call back the JSInvokable methods on this
        /// instance.
        /// </summary>
        private DotNetObjectReference<Cropper2Js> dotNetReference { get; set; }
        public Border Border { get; set; }
        /// <summary>
        /// The image Guid as a lower-case string; every script function receives it to find its
        /// cropper, and it is only set inside Create.
        /// </summary>
        private string ImageUId { get; set; }

        /// <summary>
        /// Filled by Create through GetAspectRatios with four entries: [0] the full ratio, [1] its
        /// inverse, [2] the ratio inside the border, [3] its inverse. SetBorder and
        /// RotateCropBoxAsync move between these by index.
        /// </summary>
        private List<decimal> AspectRatios { get; set; } //width/height
        /// <summary>
        /// The ratio the crop box is locked to. A value passed to Create wins; otherwise Create
        /// computes one only while this is still 0.
        /// </summary>
        public decimal AspectRatioCurrent { get; set; }
        /// <summary>
        /// Original-file width divided by the loaded natural width. Example: a 6000 px file loaded
        /// at natural width 1500 gives 4.000, so a 3000 px crop width is sent to the cropper as 750
        /// and read back as 3000.
        /// </summary>
        public decimal Scale { get; private set; }
        /// <summary>
        /// Kept so RefreshScale can recompute Scale against a newly read natural width.
        /// </summary>
        public decimal OrgFileWidth { get; private set; }
        /// <summary>
        /// Set true together with IsInitialized at the end of Create; SetDataAsync and
        /// SetCropperDataAsync test it before their Crop call.
        /// </summary>
        private bool IsStartCropped { get; set; }

        /// <summary>
        /// Builds the cropper for one image and places its first crop box. Steps run in a fixed
        /// order: script Create, Scale and ratio setup, SetAspectRatio, SetData, then an optional
        /// rotation, so the box is placed under an already locked ratio. A failed script result is
        /// returned at once and leaves IsInitialized false, and a thrown exception becomes Status =
        /// false. If the cropper is already initialized or a Create is running, nothing is done and
        /// the result only reports IsInitialized.
        /// </summary>
        public async Task<Cropper2PtResult> Create(MpkProduct shopProduct, decimal productOptimumWidthPx, decimal productOptimumHeightPx, Guid imageUid, Border border, decimal orgFileWidth, CropInfo? cropInfo, Orientation orientationProduct, Orientation orientationImage, decimal? aspectRatio, bool isBlock, Action onComponentRefresh)
        {

            if (!IsInitialized && !IsStartInitialization)
            {
                try
                {
                    // Clears a flag left by an earlier DisposeAsync so Resize and ReplaceUrl work
                    // again.
                    IsDisposed = false;
                    IsStartInitialization = true;

                    Border = border;
                    dotNetReference = DotNetObjectReference.Create(this);
                    ImageUId = imageUid.ToString().ToLower();
                    // cropInfo is read here before any null test, so Create needs a non-null
                    // cropInfo; a null one throws and ends in Status = false through the catch.
                    // The rotation is cached because the no-saved-crop branch replaces cropInfo,
                    // and the rotation is only applied at the end.
                    var cacheRotate = cropInfo.Rotate;


                    // Registers the cropper under ImageUId with the callback reference and the
                    // saved ScaleX; the result's Object carries the loaded image data used for
                    // Scale and clamping.
                    Cropper2CreateResult? outResult = await jsRuntime.InvokeAsync<Cropper2CreateResult>("Cropper2PtFunctions.Create", dotNetReference, ImageUId, 1, ViewMode.Restrict2, 0, cropInfo.ScaleX, isBlock);
                    // Cropper2CreateResult is returned as a Cropper2PtResult, so it derives from
                    // it. A null result passes this test and then throws at Object, which the
                    // catch turns into Status = false.
                    if (outResult?.Status == false)
                        return outResult;

                    CropperImage? resultImageData = outResult.Object;

                    this.CropperImage = resultImageData;
                    OrgFileWidth = orgFileWidth;
                    // Scale must be set here, before any pixel conversion below.
                    Scale = GetScale(orgFileWidth, resultImageData);
                    // The list takes the product's border size, not the Border argument, and
                    // GetAspectRatios always returns four entries, so indexes 0 to 3 exist for
                    // SetBorder and RotateCropBoxAsync.
                    AspectRatios = GetAspectRatios(cropInfo, productOptimumWidthPx, productOptimumHeightPx,shopProduct.BorderSizePx, null, orientationProduct, orientationImage);

                    if (aspectRatio.HasValue)
                    {
                        AspectRatioCurrent = aspectRatio.Value;

                    }

                    // Only computed while still 0, so a value already set on the public property
                    // before Create is also kept.
                    if (AspectRatioCurrent == 0)
                    {
                        AspectRatioCurrent = GetAspectRatio(cropInfo, shopProduct,productOptimumWidthPx, productOptimumHeightPx, border, orientationProduct, orientationImage);
                    }

                    // Saved crop: the ratio is locked first, then the stored box is converted from
                    // original-file pixels to cropper pixels by dividing by Scale, e.g. X 1200
                    // with Scale 4 becomes 300.
                    if (cropInfo != null && !cropInfo.IsEmpty() && cropInfo.IsSet)
                    {
                        Cropper2PtResult? outResult1 = await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetAspectRatio", ImageUId, AspectRatioCurrent);
                        if (outResult1?.Status == false)
                            return outResult1;


                        CropperData cropData = new CropperData();
                        cropData.Width = Math.Round(cropInfo.Width / Scale, AspectRatioDecimalPlaces);
                        cropData.Height = Math.Round(cropInfo.Height / Scale, AspectRatioDecimalPlaces);
                        cropData.Y = Math.Round(cropInfo.Y / Scale, AspectRatioDecimalPlaces);
                        cropData.X = Math.Round(cropInfo.X / Scale, AspectRatioDecimalPlaces);
                        cropData.ScaleX = cropInfo.ScaleX;
                        cropData.ScaleY = 1;

                        cropData.Rotate = cropInfo.Rotate;

                        // Clamping keeps the box just inside the image, and only these exact
                        // angles are handled, so any other Rotate value is sent unclamped. Upright
                        // angles compare width with NaturalWidth and height with NaturalHeight.
                        if (cropInfo.Rotate == 0 || cropInfo.Rotate == 180 || cropInfo.Rotate == 360)
                        {
                            // Example: NaturalWidth 1500 and width 1499.95 gives 1500 <= 1500.05,
                            // so width drops to 1499.949; that is still within 0.1 of the edge, so
                            // it becomes 1499.9.
                            if (resultImageData.NaturalWidth <= cropData.Width + 0.1m)
                            {
                                cropData.Width -= 0.001m;
                                if (resultImageData.NaturalWidth <= cropData.Width + 0.1m)
                                {
                                    cropData.Width = resultImageData.NaturalWidth - 0.1m;
                                }
                            }

                            // Height uses a strict comparison and a 0.1 step: NaturalHeight 1000
                            // with height 1000 becomes 999.9, and since 1000 < 1000.0 is false it
                            // stays 999.9.
                            if (resultImageData.NaturalHeight < cropData.Height + 0.1m)
                            {
                                cropData.Height -= 0.1m;
                                if (resultImageData.NaturalHeight < cropData.Height + 0.1m)
                                {
                                    cropData.Height = resultImageData.NaturalHeight - 0.1m;
                                }

                            }
                        }

                        // At 90 or 270 the box lies across the image, so width is capped by
                        // NaturalHeight and height by NaturalWidth, each to 0.1 below.
                        if (cropInfo.Rotate == 90 || cropInfo.Rotate == 270)
                        {

                            if (cropData.Width >= resultImageData.NaturalHeight + 0.1m)
                            {
                                cropData.Width = resultImageData.NaturalHeight - 0.1m;
                            }
                            if (cropData.Height >= resultImageData.NaturalWidth + 0.1m)
                            {
                                cropData.Height = resultImageData.NaturalWidth - 0.1m; ;
                            }

                        }

                        // Sent only after SetAspectRatio succeeded, so the box is applied under
                        // the locked ratio.
                        Cropper2PtResult? outResult2 = await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetData", ImageUId, cropData);
                        if (outResult2?.Status == false)
                            return outResult2;

                    }
                    else
                    {
                        // No saved crop: after locking the ratio, the cropper's own default box is
                        // read back, clamped and sent again.
                        Cropper2PtResult? outResult1 = await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetAspectRatio", ImageUId, AspectRatioCurrent);
                        if (outResult1?.Status == false)
                            return outResult1;

                        Cropper2DataResult? getAsyncResult = await jsRuntime.InvokeAsync<Cropper2DataResult>("Cropper2PtFunctions.GetDataAsync", ImageUId);
                        // A failed read is copied into a Cropper2CropInfoResult, which must derive
                        // from Cropper2PtResult to be returned here.
                        if (getAsyncResult?.Status == false)
                            return new Cropper2CropInfoResult()
                            {
                                Status = getAsyncResult.Status,
                                Exception = getAsyncResult.Exception,
                                Message = getAsyncResult.Message
                            };

                        CropperData? getDataAsyncResult = getAsyncResult.Object;


                        // cropInfo is rebuilt in original-file pixels by multiplying by Scale;
                        // below it only drives the Rotate tests, while the clamping works on the
                        // cropper-pixel data.
                        cropInfo = new CropInfo();
                        cropInfo.Width = Math.Round(getDataAsyncResult.Width * Scale, AspectRatioDecimalPlaces);
                        cropInfo.Height = Math.Round(getDataAsyncResult.Height * Scale, AspectRatioDecimalPlaces);
                        cropInfo.Y = Math.Round(getDataAsyncResult.Y * Scale, AspectRatioDecimalPlaces);
                        cropInfo.X = Math.Round(getDataAsyncResult.X * Scale, AspectRatioDecimalPlaces);
                        // Casting a decimal to int truncates toward zero, so 89.9 becomes 89 and
                        // matches none of the clamping cases.
                        cropInfo.Rotate = (int)getDataAsyncResult.Rotate;
                        cropInfo.ScaleX = (int)getDataAsyncResult.ScaleX;
                        cropInfo.IsSet = true;



                        // Same clamping as the saved-crop branch, applied to the default box the
                        // cropper chose.
                        if (cropInfo.Rotate == 0 || cropInfo.Rotate == 180 || cropInfo.Rotate == 360)
                        {
                            if (resultImageData.NaturalWidth <= getDataAsyncResult.Width + 0.1m)
                            {
                                getDataAsyncResult.Width -= 0.001m;
                                if (resultImageData.NaturalWidth <= getDataAsyncResult.Width + 0.1m)
                                {
                                    getDataAsyncResult.Width = resultImageData.NaturalWidth - 0.1m;
                                }
                            }

                            if (resultImageData.NaturalHeight < getDataAsyncResult.Height + 0.1m)
                            {
                                getDataAsyncResult.Height -= 0.1m;
                                if (resultImageData.NaturalHeight < getDataAsyncResult.Height + 0.1m)
                                {
                                    getDataAsyncResult.Height = resultImageData.NaturalHeight - 0.1m;
                                }

                            }
                        }

                        if (cropInfo.Rotate == 90 || cropInfo.Rotate == 270)
                        {
                            if (getDataAsyncResult.Width >= resultImageData.NaturalHeight + 0.1m)
                            {
                                getDataAsyncResult.Width = resultImageData.NaturalHeight - 0.1m;
                            }
                            if (getDataAsyncResult.Height >= resultImageData.NaturalWidth + 0.1m)
                            {
                                getDataAsyncResult.Height = resultImageData.NaturalWidth - 0.1m; ;
                            }
                        }

                        // The clamped default box is written back to the cropper.
                        Cropper2PtResult? outResult2 = await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetData", ImageUId, getDataAsyncResult);
                        if (outResult2?.Status == false)
                            return outResult2;
                    }

                    // Applied last, after the box is placed; cacheRotate holds the caller's
                    // rotation because cropInfo may have been replaced above.
                    if (cacheRotate != 0)
                    {
                        Cropper2PtResult? outResult3 = await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetCropperRotateTo", ImageUId, cacheRotate);
                        if (outResult3?.Status == false)
                            return outResult3;
                    }


                    // Reached only when every script step above succeeded.
                    IsInitialized = true;
                    IsStartCropped = true;

                }
                catch (Exception ec)
                {
                    // Exception details are dropped; the caller only sees Status = false.
                    return new Cropper2PtResult()
                    {
                        Status = false
                    };
                }
                finally
                {
                    // Runs on every exit, including the early returns on a failed script result,
                    // so Create can be called again.
                    IsStartInitialization = false;
                }
            }

            // Reached after success and also when Create was skipped; then Status is true if an
            // earlier Create succeeded and false while one is still running.
            return new Cropper2PtResult()
            {
                Status = IsInitialized
            };
        }

        /// <summary>
        /// Switches the current ratio between its full and inside-border variant and sends it to
        /// the script.
        /// </summary>
        public async Task<Cropper2PtResult> SetBorder(Border productBorder)
        {
            if (IsInitialized)
            {
                var tempAspectRatio = AspectRatioCurrent;
                Border = productBorder;
                // Exact decimal match; FindIndex returns the first match, so with duplicate ratios
                // the lowest index wins.
                var index = AspectRatios.FindIndex(x => x == tempAspectRatio);

                // Current ratio not in the list, e.g. after SetAspectRatioAsync: NoBorder picks
                // the full ratio [0], any other Border value picks the inside ratio [2].
                if (index == -1)
                {
                    if (Border == Border.NoBorder)
                    {
                        tempAspectRatio = AspectRatios[0];
                    }
                    else
                    {
                        tempAspectRatio = AspectRatios[2];
                    }
                }
                else
                {
                    // Found: indexes 0 and 2 swap and 1 and 3 swap, keeping orientation. Example
                    // with [1.5, 0.667, 1.545, 0.647]: 0.667 becomes 0.647. On this path the new
                    // Border value is not consulted.
                    if (index == 0)
                    {
                        tempAspectRatio = AspectRatios[2];
                    }
                    if (index == 1)
                    {
                        tempAspectRatio = AspectRatios[3];
                    }
                    if (index == 2)
                    {
                        tempAspectRatio = AspectRatios[0];
                    }
                    if (index == 3)
                    {
                        tempAspectRatio = AspectRatios[1];
                    }
                }

                AspectRatioCurrent = tempAspectRatio;

                return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetAspectRatio", ImageUId, AspectRatioCurrent);
            }

            return new Cropper2PtResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };
        }


        /// <summary>
        /// Asks the script to recompute the cropper for this image; any exception is caught and
        /// returned as a failed result carrying its message and stack trace.
        /// </summary>
        public async Task<Cropper2PtResult> Resize()
        {
            try
            {
                if (IsInitialized && !IsDisposed)
                {
                    return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.Resize", ImageUId);
                }

                return new Cropper2PtResult()
                {
                    Status = false,
                    Message = "Cropper it not initialized or disposed."
                };
            }
            catch (Exception ex)
            {
                return new Cropper2CropInfoResult()
                {
                    Status = false,
                    Message = $"Unexpected exception. \r\n Message: {ex?.Message} \r\nStackTrace: {ex?.StackTrace}"
                };
            }
        }

        /// <summary>
        /// Unlike most methods it does not test IsInitialized. AspectRatioCurrent is stored before
        /// the script call, so it changes even when the script fails.
        /// </summary>
        public async Task<Cropper2PtResult> SetAspectRatioAsync(decimal aspectRatio)
        {
            AspectRatioCurrent = aspectRatio;

            Cropper2PtResult? outResult = await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetAspectRatio", ImageUId, aspectRatio);
            if (outResult?.Status == false)
                return outResult;

            // A null script result is treated as success.
            return outResult ?? new Cropper2PtResult()
            {
                Status = true
            };
        }


        /// <summary>
        /// Takes a box already in cropper pixels: values are only rounded, neither divided by Scale
        /// nor clamped. Exceptions are written to the console and rethrown.
        /// </summary>
        public async Task<Cropper2PtResult> SetDataAsync(CropInfo CropInfo)
        {
            try
            {
                if (IsInitialized)
                {
                    if (!IsStartCropped)
                    {
                        Cropper2PtResult? outResult3 = await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.Crop", ImageUId);
                        if (outResult3?.Status == false)
                            return outResult3;
                    }

                    // An empty box is refused with a failed result instead of being sent.
                    if (!CropInfo.IsEmpty())
                    {
                        CropperData cropData = new CropperData();
                        cropData.Width = Math.Round(CropInfo.Width, AspectRatioDecimalPlaces);
                        cropData.Height = Math.Round(CropInfo.Height, AspectRatioDecimalPlaces);
                        cropData.Y = Math.Round(CropInfo.Y, AspectRatioDecimalPlaces);
                        cropData.X = Math.Round(CropInfo.X, AspectRatioDecimalPlaces);
                        cropData.ScaleX = CropInfo.ScaleX;
                        cropData.ScaleY = 1;

                        cropData.Rotate = CropInfo.Rotate;


                        return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetData", ImageUId, cropData);

                    }


                    return new Cropper2PtResult()
                    {
                        Status = false,
                        Message = "Cropper try set null or empty data."
                    };
                }

                return new Cropper2PtResult()
                {
                    Status = false,
                    Message = "Cropper it not initialized."
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Re-reads the loaded image and recomputes Scale against the kept OrgFileWidth; a null
        /// result or failed read changes nothing. Example: OrgFileWidth 6000 with a new
        /// NaturalWidth of 2000 gives Scale 3.000.
        /// </summary>
        public async Task RefreshScale()
        {
            Cropper2ImageResult? asyncResult = await GetImageDataAsync();
            if (asyncResult != null)
            {
                if (asyncResult.Status == true)
                {
                    this.CropperImage = asyncResult.Object;
                    var newScale = GetScale(OrgFileWidth, asyncResult.Object);

                    if (newScale != Scale)
                    {
                        Scale = newScale;
                    }

                }


            }
        }

        /// <summary>
        /// Like SetDataAsync but takes original-file pixels: each value is divided by Scale and the
        /// box is clamped to 0.001 below the image edge, a tighter margin than Create's 0.1.
        /// Exceptions are written to the console and rethrown.
        /// </summary>
        public async Task<Cropper2PtResult> SetCropperDataAsync(CropInfo cropInfo)
        {
            try
            {
                if (IsInitialized)
                {
                    if (!IsStartCropped)
                    {
                        Cropper2PtResult? outResult3 = await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.Crop", ImageUId);
                        if (outResult3?.Status == false)
                            return outResult3;
                    }

                    if (!cropInfo.IsEmpty())
                    {
                        CropperData cropData = new CropperData();
                        cropData.Width = Math.Round(cropInfo.Width / Scale, AspectRatioDecimalPlaces);
                        cropData.Height = Math.Round(cropInfo.Height / Scale, AspectRatioDecimalPlaces);
                        cropData.Y = Math.Round(cropInfo.Y / Scale, AspectRatioDecimalPlaces);
                        cropData.X = Math.Round(cropInfo.X / Scale, AspectRatioDecimalPlaces);

                        // Upright: a width at or over NaturalWidth ends at NaturalWidth - 0.001,
                        // e.g. 1500 against natural 1500 becomes 1499.999; height works the same
                        // against NaturalHeight.
                        if (cropInfo.Rotate == 0 || cropInfo.Rotate == 180 || cropInfo.Rotate == 360)
                        {
                            if (this.CropperImage.NaturalWidth <= cropData.Width)
                            {
                                cropInfo.Width -= 0.001m;
                                if (this.CropperImage.NaturalWidth <= cropData.Width)
                                {
                                    cropData.Width = this.CropperImage.NaturalWidth - 0.001m;
                                }
                            }

                            if (this.CropperImage.NaturalHeight <= cropData.Height)
                            {
                                cropInfo.Height -= 0.001m;
                                if (this.CropperImage.NaturalHeight <= cropData.Height)
                                {
                                    cropData.Height = this.CropperImage.NaturalHeight - 0.001m;
                                }

                            }
                        }

                        // Quarter turn: width is capped by NaturalHeight and height by
                        // NaturalWidth.
                        if (cropInfo.Rotate == 90 || cropInfo.Rotate == 270)
                        {

                            if (cropData.Width >= this.CropperImage.NaturalHeight)
                            {
                                cropData.Width = this.CropperImage.NaturalHeight - 0.001m;
                            }
                            if (cropData.Height >= this.CropperImage.NaturalWidth)
                            {
                                cropData.Height = this.CropperImage.NaturalWidth - 0.001m; ;
                            }

                        }



                        // ScaleX and Rotate pass through unchanged, and ScaleY is always sent as
                        // 1.
                        cropData.ScaleX = cropInfo.ScaleX;
                        cropData.ScaleY = 1;

                        cropData.Rotate = cropInfo.Rotate;


                        return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetData", ImageUId, cropData);


                    }


                    return new Cropper2PtResult()
                    {
                        Status = false,
                        Message = "Cropper try set null or empty data."
                    };
                }

                return new Cropper2PtResult()
                {
                    Status = false,
                    Message = "Cropper it not initialized."
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        public async Task<Cropper2PtResult> SetCropperEventAsync()
        {
            if (IsInitialized)
            {
                return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetCropperEvent", ImageUId);
            }


            return new Cropper2PtResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };
        }

        /// <summary>
        /// Calls the same SetCropperRotateTo that Create uses for the cached rotation, with the
        /// value taken from cropInfo.Rotate.
        /// </summary>
        public async Task<Cropper2PtResult> RotateToImageAsync(CropInfo cropInfo)
        {
            if (IsInitialized)
            {
                return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetCropperRotateTo", ImageUId, cropInfo.Rotate);
            }

            return new Cropper2PtResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };

        }

        public async Task<Cropper2PtResult> RotateToImageAsync(int degree)
        {
            if (IsInitialized)
            {
                return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetCropperRotateTo", ImageUId, degree);
            }

            return new Cropper2PtResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };

        }



        /// <summary>
        /// Swaps the current ratio with its inverse inside the same group: [0] with [1] and [2]
        /// with [3]. Example with [1.5, 0.667, 1.545, 0.647]: 1.5 becomes 0.667. A ratio not in the
        /// list falls back to [0]. The new ratio is stored before the script call.
        /// </summary>
        public async Task<Cropper2PtResult> RotateCropBoxAsync()
        {
            if (IsInitialized)
            {
                var newAspectRatio = this.AspectRatioCurrent;

                if (AspectRatios[0] == newAspectRatio)
                {
                    newAspectRatio = AspectRatios[1];
                }
                else if (AspectRatios[1] == newAspectRatio)
                {
                    newAspectRatio = AspectRatios[0];
                }
                else if (AspectRatios[2] == newAspectRatio)
                {
                    newAspectRatio = AspectRatios[3];
                }
                else if (AspectRatios[3] == newAspectRatio)
                {
                    newAspectRatio = AspectRatios[2];
                }
                else
                {
                    newAspectRatio = AspectRatios[0];
                }

                AspectRatioCurrent = newAspectRatio;

                return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetAspectRatio", ImageUId, AspectRatioCurrent);
            }
            return new Cropper2PtResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };
        }

        /// <summary>
        /// Returns what RotateCropBoxAsync would set, without storing or sending it. It does not
        /// test IsInitialized, and AspectRatios is only filled by Create, so calling it before
        /// Create throws.
        /// </summary>
        public decimal GetRotateCropBoxAspectRatio()
        {
            var newAspectRatio = this.AspectRatioCurrent;

            if (AspectRatios[0] == newAspectRatio)
            {
                newAspectRatio = AspectRatios[1];
            }
            else if (AspectRatios[1] == newAspectRatio)
            {
                newAspectRatio = AspectRatios[0];
            }
            else if (AspectRatios[2] == newAspectRatio)
            {
                newAspectRatio = AspectRatios[3];
            }
            else if (AspectRatios[3] == newAspectRatio)
            {
                newAspectRatio = AspectRatios[2];
            }
            else
            {
                newAspectRatio = AspectRatios[0];
            }

            return newAspectRatio;
        }

        public async Task<Cropper2PtResult> SetScaleXAsync(int scaleX)
        {
            if (IsInitialized)
            {
                return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetScaleX", ImageUId, scaleX);
            }

            return new Cropper2PtResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };
        }

        /// <summary>
        /// Uses SetCropperRotate, a different script function from the SetCropperRotateTo used by
        /// RotateToImageAsync and Create.
        /// </summary>
        public async Task<Cropper2PtResult> RotateImageAsync(int degree)
        {
            if (IsInitialized)
            {
                return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.SetCropperRotate", ImageUId, degree);
            }

            return new Cropper2PtResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };
        }

        /// <summary>
        /// Reads the cropper box and converts it to original-file pixels by multiplying by Scale,
        /// e.g. X 300 with Scale 4 gives 1200; Rotate and ScaleX are truncated to int.
        /// </summary>
        public async Task<Cropper2CropInfoResult> GetCropInfoAsync()
        {
            if (IsInitialized)
            {
                Cropper2DataResult? getAsyncResult = await GetDataAsync();
                if (getAsyncResult?.Status == false)
                    return new Cropper2CropInfoResult()
                    {
                        Status = getAsyncResult.Status,
                        Exception = getAsyncResult.Exception,
                        Message = getAsyncResult.Message
                    };

                CropperData? getDataAsyncResult = getAsyncResult.Object;

                CropInfo cropInfo = new CropInfo();
                cropInfo.Width = Math.Round(getDataAsyncResult.Width * Scale, AspectRatioDecimalPlaces);
                cropInfo.Height = Math.Round(getDataAsyncResult.Height * Scale, AspectRatioDecimalPlaces);
                cropInfo.Y = Math.Round(getDataAsyncResult.Y * Scale, AspectRatioDecimalPlaces);
                cropInfo.X = Math.Round(getDataAsyncResult.X * Scale, AspectRatioDecimalPlaces);
                cropInfo.Rotate = (int)getDataAsyncResult.Rotate;
                cropInfo.ScaleX = (int)getDataAsyncResult.ScaleX;
                cropInfo.IsSet = true;

                return new Cropper2CropInfoResult()
                {
                    Status = true,
                    Message = "Success get crop info",
                    Object = cropInfo
                };
            }

            return new Cropper2CropInfoResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };
        }

        /// <summary>
        /// Same read as GetCropInfoAsync but keeps cropper pixels, only rounded; its output matches
        /// what SetDataAsync takes, while GetCropInfoAsync matches SetCropperDataAsync.
        /// </summary>
        public async Task<Cropper2CropInfoResult> GetDataInfoAsync()
        {
            if (IsInitialized)
            {
                Cropper2DataResult? getAsyncResult = await GetDataAsync();
                if (getAsyncResult?.Status == false)
                    return new Cropper2CropInfoResult()
                    {
                        Status = getAsyncResult.Status,
                        Exception = getAsyncResult.Exception,
                        Message = getAsyncResult.Message
                    };

                CropperData? getDataAsyncResult = getAsyncResult.Object;

                CropInfo cropInfo = new CropInfo();
                cropInfo.Width = Math.Round(getDataAsyncResult.Width, AspectRatioDecimalPlaces);
                cropInfo.Height = Math.Round(getDataAsyncResult.Height, AspectRatioDecimalPlaces);
                cropInfo.Y = Math.Round(getDataAsyncResult.Y, AspectRatioDecimalPlaces);
                cropInfo.X = Math.Round(getDataAsyncResult.X, AspectRatioDecimalPlaces);
                cropInfo.Rotate = (int)getDataAsyncResult.Rotate;
                cropInfo.ScaleX = (int)getDataAsyncResult.ScaleX;
                cropInfo.IsSet = true;

                return new Cropper2CropInfoResult()
                {
                    Status = true,
                    Message = "Success get crop info",
                    Object = cropInfo
                };
            }

            return new Cropper2CropInfoResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };

        }

        /// <summary>
        /// Disable, Enable and Reset below only forward to the script for this image and need a
        /// prior Create.
        /// </summary>
        public async Task<Cropper2PtResult> SetCropperDisabledAsync()
        {
            if (IsInitialized)
            {
                return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.Disable", ImageUId);
            }

            return new Cropper2PtResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };
        }

        public async Task<Cropper2PtResult> SetCropperEnabledAsync()
        {
            if (IsInitialized)
            {
                return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.Enable", ImageUId);
            }

            return new Cropper2PtResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };

        }

        public async Task<Cropper2PtResult> ResetCropperAsync()
        {
            if (IsInitialized)
            {
                return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.Reset", ImageUId);
            }

            return new Cropper2PtResult()
            {
                Status = false,
                Message = "Cropper it not initialized."
            };

        }

        /// <summary>
        /// Called by the script through the reference registered in Create. Converts the box to
        /// original-file pixels and, when it reaches the image edge, sends a corrected box through
        /// SetCropperDataAsync before raising CropOnChange. Being async void it cannot be awaited
        /// by its caller, and every exception inside is swallowed.
        /// </summary>
        [JSInvokable]
        public async void CropperOnChangeEvent(CropperData cropperData)
        {

            if (IsInitialized)
            {
                try
                {
                    CropInfo? cropInfo = new CropInfo();
                    cropInfo.Width = Math.Round(cropperData.Width * Scale, AspectRatioDecimalPlaces); ;
                    cropInfo.Height = Math.Round(cropperData.Height * Scale, AspectRatioDecimalPlaces); ;
                    cropInfo.Y = Math.Round(cropperData.Y * Scale, AspectRatioDecimalPlaces); ;
                    cropInfo.X = Math.Round(cropperData.X * Scale, AspectRatioDecimalPlaces); ;
                    cropInfo.Rotate = (int)cropperData.Rotate;
                    cropInfo.ScaleX = (int)cropperData.ScaleX;
                    cropInfo.IsSet = true;

                    // Set when any edge test below fires; only then is the box sent again.
                    bool isReplace = false;

                    // Upright: the original-file width is shaved by 0.001 when the cropper width
                    // reaches NaturalWidth, and the re-send through SetCropperDataAsync divides by
                    // Scale and clamps it below the edge; height works the same.
                    if (cropInfo.Rotate == 0 || cropInfo.Rotate == 180 || cropInfo.Rotate == 360)
                    {
                        if (this.CropperImage.NaturalWidth <= cropperData.Width)
                        {
                            cropInfo.Width -= 0.001m;
                            isReplace = true;
                            if (this.CropperImage.NaturalWidth <= cropperData.Width)
                            {
                                cropperData.Width = this.CropperImage.NaturalWidth - 0.001m;
                            }
                        }

                        if (this.CropperImage.NaturalHeight <= cropperData.Height)
                        {
                            cropInfo.Height -= 0.001m;
                            isReplace = true;
                            if (this.CropperImage.NaturalHeight <= cropperData.Height)
                            {
                                cropperData.Height = this.CropperImage.NaturalHeight - 0.001m;
                            }
                        }
                    }

                    // Quarter turn: edge hits only set isReplace here, and cropInfo keeps its
                    // values, so the capping against the swapped natural sizes happens in
                    // SetCropperDataAsync.
                    if (cropInfo.Rotate == 90 || cropInfo.Rotate == 270)
                    {

                        if (cropperData.Width >= this.CropperImage.NaturalHeight)
                        {
                            cropperData.Width = this.CropperImage.NaturalHeight - 0.001m;
                            isReplace = true;
                        }
                        if (cropperData.Height >= this.CropperImage.NaturalWidth)
                        {
                            cropperData.Height = this.CropperImage.NaturalWidth - 0.001m;
                            isReplace = true;
                        }
                    }

                    if (isReplace)
                    {
                        // Awaited before the event fires, so listeners are told after the
                        // corrected box has been sent; they receive cropInfo itself.
                        await SetCropperDataAsync(cropInfo);
                    }

                    if (CropOnChange != null)
                    {
                        CropOnChange(this, cropInfo);
                    }
                }
                catch (Exception ex)
                {
                }
            }

        }

        /// <summary>
        /// Lighter handler for moves: converts to original-file pixels and raises CropOnMove, with
        /// no clamping and no call back to the script; exceptions are swallowed.
        /// </summary>
        [JSInvokable]
        public void CropperOnMoveEvent(CropperData cropperData)
        {

            if (IsInitialized)
            {
                try
                {
                    CropInfo? cropInfo = new CropInfo();
                    cropInfo.Width = Math.Round(cropperData.Width * Scale, AspectRatioDecimalPlaces); ;
                    cropInfo.Height = Math.Round(cropperData.Height * Scale, AspectRatioDecimalPlaces); ;
                    cropInfo.Y = Math.Round(cropperData.Y * Scale, AspectRatioDecimalPlaces); ;
                    cropInfo.X = Math.Round(cropperData.X * Scale, AspectRatioDecimalPlaces); ;
                    cropInfo.Rotate = (int)cropperData.Rotate;
                    cropInfo.ScaleX = (int)cropperData.ScaleX;
                    cropInfo.IsSet = true;

                    if (CropOnMove != null)
                    {
                        CropOnMove(this, cropInfo);
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Receives a script error as a JSON string and logs it through the static
        /// SessionService.LogApiService; when that is null nothing is logged. If the JSON cannot be
        /// deserialized, the C# exception is packed into a JavascriptException and logged instead,
        /// with the exception attached.
        /// </summary>
        [JSInvokable]
        public void ExceptionHandle(string csharpException)
        {
            try
            {
                JavascriptException? javascriptException = JsonSerializer.Deserialize<JavascriptException>(csharpException);
                SessionService.LogApiService?.SendLogError($"Cropper2Js.ExceptionHandle1 JS \r\n {javascriptException?.GetStringLog(true)}", nameof(Cropper2Js),callerMemberName: nameof(Cropper2Js.ExceptionHandle));
            }
            catch (Exception ex)
            {
                var cSharpException = new JavascriptException()
                {
                    CallerName = "Cropper2JsExceptionHandle",
                    ExName = $"System.Exception.{ex?.GetType()}",
                    ExMessage = ex?.Message,
                    ExStack = ex?.StackTrace,
                };

                SessionService.LogApiService?.SendLogError($"Cropper2Js.ExceptionHandle2 C# \r\n {cSharpException?.GetStringLog(true)}", nameof(Cropper2Js), ex, callerMemberName: nameof(Cropper2Js.ExceptionHandle));
            }
        }

        /// <summary>
        /// Raw box in cropper pixels, used by GetCropInfoAsync and GetDataInfoAsync.
        /// </summary>
        public async Task<Cropper2DataResult> GetDataAsync()
        {
            if (IsInitialized)
            {
                return await jsRuntime.InvokeAsync<Cropper2DataResult>("Cropper2PtFunctions.GetDataAsync", ImageUId);
            }
            else
            {
                return new Cropper2DataResult()
                {
                    Status = false,
                    Message = "Cropper it not initialized."
                };
            }
        }

        /// <summary>
        /// Returns null rather than a failed result when not initialized; RefreshScale tests for
        /// that.
        /// </summary>
        public async Task<Cropper2ImageResult> GetImageDataAsync()
        {
            if (IsInitialized)
            {
                return await jsRuntime.InvokeAsync<Cropper2ImageResult>("Cropper2PtFunctions.GetImageDataAsync", ImageUId);
            }

            return null;
        }

        /// <summary>
        /// Tests both IsInitialized and IsDisposed, like Resize.
        /// </summary>
        public async Task<Cropper2PtResult> ReplaceUrl(string url)
        {
            if (IsInitialized && !IsDisposed)
            {
                return await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.ReplaceImage", ImageUId, url);
            }

            return new Cropper2PtResult()
            {
                Status = false,
                Message = "Cropper it not initialized or disposed."
            };
        }

        /// <summary>
        /// IsDisposed is set first so Resize and ReplaceUrl refuse while Remove runs; afterwards
        /// the runtime reference and the CropOnChange listener are dropped.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            IsDisposed = true;

            Cropper2PtResult? response = await jsRuntime.InvokeAsync<Cropper2PtResult>("Cropper2PtFunctions.Remove", ImageUId);

            jsRuntime = null;
            CropOnChange = null;

        }

        /// <summary>
        /// Original-file width over the loaded natural width, to three places; a NaturalWidth of 0
        /// throws DivideByZeroException. Example: 4000 / 1333 = 3.00075... becomes 3.001.
        /// </summary>
        private decimal GetScale(decimal resourceFileWith, CropperImage cropperImageData)
        {
            decimal scale = Math.Round(resourceFileWith / cropperImageData.NaturalWidth, AspectRatioDecimalPlaces);
            return scale;
        }

        /// <summary>
        /// Picks the starting crop ratio. With no saved crop it uses the product's optimum size,
        /// minus the border on each side when a border is on. With a saved crop it uses that crop's
        /// own width/height. Example: 1800 x 1200, border 50, Border.WithBorder gives 1700 / 1100 = 1.545.
        /// </summary>
        public static decimal GetAspectRatio(CropInfo cropInfo, MpkProduct shopProduct, decimal productOptimumWidthPx, decimal productOptimumHeightPx, Border border, Orientation orientationProduct, Orientation orientationImage)
        {
            decimal aspectRatio = 0.00m;

            // Nullable only by declaration; both are filled on every path before they are divided.
            decimal? productOptimumWidthOrHeight = 0.00m;
            decimal? productOptimumHeightOrWidth = 0.00m;

            if (cropInfo == null || cropInfo.IsEmpty() || !cropInfo.IsSet)
            {
                productOptimumWidthOrHeight = productOptimumWidthPx;
                productOptimumHeightOrWidth = productOptimumHeightPx;

                if (border == Border.WithBorder)
                {
                    // Only Border.WithBorder subtracts; any other Border value keeps the full
                    // size.
                    productOptimumWidthOrHeight -= shopProduct.BorderSizePx * 2;
                    productOptimumHeightOrWidth -= shopProduct.BorderSizePx * 2;
                }
            }
            else
            {
                productOptimumWidthOrHeight = cropInfo.Width;
                productOptimumHeightOrWidth = cropInfo.Height;
            }

            // No saved crop: equal orientations keep width/height, a horizontal or vertical
            // product with an image of another orientation flips to height/width, and a square
            // product keeps width/height. Example: horizontal 1800 x 1200 product with a vertical
            // image gives 1200 / 1800 = 0.667. A product orientation other than these three leaves
            // the result at 0.
            if (cropInfo == null || cropInfo.IsEmpty() || !cropInfo.IsSet)
            {
                if (orientationProduct == orientationImage)
                {
                    aspectRatio = Math.Round((decimal)productOptimumWidthOrHeight / (decimal)productOptimumHeightOrWidth, AspectRatioDecimalPlaces);
                }
                else
                {
                    if (orientationProduct == Orientation.Horizontal && orientationImage != Orientation.Horizontal)
                    {
                        aspectRatio = Math.Round((decimal)productOptimumHeightOrWidth / (decimal)productOptimumWidthOrHeight, AspectRatioDecimalPlaces);
                    }

                    if (orientationProduct == Orientation.Vertical && orientationImage != Orientation.Vertical)
                    {
                        aspectRatio = Math.Round((decimal)productOptimumHeightOrWidth / (decimal)productOptimumWidthOrHeight, AspectRatioDecimalPlaces);
                    }

                    if (orientationProduct == Orientation.Square && orientationImage != Orientation.Square)
                    {
                        aspectRatio = Math.Round((decimal)productOptimumWidthOrHeight / (decimal)productOptimumHeightOrWidth, AspectRatioDecimalPlaces);
                    }
                }
            }
            else
            {
                // Saved crop: the crop's own width/height, whatever the orientations.
                aspectRatio = Math.Round((decimal)productOptimumWidthOrHeight / (decimal)productOptimumHeightOrWidth, AspectRatioDecimalPlaces);

            }

            return aspectRatio;
        }

        /// <summary>
        /// Builds the four-entry list described at AspectRatios. With no saved crop it works from
        /// the product size, and the order flips when product and image orientation differ, except
        /// that a square product keeps the plain order. With a saved crop, the crop's width and
        /// height replace the product size and the border is still subtracted. Decimal division
        /// throws DivideByZeroException when a side is zero or equals twice the border.
        /// </summary>
        public static List<decimal> GetAspectRatios(CropInfo cropInfo, decimal productWidth, decimal productHeight, decimal productBorderSize, decimal? scale, Orientation orientationProduct, Orientation orientationImage)
        {
            List<decimal> aspectRatios = new List<decimal>();

            if (cropInfo == null || cropInfo.IsEmpty() || !cropInfo.IsSet)
            {
                if (orientationProduct == orientationImage || (orientationProduct == Orientation.Square && orientationImage != Orientation.Square))
                {
                    aspectRatios = new List<decimal>()
                    {
                        Math.Round(productWidth / productHeight, AspectRatioDecimalPlaces),
                        Math.Round(productHeight / productWidth, AspectRatioDecimalPlaces),
                        Math.Round((productWidth - productBorderSize * 2) / (productHeight - productBorderSize * 2), AspectRatioDecimalPlaces),
                        Math.Round((productHeight - productBorderSize * 2) / (productWidth - productBorderSize * 2), AspectRatioDecimalPlaces)
                    };
                }
                else
                {
                    // Example: horizontal 1800 x 1200 product, vertical image, border 50 gives
                    // [0.667, 1.5, 0.647, 1.545], so [0] and [2] match what GetAspectRatio picks
                    // without and with the border.
                    aspectRatios = new List<decimal>()
                    {
                        Math.Round(productHeight / productWidth, AspectRatioDecimalPlaces),
                        Math.Round(productWidth / productHeight, AspectRatioDecimalPlaces),
                        Math.Round((productHeight - productBorderSize * 2) / (productWidth - productBorderSize * 2), AspectRatioDecimalPlaces),
                        Math.Round((productWidth - productBorderSize * 2) / (productHeight - productBorderSize * 2), AspectRatioDecimalPlaces)

                    };
                }
            }
            else
            {
                // Example: a 3000 x 2000 crop with border 50 gives [1.5, 0.667, 2900 / 1900 =
                // 1.526, 0.655].
                aspectRatios = new List<decimal>()
                {
                    Math.Round(cropInfo.Width / cropInfo.Height, AspectRatioDecimalPlaces),
                    Math.Round(cropInfo.Height / cropInfo.Width , AspectRatioDecimalPlaces),
                    Math.Round((cropInfo.Width - productBorderSize * 2) / (cropInfo.Height - productBorderSize * 2), AspectRatioDecimalPlaces),
                    Math.Round((cropInfo.Height - productBorderSize * 2) / (cropInfo.Width - productBorderSize * 2),AspectRatioDecimalPlaces),
                };
            }

            return aspectRatios;
        }
    }
}
