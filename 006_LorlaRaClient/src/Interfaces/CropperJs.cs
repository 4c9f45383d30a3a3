/*
 * Wraps a browser-side image cropper reached through JS interop and converts crop rectangles
 * between original-file pixels (CropInfo) and the cropper's natural-image pixels using one Scale
 * factor. Create must run first. It registers a .NET reference, builds the cropper, reads the
 * image size to derive Scale, fills two parallel four-slot aspect-ratio lists, and applies either
 * a saved crop or the default ratio; only then does it set IsInitialized, which most other methods
 * check before acting. Slots 0 and 1 hold the full ratio and its inverse, slots 2 and 3 the same
 * with the border removed, and the border and rotate methods move between these slots. User edits
 * come back through CropperEvent, which scales them up and raises CropOnChange.
 */
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Color = System.Drawing.Color;
using System.Drawing;
using MelnoLia.CosmosDb.Model.Mpk;
using Microsoft.AspNetCore.Components;
using Azure.Core;
using Azure;
using System.Text.Json.Serialization;
using MelnoLia.Common;
using System.Text.Json;
using System.Reflection.Metadata;

namespace LorlaRa.Client.Interfaces
{
    public class CropperJs : IAsyncDisposable
    {
        /// <summary>
        /// Runtime used for every call into the JS cropper functions.
        /// </summary>
        private IJSRuntime jsRuntime;
        /// <summary>
        /// Set true only at the very end of Create, after every interop call there has succeeded;
        /// most public methods silently do nothing or return null while it is false.
        /// </summary>
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Set at the start of Create, so it stays true even if a later interop call throws before
        /// IsInitialized is reached.
        /// </summary>
        public bool IsStartInitialization { get; private set; }
        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Receives crops already converted to original-file pixels by CropperEvent.
        /// </summary>
        public EventHandler<CropInfo>? CropOnChange { get; set; }
        public CropperJs(IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
            // Created once per instance and handed to the JS side in Create so it can call
            // CropperEvent; released in DisposeAsync.
            dotNetReference = DotNetObjectReference.Create(this);
        }
        private DotNetObjectReference<CropperJs> dotNetReference { get; set; }
        /// <summary>
        /// Current border choice; written by Create and SetBorder and compared against the caller's
        /// border in the three-argument SetCropperDataAsync.
        /// </summary>
        public Border Border { get; set; }
        /// <summary>
        /// Key that picks this cropper on the JS side; passed with every interop call.
        /// </summary>
        private string ImageUId { get; set; }
        /// <summary>
        /// Shared rounding precision for scale, aspect ratios and all converted coordinates.
        /// </summary>
        private static int AspectRatioDecimalPlaces = 3;
        /// <summary>
        /// Four ratios computed with the border in original pixels; AspectRatioCurrent is always
        /// matched against this list to find a slot index.
        /// </summary>
        private List<decimal> AspectRatios { get; set; }
        /// <summary>
        /// Same slot order as AspectRatios, but the border is divided by Scale before it is
        /// subtracted; the value at the matching index is the one sent to JS.
        /// </summary>
        private List<decimal> AspectRatiosScaled { get; set; }
        /// <summary>
        /// Kept as a value from the unscaled list, so its scaled partner can be found by IndexOf.
        /// </summary>
        private decimal AspectRatioCurrent { get; set; }
        /// <summary>
        /// Original width divided by the cropper's natural width. Divide by it to go from file
        /// pixels to cropper pixels and multiply to go back; for example 4000 / 1000 gives 4.
        /// </summary>
        public decimal Scale { get; private set; }
        /// <summary>
        /// Set by Create after its Crop call; the SetCropperDataAsync overloads issue Crop
        /// themselves only while this is false.
        /// </summary>
        private bool IsStartCropped { get; set; }

        /// <summary>
        /// Runs its setup only once; later calls on an initialized instance return without doing
        /// anything. onUiRefresh is invoked twice: once after the cropper is created and wired, and
        /// once after the initial crop or ratio is applied.
        /// </summary>
        public async Task Create(MpkProduct shopProduct, ProductItem productItem, Border border, decimal orgFileWidth, CropInfo cropInfo, string imageUId, Orientation orientationProduct, Orientation orientationImage, bool isBlock, Action onUiRefresh)
        {
            #region Functions
            // Both local helpers prefer the item-specific optimum size when productItem is given
            // and otherwise fall back to the product's own size.
            decimal productOptimumHeightPx()
            {
                if (productItem != null)
                {
                    return ProductItem.GetProductOptimumHeightPx(shopProduct, productItem);
                }
                else
                {
                    return shopProduct.OptimumHeightPx;
                }
            }
            decimal productOptimumWidthPx()
            {
                if (productItem != null)
                {
                    return ProductItem.GetProductOptimumWidthPx(shopProduct, productItem);
                }
                else
                {
                    return shopProduct.OptimumWidthPx;
                }
            }



            #endregion


            if (!IsInitialized)
            {
                IsStartInitialization = true;
                Border = border;
                ImageUId = imageUId;
                // Init runs before Create so that the JS side already holds the .NET reference
                // when events are wired.
                await jsRuntime.InvokeVoidAsync("CropperPtFunctions.Init", dotNetReference, ImageUId);
                await jsRuntime.InvokeAsync<dynamic>("CropperPtFunctions.Create", ImageUId, 1, ViewMode.Restrict2, cropInfo.Rotate, isBlock);
                // The interop result arrives as a System.Text.Json JsonElement. It is turned back
                // into raw JSON and parsed with Newtonsoft into CropperImage; GetDataAsync,
                // GetImageDataAsync and CropperEvent use the same pattern.
                dynamic cropperImage = (await jsRuntime.InvokeAsync<dynamic>("CropperPtFunctions.GetImageDataAsync", ImageUId));
                var temp1 = (JsonElement)cropperImage;
                string json = temp1.GetRawText();
                var cropperImageData = JsonConvert.DeserializeObject<CropperImage>(json);
                // Scale is computed before the ratio lists because the scaled list needs it.
                Scale = GetScale(orgFileWidth, cropperImageData);
                // The two lists differ only in how the border enters the calculation. For example,
                // with border 100 and Scale 4, the scaled list subtracts 25 per side instead of
                // 100.
                AspectRatios = GetAspectRatios(cropInfo, productOptimumWidthPx(), productOptimumHeightPx(), shopProduct.BorderSizePx, null, orientationProduct, orientationImage);
                AspectRatiosScaled = GetAspectRatios(cropInfo, productOptimumWidthPx(), productOptimumHeightPx(), shopProduct.BorderSizePx, Scale, orientationProduct, orientationImage);
                // The current ratio comes from the saved crop or the product size, with the border
                // removed when WithBorder is chosen, so it normally equals slot 0 or slot 2 of
                // AspectRatios after rounding.
                AspectRatioCurrent = GetAspectRatio(cropInfo, shopProduct, productItem, border, orientationProduct, orientationImage);

                // The crop box and the change event are set up before any saved geometry is
                // applied.
                await jsRuntime.InvokeVoidAsync("CropperPtFunctions.Crop", ImageUId);
                await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetCropperEvent", ImageUId);
                onUiRefresh();


                // For a saved crop, the ratio is locked only when the current value appears in the
                // list; the saved rectangle is restored either way.
                if (!cropInfo.IsEmpty())
                {
                    if (AspectRatios.Any(x => x.Equals(AspectRatioCurrent)))
                    {
                        int index = AspectRatios.IndexOf(AspectRatioCurrent);
                        decimal aspectScaled = AspectRatiosScaled[index];
                        await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetAspectRatio", ImageUId, aspectScaled);
                    }

                    // File pixels are converted to cropper pixels. For example, width 2000 with
                    // Scale 4 becomes 500.000.
                    CropperData cropperData = new CropperData();
                    cropperData.Width = decimal.Round(cropInfo.Width / Scale, AspectRatioDecimalPlaces);
                    cropperData.Height = decimal.Round(cropInfo.Height / Scale, AspectRatioDecimalPlaces);
                    cropperData.Y = decimal.Round(cropInfo.Y / Scale, AspectRatioDecimalPlaces);
                    cropperData.X = decimal.Round(cropInfo.X / Scale, AspectRatioDecimalPlaces);
                    cropperData.ScaleX = 1;
                    cropperData.ScaleY = 1;
                    cropperData.Rotate = cropInfo.Rotate;


                    // For 0, 180 or 360 degrees the box is checked against the natural width and
                    // height; for 90 or 270 it is checked crosswise, because the box width then
                    // lies along the image height. A side that reaches the limit is pulled just
                    // below it. The upright branch first trims 0.001 and clamps only if that is
                    // not enough: with natural width 1000, width 1000 becomes 999.999, while width
                    // 1002 becomes 1001.999 and is then clamped to 999.999. Other angles skip this
                    // check.
                    if (cropInfo.Rotate == 0 || cropInfo.Rotate == 180 || cropInfo.Rotate == 360)
                    {
                        if (cropperImageData.NaturalWidth <= cropperData.Width)
                        {
                            cropperData.Width -= 0.001M;
                            if (cropperImageData.NaturalWidth <= cropperData.Width)
                            {
                                cropperData.Width = cropperImageData.NaturalWidth - 0.001M;
                            }
                        }

                        if (cropperImageData.NaturalHeight < cropperData.Height)
                        {
                            cropperData.Height -= 0.001M;
                            if (cropperImageData.NaturalHeight < cropperData.Height)
                            {
                                cropperData.Height = cropperImageData.NaturalHeight - 0.001M;
                            }
                        }
                    }
                    else if (cropInfo.Rotate == 90 || cropInfo.Rotate == 270)
                    {
                        if (cropperData.Width >= cropperImageData.NaturalHeight)
                        {
                            cropperData.Width = cropperImageData.NaturalHeight - 0.001M;
                        }

                        if (cropperData.Height >= cropperImageData.NaturalWidth)
                        {
                            cropperData.Height = cropperImageData.NaturalWidth - 0.001M;
                        }
                    }


                    // Unlike the SetCropperDataAsync overloads, this call sends the saved rotation
                    // rather than 0.
                    await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetData", ImageUId, cropperData);
                }
                else
                {
                    int index = AspectRatios.IndexOf(AspectRatioCurrent);
                    decimal AspectScaled = AspectRatiosScaled[index];
                    await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetAspectRatio", ImageUId, AspectScaled);
                }

                // Both flags are set only after the initial crop or ratio has been sent.
                IsInitialized = true;
                IsStartCropped = true;
                onUiRefresh();
            }

        }
        /// <summary>
        /// Switches between the full and the bordered variant of the current ratio while keeping
        /// its orientation, swapping slot 0 with 2 and slot 1 with 3. When the current ratio is
        /// found, the new slot depends only on its old slot and not on the border value passed in.
        /// For example, with product 3000x2000 and border 100, 1.5 becomes 1.556. When it is not
        /// found, NoBorder falls back to slot 0 and any other border to slot 2.
        /// </summary>
        public async Task SetBorder(Border productBorder)
        {
            decimal tempAspectRatio = AspectRatioCurrent;
            Border = productBorder;
            // FindIndex returns the first match, so for a square product without a usable border,
            // where slots 0 and 1 are both 1, the result is slot 0.
            int index = AspectRatios.FindIndex(x => x == tempAspectRatio);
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
                if (index == 0)
                    tempAspectRatio = AspectRatios[2];
                if (index == 1)
                    tempAspectRatio = AspectRatios[3];
                if (index == 2)
                    tempAspectRatio = AspectRatios[0];
                if (index == 3)
                    tempAspectRatio = AspectRatios[1];
            }
            AspectRatioCurrent = tempAspectRatio;
            int index2 = AspectRatios.IndexOf(AspectRatioCurrent);
            decimal AspectScaled = AspectRatiosScaled[index2];
            await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetAspectRatio", ImageUId, AspectScaled);
        }
        /// <summary>
        /// Does nothing before Create has finished. A null or empty crop only ensures that the crop
        /// box exists. The ratio changes only if aspectRatio appears exactly in the unscaled list;
        /// otherwise the current lock is kept and only the rectangle is sent. Any exception is
        /// written to the console and rethrown.
        /// </summary>
        public async Task SetCropperDataAsync(CropInfo CropInfo, decimal aspectRatio)
        {
            try
            {

                if (IsInitialized)
                {
                    if (!IsStartCropped)
                        await jsRuntime.InvokeVoidAsync("CropperPtFunctions.Crop", ImageUId);

                    if (CropInfo != null && !CropInfo.IsEmpty())
                    {
                        if (AspectRatios.Any(x => x.Equals(aspectRatio)))
                        {
                            AspectRatioCurrent = aspectRatio;
                            int index = AspectRatios.IndexOf(AspectRatioCurrent);
                            decimal AspectScaled = AspectRatiosScaled[index];
                            await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetAspectRatio", ImageUId, AspectScaled);
                        }
                        CropperData cropperData = new CropperData();
                        cropperData.Width = decimal.Round(CropInfo.Width / Scale, AspectRatioDecimalPlaces);
                        cropperData.Height = decimal.Round(CropInfo.Height / Scale, AspectRatioDecimalPlaces);
                        cropperData.Y = decimal.Round(CropInfo.Y / Scale, AspectRatioDecimalPlaces);
                        cropperData.X = decimal.Round(CropInfo.X / Scale, AspectRatioDecimalPlaces);
                        cropperData.ScaleX = 1;
                        cropperData.ScaleY = 1;
                        // Rotation is always sent as 0 here, whatever CropInfo.Rotate holds.
                        cropperData.Rotate = 0;
                        await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetData", ImageUId, cropperData);
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
        /// <summary>
        /// A border change takes priority: SetBorder then chooses the ratio, and the aspectRatio
        /// argument is ignored. Unlike the two-argument overload, CropInfo is used without a null
        /// check, so callers must pass one.
        /// </summary>
        public async Task SetCropperDataAsync(CropInfo CropInfo, Border productBorder, decimal aspectRatio)
        {
            if (IsInitialized)
            {
                if (!IsStartCropped)
                    await jsRuntime.InvokeVoidAsync("CropperPtFunctions.Crop", ImageUId);
                if (!CropInfo.IsEmpty())
                {
                    if (productBorder != this.Border)
                    {
                        await this.SetBorder(productBorder);
                    }
                    else if (AspectRatios.Any(x => x.Equals(aspectRatio)))
                    {
                        AspectRatioCurrent = aspectRatio;
                        int index = AspectRatios.IndexOf(AspectRatioCurrent);
                        decimal AspectScaled = AspectRatiosScaled[index];
                        await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetAspectRatio", ImageUId, AspectScaled);
                    }


                    // Same file-to-cropper conversion as in Create, without the edge clamping.
                    CropperData cropperData = new CropperData();
                    cropperData.Width = decimal.Round(CropInfo.Width / Scale, AspectRatioDecimalPlaces);
                    cropperData.Height = decimal.Round(CropInfo.Height / Scale, AspectRatioDecimalPlaces);
                    cropperData.Y = decimal.Round(CropInfo.Y / Scale, AspectRatioDecimalPlaces);
                    cropperData.X = decimal.Round(CropInfo.X / Scale, AspectRatioDecimalPlaces);
                    cropperData.ScaleX = 1;
                    cropperData.ScaleY = 1;
                    cropperData.Rotate = 0;
                    await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetData", ImageUId, cropperData);
                }
            }
        }
        /// <summary>
        /// Re-attaches the JS change callback; this is needed only if the JS side has dropped it,
        /// because Create already wires it once.
        /// </summary>
        public async Task SetCropperEventAsync()
        {
            if (IsInitialized)
            {
                await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetCropperEvent", ImageUId);
            }
        }
        /// <summary>
        /// Forwards CropInfo.Rotate as the rotation angle without checking IsInitialized.
        /// </summary>
        public async Task RotateImageAsync(CropInfo CropInfo)
        {
            await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetCropperRotate", ImageUId, CropInfo.Rotate);
        }
        /// <summary>
        /// Flips the box orientation while keeping the border variant, swapping slot 0 with 1 and
        /// slot 2 with 3; for example 1.5 becomes 0.667. If the current ratio matches no slot, it
        /// falls back to slot 0.
        /// </summary>
        public async Task RotateCropBoxAsync(CropInfo cropInfo)
        {
            if (IsInitialized)
            {

                var tempAspectRatio = AspectRatioCurrent;

                if (AspectRatios[0] == tempAspectRatio)
                    tempAspectRatio = AspectRatios[1];
                else if (AspectRatios[1] == tempAspectRatio)
                    tempAspectRatio = AspectRatios[0];
                else if (AspectRatios[2] == tempAspectRatio)
                    tempAspectRatio = AspectRatios[3];
                else if (AspectRatios[3] == tempAspectRatio)
                    tempAspectRatio = AspectRatios[2];
                else
                    tempAspectRatio = AspectRatios[0];

                AspectRatioCurrent = tempAspectRatio;
                int index = AspectRatios.IndexOf(AspectRatioCurrent);
                decimal AspectScaled = AspectRatiosScaled[index];
                await jsRuntime.InvokeVoidAsync("CropperPtFunctions.SetAspectRatio", ImageUId, AspectScaled);
            }
        }
        /// <summary>
        /// Reverse of the conversion in Create: cropper pixels are multiplied by Scale and rounded.
        /// For example, width 500.123 with Scale 4 gives 2000.492, so values may shift in the last
        /// decimal after a round trip. Rotate is truncated to int. Returns null before
        /// initialization.
        /// </summary>
        public async Task<CropInfo> GetCropInfoAsync()
        {
            if (IsInitialized)
            {
                var cropperDataJ = await GetDataAsync();
                return new CropInfo()
                {
                    Width = decimal.Round(cropperDataJ.Width * Scale, AspectRatioDecimalPlaces),
                    Height = decimal.Round(cropperDataJ.Height * Scale, AspectRatioDecimalPlaces),
                    Y = decimal.Round(cropperDataJ.Y * Scale, AspectRatioDecimalPlaces),
                    X = decimal.Round(cropperDataJ.X * Scale, AspectRatioDecimalPlaces),
                    Rotate = (int)cropperDataJ.Rotate
                };
            }
            else return null;
        }

        /// <summary>
        /// Called from JS when the crop changes. Events that arrive before Create has finished are
        /// dropped. The data is converted to file pixels exactly as in GetCropInfoAsync and then
        /// handed to CropOnChange.
        /// </summary>
        [JSInvokable]
        public void CropperEvent(dynamic cropperDataJs, dynamic imageDataJs)
        {
            if (IsInitialized)
            {
                var temp1 = (JsonElement)cropperDataJs;
                string json = temp1.GetRawText();
                var cropperDataJ = Newtonsoft.Json.JsonConvert.DeserializeObject<CropperData>(json);
                var cropInfo = new CropInfo();
                cropInfo.Width = decimal.Round(cropperDataJ.Width * Scale, AspectRatioDecimalPlaces);
                cropInfo.Height = decimal.Round(cropperDataJ.Height * Scale, AspectRatioDecimalPlaces);
                cropInfo.Y = decimal.Round(cropperDataJ.Y * Scale, AspectRatioDecimalPlaces);
                cropInfo.X = decimal.Round(cropperDataJ.X * Scale, AspectRatioDecimalPlaces);
                cropInfo.Rotate = (int)cropperDataJ.Rotate;
                CropOnChange(this, cropInfo);
            }
        }

        /// <summary>
        /// Returns CropBox data
        /// </summary>
        /// <returns>CropBox data</returns>
        public async Task<CropperData> GetDataAsync()
        {
            // Returns the raw crop box in cropper pixels, without scaling, or null before
            // initialization.
            if (IsInitialized)
            {
                dynamic cropperData = await jsRuntime.InvokeAsync<dynamic>("CropperPtFunctions.GetDataAsync", ImageUId);
                var temp1 = (JsonElement)cropperData;
                string json = temp1.GetRawText();
                return JsonConvert.DeserializeObject<CropperData>(json);
            }
            return null;
        }

        public async Task<CropperImage> GetImageDataAsync()
        {
            // Reads the cropper's current image data, as Create does, but only after
            // initialization; otherwise returns null.
            if (IsInitialized)
            {
                dynamic cropperImage = (await jsRuntime.InvokeAsync<dynamic>("CropperPtFunctions.GetImageDataAsync", ImageUId));
                var temp1 = (JsonElement)cropperImage;
                string json = temp1.GetRawText();
                return JsonConvert.DeserializeObject<CropperImage>(json);
            }
            return null;
        }

        public async Task ReplaceUrl(string url)
        {
            // Swaps the displayed image only while the cropper is live; after DisposeAsync the
            // flag stops further calls.
            if (IsInitialized && !IsDisposed)
            {
                await jsRuntime.InvokeVoidAsync("CropperPtFunctions.ReplaceImage", ImageUId, url);
            }
        }

        public async ValueTask DisposeAsync()
        {
            // The flag is set before the awaits, so ReplaceUrl stops at once. The JS cropper is
            // removed while the .NET reference is still valid, and the reference is released
            // afterwards.
            this.IsDisposed = true;
            await jsRuntime.InvokeVoidAsync("CropperPtFunctions.Remove", ImageUId);
            dotNetReference.Dispose();
        }

        /// <summary>
        /// Calculates the ratio between the original resource image width and the image width from javascript
        /// </summary>
        /// <param name="resourceFileWith">width of the original resource image</param>
        /// <param name="cropperImageData">returned javascript object</param>
        /// <returns></returns>
        private decimal GetScale(decimal resourceFileWith, CropperImage cropperImageData)
        {
            // Rounded to three places; for example 3000 / 1024 = 2.9296875 becomes 2.930. A
            // natural width of 0 makes the decimal division throw DivideByZeroException.
            return decimal.Round(resourceFileWith / cropperImageData.NaturalWidth, AspectRatioDecimalPlaces);
        }

        /// <summary>
        /// Computes one ratio to match against GetAspectRatios. It starts from the saved crop size
        /// or, when the crop is empty, from the product's optimum size; with an empty crop and no
        /// product, width and height stay 0 and the division throws. WithBorder removes the border
        /// from both sides of each dimension.
        /// </summary>
        public static decimal GetAspectRatio(CropInfo cropInfo, MpkProduct shopProduct, ProductItem productItem, Border border, Orientation orientationProduct, Orientation orientationImage)
        {
            #region Functions
            decimal productOptimumHeightPx()
            {
                if (productItem != null)
                {
                    return ProductItem.GetProductOptimumHeightPx(shopProduct, productItem);
                }
                else
                {
                    return shopProduct.OptimumHeightPx;
                }
            }
            decimal productOptimumWidthPx()
            {
                if (productItem != null)
                {
                    return ProductItem.GetProductOptimumWidthPx(shopProduct, productItem);
                }
                else
                {
                    return shopProduct.OptimumWidthPx;
                }
            }
            #endregion

            decimal AspectRatio = 0.00M;
            decimal width = 0.00M;
            decimal height = 0.00M;


            if (cropInfo.IsEmpty())
            {
                // set initial crop area to the optimum product dimensions
                // check if shop product is not null
                if (shopProduct != null)
                {
                    width = productOptimumWidthPx();
                    height = productOptimumHeightPx();
                }
            }
            else
            {
                width = cropInfo.Width;
                height = cropInfo.Height;
            }
            // cut border size from product dimensions
            if (shopProduct != null && border == Border.WithBorder)
            {
                width -= (shopProduct.BorderSizePx * 2);
                height -= (shopProduct.BorderSizePx * 2);
            }
            // Orientation matters only for an empty crop. A Horizontal or Vertical product shown
            // on an image of another orientation gets height / width; for the example above, 1800
            // / 2800 gives 0.643. A Square product keeps width / height. A saved crop always uses
            // its own width / height.
            if (cropInfo == null || cropInfo.IsEmpty())
            {
                if (orientationProduct == orientationImage)
                {
                    AspectRatio = decimal.Round(width / height, AspectRatioDecimalPlaces);
                }
                else
                {
                    if (orientationProduct == Orientation.Horizontal && orientationImage != Orientation.Horizontal)
                    {
                        AspectRatio = decimal.Round(height / width, AspectRatioDecimalPlaces);
                    }
                    if (orientationProduct == Orientation.Vertical && orientationImage != Orientation.Vertical)
                    {
                        AspectRatio = decimal.Round(height / width, AspectRatioDecimalPlaces);
                    }
                    if (orientationProduct == Orientation.Square && orientationImage != Orientation.Square)
                    {
                        AspectRatio = decimal.Round(width / height, AspectRatioDecimalPlaces);
                    }
                }
            }
            else
            {
                AspectRatio = decimal.Round(width / height, AspectRatioDecimalPlaces);
            }
            return AspectRatio;
        }

        /// <summary>
        /// Builds the four-slot list: the base ratio, its inverse, then the same pair with two
        /// border widths removed from each dimension. When scale is given, the border is first
        /// divided by it, and the first two slots are the same as in the unscaled list. A saved
        /// crop uses its own size and ignores orientation. If the orientations differ and no
        /// product case matches, the list stays empty.
        /// </summary>
        public static List<decimal> GetAspectRatios(CropInfo cropInfo, decimal productWidth, decimal productHeight, decimal productBorderSize, decimal? scale, Orientation orientationProduct, Orientation orientationImage)
        {
            var listOfAspectRatio = new List<decimal>();

            if (cropInfo == null || cropInfo.IsEmpty())
            {
                if (orientationProduct == orientationImage)
                {
                    if (scale == null)
                    {
                        // Example: 3000x2000 with border 100 gives 1.5, 0.667, 2800/1800 = 1.556
                        // and 1800/2800 = 0.643.
                        listOfAspectRatio = new List<decimal>
                        {
                            decimal.Round(productWidth / productHeight, AspectRatioDecimalPlaces),
                            decimal.Round(productHeight / productWidth, AspectRatioDecimalPlaces),
                            decimal.Round((productWidth - (productBorderSize * 2)) / (productHeight - (productBorderSize * 2)), AspectRatioDecimalPlaces),
                            decimal.Round((productHeight - (productBorderSize * 2)) / (productWidth - (productBorderSize * 2)), AspectRatioDecimalPlaces)
                        };

                    }
                    else
                    {
                        // Same example with scale 4: the border becomes 25, so slots 2 and 3 are
                        // 2950/1950 = 1.513 and 1950/2950 = 0.661.
                        listOfAspectRatio = new List<decimal>
                        {
                            decimal.Round(productWidth / productHeight, AspectRatioDecimalPlaces),
                            decimal.Round(productHeight / productWidth, AspectRatioDecimalPlaces),
                            decimal.Round(((productWidth - (productBorderSize / scale.Value * 2)) / (productHeight - (productBorderSize / scale.Value * 2))), AspectRatioDecimalPlaces),
                            decimal.Round((productHeight - (productBorderSize / scale.Value * 2)) / (productWidth - (productBorderSize/ scale.Value * 2)), AspectRatioDecimalPlaces)
                        };

                    }
                }
                else
                {
                    // A Horizontal or Vertical product on an image of another orientation puts
                    // height / width first, so slot 0 follows the image's orientation; the border
                    // pair is swapped in the same way.
                    if (orientationProduct == Orientation.Horizontal && orientationImage != Orientation.Horizontal)
                    {
                        if (scale == null)
                        {
                            listOfAspectRatio = new List<decimal>
                            {
                                decimal.Round(productHeight / productWidth, AspectRatioDecimalPlaces),
                                decimal.Round(productWidth / productHeight, AspectRatioDecimalPlaces),
                                decimal.Round((productHeight - (productBorderSize * 2)) / (productWidth - (productBorderSize * 2)), AspectRatioDecimalPlaces),
                                decimal.Round((productWidth - (productBorderSize * 2)) / (productHeight - (productBorderSize * 2)), AspectRatioDecimalPlaces),
                            };

                        }
                        else
                        {
                            listOfAspectRatio = new List<decimal>
                            {
                                decimal.Round(productHeight / productWidth, AspectRatioDecimalPlaces),
                                decimal.Round(productWidth / productHeight, AspectRatioDecimalPlaces),
                                decimal.Round(((productHeight - (productBorderSize / scale.Value * 2)) / (productWidth - (productBorderSize / scale.Value * 2))), AspectRatioDecimalPlaces),
                                decimal.Round((productWidth - (productBorderSize / scale.Value * 2)) / (productHeight - (productBorderSize/ scale.Value * 2)), AspectRatioDecimalPlaces)
                            };

                        }

                    }
                    if (orientationProduct == Orientation.Vertical && orientationImage != Orientation.Vertical)
                    {
                        if (scale == null)
                        {
                            listOfAspectRatio = new List<decimal>
                            {
                                decimal.Round(productHeight / productWidth, AspectRatioDecimalPlaces),
                                decimal.Round(productWidth / productHeight, AspectRatioDecimalPlaces),
                                decimal.Round((productHeight - (productBorderSize * 2)) / (productWidth - (productBorderSize * 2)), AspectRatioDecimalPlaces),
                                decimal.Round((productWidth - (productBorderSize * 2)) / (productHeight - (productBorderSize * 2)), AspectRatioDecimalPlaces)
                            };

                        }
                        else
                        {
                            listOfAspectRatio = new List<decimal>
                            {
                                decimal.Round(productHeight / productWidth, AspectRatioDecimalPlaces),
                                decimal.Round(productWidth / productHeight, AspectRatioDecimalPlaces),
                                decimal.Round(((productHeight - (productBorderSize / scale.Value * 2)) / (productWidth - (productBorderSize / scale.Value * 2))), AspectRatioDecimalPlaces),
                                decimal.Round(((productWidth - (productBorderSize/ scale.Value * 2))) / (productHeight - (productBorderSize / scale.Value * 2)), AspectRatioDecimalPlaces)
                            };

                        }

                    }
                    // A Square product keeps the same slot order as the matching-orientation case.
                    if (orientationProduct == Orientation.Square && orientationImage != Orientation.Square)
                    {
                        if (scale == null)
                        {
                            listOfAspectRatio = new List<decimal>
                            {
                                decimal.Round(productWidth / productHeight, AspectRatioDecimalPlaces),
                                decimal.Round(productHeight / productWidth, AspectRatioDecimalPlaces),
                                decimal.Round((productWidth - (productBorderSize * 2)) / (productHeight - (productBorderSize * 2)), AspectRatioDecimalPlaces),
                                decimal.Round((productHeight - (productBorderSize * 2)) / (productWidth - (productBorderSize * 2)), AspectRatioDecimalPlaces),
                            };

                        }
                        else
                        {
                            listOfAspectRatio = new List<decimal>
                            {
                                decimal.Round(productWidth / productHeight, AspectRatioDecimalPlaces),
                                decimal.Round(productHeight / productWidth, AspectRatioDecimalPlaces),
                                decimal.Round(((productWidth - (productBorderSize / scale.Value * 2))) / (productHeight - (productBorderSize / scale.Value * 2)), AspectRatioDecimalPlaces),
                                decimal.Round((productHeight - (productBorderSize / scale.Value * 2)) / (productWidth - (productBorderSize / scale.Value * 2)), AspectRatioDecimalPlaces),
                            };

                        }

                    }

                }
            }
            else
            {
                // For a saved crop, the border is removed from the crop's own width and height
                // instead of from the product size.
                if (scale == null)
                {
                    listOfAspectRatio = new List<decimal>
                    {
                      decimal.Round(cropInfo.Width / cropInfo.Height, AspectRatioDecimalPlaces),
                      decimal.Round(cropInfo.Height / cropInfo.Width, AspectRatioDecimalPlaces),
                      decimal.Round((cropInfo.Width - (productBorderSize * 2)) / (cropInfo.Height - (productBorderSize * 2)), AspectRatioDecimalPlaces),
                      decimal.Round((cropInfo.Height - (productBorderSize * 2)) / (cropInfo.Width - (productBorderSize * 2)), AspectRatioDecimalPlaces)
                    };
                }
                else
                {
                    listOfAspectRatio = new List<decimal>
                    {
                      decimal.Round(cropInfo.Width / cropInfo.Height, AspectRatioDecimalPlaces),
                      decimal.Round(cropInfo.Height / cropInfo.Width, AspectRatioDecimalPlaces),
                      decimal.Round((cropInfo.Width - (productBorderSize /scale.Value * 2)) / (cropInfo.Height - (productBorderSize /scale.Value * 2)), AspectRatioDecimalPlaces),
                      decimal.Round((cropInfo.Height - (productBorderSize /scale.Value * 2)) / (cropInfo.Width - (productBorderSize / scale.Value * 2)), AspectRatioDecimalPlaces)
                    };
                }

            }
            return listOfAspectRatio;
        }
    }

    /// <summary>
    /// Crop box exchanged with JS in cropper pixels. The Newtonsoft names are used when reading the
    /// JS results, and the System.Text.Json names when IJSRuntime serializes outgoing data, so both
    /// must keep the same lowercase keys.
    /// </summary>
    public class CropperData
    {
        [JsonProperty("x")]
        [JsonPropertyName("x")]
        public decimal X { get; set; }
        [JsonProperty("y")]
        [JsonPropertyName("y")]
        public decimal Y { get; set; }
        [JsonProperty("width")]
        [JsonPropertyName("width")]
        public decimal Width { get; set; }
        [JsonProperty("height")]
        [JsonPropertyName("height")]
        public decimal Height { get; set; }
        /// <summary>
        /// Kept as decimal here; the conversions to CropInfo truncate it to int.
        /// </summary>
        [JsonProperty("rotate")]
        [JsonPropertyName("rotate")]
        public decimal Rotate { get; set; }
        [JsonProperty("scaleX")]
        [JsonPropertyName("scaleX")]
        public decimal ScaleX { get; set; }
        [JsonProperty("scaleY")]
        [JsonPropertyName("scaleY")]
        public decimal ScaleY { get; set; }
    }
    /// <summary>
    /// instance of cropper.js canvas
    /// https://github.com/fengyuanchen/cropperjs#result-of-getcanvasdata
    /// </summary>
    public class CropperCanvas
    {
        /// <summary>
        /// Uses the same dual JSON naming as CropperData so that either serializer maps the
        /// lowercase keys.
        /// </summary>
        [JsonProperty("left")]
        [JsonPropertyName("left")]
        public decimal Left { get; set; }
        [JsonProperty("top")]
        [JsonPropertyName("top")]
        public decimal Top { get; set; }
        [JsonProperty("width")]
        [JsonPropertyName("width")]
        public decimal Width { get; set; }
        [JsonProperty("height")]
        [JsonPropertyName("height")]
        public decimal Height { get; set; }
        [JsonProperty("naturalWidth")]
        [JsonPropertyName("naturalWidth")]
        public decimal NaturalWidth { get; set; }
        [JsonProperty("naturalHeight")]
        [JsonPropertyName("naturalHeight")]
        public decimal NaturalHeight { get; set; }
    }
    /// <summary>
    /// instance of cropper.js cropBox
    /// https://github.com/fengyuanchen/cropperjs#result-of-getcropboxdata
    /// </summary>
    public class CropperCropBox
    {
        /// <summary>
        /// Uses the same dual lowercase key mapping as CropperCanvas.
        /// </summary>
        [JsonProperty("left")]
        [JsonPropertyName("left")]
        public decimal Left { get; set; }
        [JsonProperty("top")]
        [JsonPropertyName("top")]
        public decimal Top { get; set; }
        [JsonProperty("width")]
        [JsonPropertyName("width")]
        public decimal Width { get; set; }
        [JsonProperty("height")]
        [JsonPropertyName("height")]
        public decimal Height { get; set; }
    }
}
