/*
 * Holds the state of one photo placed on one shop product and works out crop mode, border,
 * orientation, print DPI and a quality grade from it. Init picks the default crop mode and border
 * from the product's options. Set attaches the product and photo, then builds the full-frame model
 * and computes DPI and quality. Assigning a CropperJs subscribes to its crop changes, so every
 * crop edit refreshes CropInfo, the cropper orientation, DPI and quality in that order. The
 * remaining methods decide button visibility and enablement from the photo state and crop mode,
 * and toggle the crop mode, border and rotation; derived values are left out of both JSON
 * serializers.
 */
using LorlaRa.Client.Helpers;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Interfaces
{
    /// <summary>
    /// One instance per product item slot; ShopProduct must be supplied through Init or Set before
    /// the product-dependent members are read.
    /// </summary>
    public class AdvancePresenterItemModel
    {
        /// <summary>
        /// Must be JsonIgnore as there is circular reference with PhotoFileModel and HtmlElement
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        /// <summary>
        /// Is called if anything changes, but state of the PhotoPresenter should stay the same
        /// </summary>
        public EventHandler OnRefreshPresenter { get; set; }

        /// <summary>
        /// Supplies the pixel size through GetWidth and GetHeight; while null, most checks below
        /// return false and no image DPI is computed.
        /// </summary>
        public PhotoPresenterModel Photo { get; set; }

        /// <summary>
        /// Passed, with ShopProduct, to the static size helpers below; when it is null every
        /// product size reads as 0.
        /// </summary>
        public ProductItem ProductItem { get; set; }

        /// <summary>
        /// Must be JsonIgnore as there is circular reference with MpkProduct
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        private MpkProduct ShopProduct { get; set; }

        /// <summary>
        /// Backing field for Cropper; the crop-change handler compares against it to tell whether
        /// its cropper is still the current one.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        private CropperJs cropper;
        /// <summary>
        /// Must be JsonIgnore as there is circular reference with CropperJs
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public CropperJs Cropper
        {
            get
            {
                return cropper;
            }
            set
            {
                // The field is assigned before subscribing so that the handler's ReferenceEquals
                // check compares against the cropper now in place.
                cropper = value;
                if (cropper != null)
                {
                    // The handler captures this particular cropper as value, and each assignment
                    // of a non-null cropper adds one handler to that instance.
                    cropper.CropOnChange += async (sender, info) =>
                    {
                        if (info == null)
                        {
                            return;
                        }
                        // Events from a disposed cropper, or from one replaced by another cropper
                        // or by null (as ClearCropperJs and Clear do), are dropped so they cannot
                        // overwrite CropInfo.
                        if (value.IsDisposed || !ReferenceEquals(cropper, value))
                        {
                            return;
                        }
                        // The order matters: SetDpi reads CropInfo.Width, and SetQuality grades
                        // the DPI values that SetDpi has just stored.
                        CropInfo = info;
                        OrientationCropper = GetOrientation(info.Width, info.Height);
                        SetDpi();
                        SetQuality();
                    };
                }
            }
        }

        /// <summary>
        /// Stays null until the first crop change arrives; AspectRatio, SetDpi and SetQuality all
        /// handle the null case, but OnRotateCropClick dereferences it.
        /// </summary>
        public CropInfo CropInfo { get; set; }

        /// <summary>
        /// Must be JsonIgnore as AspectRatio is calculated
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public decimal AspectRatio
        {
            get
            {
                // Recomputed on every read from the current crop, product, border and
                // orientations; nothing is cached.
                return CropperJs.GetAspectRatio(CropInfo, ShopProduct, ProductItem, Border, OrientationProduct, OrientationImage);
            }
        }

        /// <summary>
        /// What type of crop, original photo, cropped, or full frame
        /// </summary>
        public Crop Crop { get; set; }

        /// <summary>
        /// What type of border, original photo or white border
        /// </summary>
        public Border Border { get; set; }

        /// <summary>
        /// Full Frame is calculated always, must be JsonIgnore as Width & Height are also calculated
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public FullFrameModel FullFrame { get; set; }

        /// <summary>
        /// Must be JsonIgnore as Orientation is calculated
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Orientation OrientationProduct { get; private set; }

        /// <summary>
        /// Must be JsonIgnore as Orientation is calculated
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Orientation OrientationImage { get; private set; }

        /// <summary>
        /// Must be JsonIgnore as Orientation is defined by CropInfo
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Orientation OrientationCropper { get; private set; }

        /// <summary>
        /// Must be JsonIgnore as Quality is calculated
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public int DpiImage { get; private set; }
        /// <summary>
        /// Must be JsonIgnore as Quality is calculated
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public int DpiCropper { get; private set; }
        /// <summary>
        /// Must be JsonIgnore as Quality is calculated
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public int DpiFullFrame { get; private set; }

        /// <summary>
        /// Must be JsonIgnore as Quality is calculated dependent of DPI
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public PhotoDpiQuality? QualityImage { get; set; }

        /// <summary>
        /// Must be JsonIgnore as Quality is calculated dependent of DPI
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public PhotoDpiQuality? QualityCropper { get; set; }

        /// <summary>
        /// Must be JsonIgnore as Quality is calculated dependent of DPI
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public PhotoDpiQuality? QualityFullFrame { get; set; }

        public string CustomText { get; set; }

        /// <summary>
        /// Each product size helper returns 0 while ProductItem or ShopProduct is missing; a width
        /// of 0 stops SetDpi from dividing, and 0 by 0 makes GetOrientation return Square.
        /// </summary>
        private decimal ProductOptimumWidthPx
        {
            get
            {
                if (ProductItem == null || ShopProduct == null)
                {
                    return 0;
                }
                return ProductItem.GetProductOptimumWidthPx(ShopProduct, ProductItem);
            }
        }

        private decimal ProductMinimumWidthPx
        {
            get
            {
                if (ProductItem == null || ShopProduct == null)
                {
                    return 0;
                }
                return ProductItem.GetProductMinimumWidthPx(ShopProduct, ProductItem);
            }
        }

        private decimal ProductOptimumHeightPx
        {
            get
            {
                if (ProductItem == null || ShopProduct == null)
                {
                    return 0;
                }
                return ProductItem.GetProductOptimumHeightPx(ShopProduct, ProductItem);
            }
        }

        private decimal ProductMinimumHeightPx
        {
            get
            {
                if (ProductItem == null || ShopProduct == null)
                {
                    return 0;
                }
                return ProductItem.GetProductMinimumHeightPx(ShopProduct, ProductItem);
            }
        }

        private decimal ProductWidthMm
        {
            get
            {
                if (ProductItem == null || ShopProduct == null)
                {
                    return 0;
                }
                return ProductItem.GetProductWidthMm(ShopProduct, ProductItem);
            }
        }

        private decimal ProductHeightMm
        {
            get
            {
                if (ProductItem == null || ShopProduct == null)
                {
                    return 0;
                }
                return ProductItem.GetProductHeightMm(ShopProduct, ProductItem);
            }
        }

        /// <summary>
        /// Uses the full image width when the photo can be downloaded and the original width
        /// recorded for the thumbnail otherwise; returns 0 without a photo.
        /// </summary>
        public int GetWidth()
        {
            if (Photo != null)
            {
                if (Photo.CanDownload)
                {
                    return Photo.Width;
                }
                return Photo.FileThumbnailOrgWidth;
            }
            return 0;
        }

        /// <summary>
        /// Same rule as GetWidth, applied to the height.
        /// </summary>
        public int GetHeight()
        {
            if (Photo != null)
            {
                if (Photo.CanDownload)
                {
                    return Photo.Height;
                }
                return Photo.FileThumbnailOrgHeight;
            }
            return 0;
        }

        /// <summary>
        /// Dereferences shopProduct, so it must not be null; ShopProduct is stored first because
        /// ProductWidthMm and ProductHeightMm read it.
        /// </summary>
        public void Init(MpkProduct shopProduct)
        {
            ShopProduct = shopProduct;
            OrientationProduct = GetOrientation(ProductWidthMm, ProductHeightMm);
            // Mobile devices use their own crop option; NoCrop gives Crop.None and any other
            // option gives Crop.Crop.
            if (AppEnvironment.IsMobileDevice == true)
            {
                if (shopProduct.CropOptionsForMobile == CropOptions.NoCrop)
                {
                    Crop = Crop.None;
                }
                else
                {
                    Crop = Crop.Crop;
                }
            }
            else
            {
                if (shopProduct.CropOptions == CropOptions.NoCrop)
                {
                    Crop = Crop.None;
                }
                else
                {
                    Crop = Crop.Crop;
                }
            }

            // Checked after the crop options, so FullFrameAsDefault wins whatever they say.
            if (shopProduct.FullFrameOptions == FullFrameOptions.FullFrameAsDefault)
            {
                Crop = Crop.FullFrame;
            }

            // If BorderMode matches none of the three values, Border keeps its previous value.
            if (shopProduct.BorderMode == BorderMode.NoBorder)
            {
                Border = Border.NoBorder;
            }
            else if (shopProduct.BorderMode == BorderMode.UserChoice)
            {
                // A user-choice product starts without a border; OnWhiteBorderClick toggles it
                // later.
                Border = Border.NoBorder;
            }
            else if (shopProduct.BorderMode == BorderMode.WithBorder)
            {
                Border = Border.WithBorder;
            }
        }

        /// <summary>
        /// Leaves Crop and Border unchanged. When photo is null, the orientation, DPI and quality
        /// fields keep their old values.
        /// </summary>
        public void Set(MpkProduct shopProduct, PhotoPresenterModel photo)
        {
            ShopProduct = shopProduct;
            Photo = photo;
            OrientationProduct = GetOrientation(ProductWidthMm, ProductHeightMm);
            if (Photo != null)
            {
                // Must run before OnFullFrameSet, which passes OrientationImage to FullFrame.Init;
                // the full frame must in turn exist before SetDpi, which needs it for
                // DpiFullFrame.
                OrientationImage = GetOrientation(GetWidth(), GetHeight());

                OnFullFrameSet();
                SetDpi();
                SetQuality();
            }
        }

        /// <summary>
        /// Resets everything tied to the photo but keeps ShopProduct, ProductItem, Crop, Border and
        /// the two product and image orientations. Unlike ClearCropperJs, it disposes the cropper
        /// even when it is not initialized.
        /// </summary>
        public async Task Clear()
        {
            Photo = null;
            if (Cropper != null)
            {
                await Cropper.DisposeAsync();
                // Goes through the setter: null subscribes nothing, and the old cropper's handler
                // now fails its ReferenceEquals check.
                Cropper = null;
            }
            CropInfo = null;
            QualityCropper = null;
            QualityFullFrame = null;

            FullFrame = null;
            QualityImage = null;
            DpiCropper = 0;
            DpiFullFrame = 0;
            DpiImage = 0;
        }

        /// <summary>
        /// Drops only the cropper and keeps CropInfo, so a rotation stored there survives until a
        /// new cropper is assigned.
        /// </summary>
        public async Task ClearCropperJs()
        {
            if (Cropper != null)
            {
                if (Cropper.IsInitialized == true)
                {
                    await Cropper.DisposeAsync();
                }
                Cropper = null;
            }
        }

        /// <summary>
        /// Clears the derived DPI, quality and full-frame values but, unlike Clear, keeps Photo,
        /// CropInfo and Cropper.
        /// </summary>
        public void ClearSpecInfo()
        {
            QualityImage = null;
            QualityCropper = null;
            QualityFullFrame = null;

            FullFrame = null;
            DpiCropper = 0;
            DpiFullFrame = 0;
            DpiImage = 0;
        }

        /// <summary>
        /// An existing FullFrame is reused and reinitialised. ShopProduct must be non-null because
        /// BorderSizePx is read from it.
        /// </summary>
        private void OnFullFrameSet()
        {
            if (FullFrame == null)
            {
                FullFrame = new FullFrameModel();
            }
            FullFrame.Init(OrientationImage, OrientationProduct);
            FullFrame.RefreshAdvance(ProductOptimumWidthPx, ProductOptimumHeightPx, Border, ShopProduct.BorderSizePx);
        }

        public void SetDpi()
        {
            if (Photo != null)
            {
                var imageWidthPx = GetWidth();
                // Both values must be non-zero to avoid dividing by zero; otherwise DpiImage keeps
                // its previous value.
                if (imageWidthPx != 0 && ProductWidthMm != 0)
                {
                    // DPI is pixels divided by inches, with inches = mm / 25.4. A 3000 px wide
                    // image on a 254 mm wide product spans 10 inches, giving 300; the int cast
                    // truncates, so 299.9 becomes 299.
                    var dpiImage = (int)(imageWidthPx / ((decimal)ProductWidthMm / 25.4m));
                    DpiImage = dpiImage;
                }
            }

            if (CropInfo != null && CropInfo.Width != 0 && ProductWidthMm != 0)
            {
                // Same formula applied to the crop width: a crop 1500 wide on the same 254 mm
                // product gives 150.
                var dpiCropper = (int)(CropInfo.Width / ((decimal)ProductWidthMm / 25.4m));
                DpiCropper = dpiCropper;
            }

            // Uses the whole image width with the same formula as DpiImage, so the two values
            // match whenever both are computed; the extra condition is only that FullFrame exists.
            if (Photo != null && FullFrame != null && GetWidth() != 0 && ProductWidthMm != 0)
            {
                var dpiFullFrame = (int)(GetWidth() / ((decimal)ProductWidthMm / 25.4m));
                DpiFullFrame = dpiFullFrame;
            }
        }

        /// <summary>
        /// Grades each stored DPI against the product limits, so SetDpi must run first. With
        /// OptimumDpi 300 and MinimumDpi 150, 300 or more is OK, 200 is Warning, and 150 or less is
        /// ToLowRes. A DPI still at 0 grades ToLowRes whenever MinimumDpi is zero or more.
        /// </summary>
        public void SetQuality()
        {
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

            // The cropper grade is set only once a crop change has supplied CropInfo.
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

            // The full-frame grade is set only after Set has created FullFrame.
            if (FullFrame != null && ShopProduct != null)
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

        /// <summary>
        /// Returns the DPI that matches the active crop mode; Crop.None and any other value fall
        /// through to the whole-image DPI.
        /// </summary>
        public int GetCurrentDpi()
        {
            if (Crop == Crop.Crop)
            {
                return DpiCropper;
            }
            else if (Crop == Crop.FullFrame)
            {
                return DpiFullFrame;
            }
            else
            {
                return DpiImage;
            }
        }

        /// <summary>
        /// Follows the same selection as GetCurrentDpi; it can return null when the matching grade
        /// has not been computed yet.
        /// </summary>
        public PhotoDpiQuality? GetCurrentQuality()
        {
            if (Crop == Crop.Crop)
            {
                return QualityCropper;
            }
            else if (Crop == Crop.FullFrame)
            {
                return QualityFullFrame;
            }
            else
            {
                return QualityImage;
            }
        }

        /// <summary>
        /// Passes ShopProduct straight to the helper, so the cost follows that product's billing
        /// rules.
        /// </summary>
        public int GetBillingFileCost(double fileSizeMB)
        {
            return ProductHelper.GetBillingFileCost(ShopProduct, fileSizeMB);
        }

        /// <summary>
        /// Delete
        /// </summary>
        public bool IsDeleteVisible()
        {
            // A photo that is stored on the server, cancelled or too large can be deleted;
            // IsDeleteEnable applies the same rule.
            if (Photo == null)
            {
                return false;
            }
            if (Photo.State == PhotoPresenterModel.States.OnServer ||
                Photo.State == PhotoPresenterModel.States.Cancelled ||
                Photo.State == PhotoPresenterModel.States.FileToBig)
                return true;
            return false;
        }

        /// <summary>
        /// Delete
        /// </summary>
        public bool IsDeleteEnable()
        {
            // Same states as IsDeleteVisible, so a visible delete button is also enabled.
            if (Photo == null)
            {
                return false;
            }
            if (Photo.State == PhotoPresenterModel.States.OnServer ||
                Photo.State == PhotoPresenterModel.States.Cancelled ||
                Photo.State == PhotoPresenterModel.States.FileToBig)
                return true;
            return false;
        }

        /// <summary>
        /// Cancel Upload
        /// </summary>
        public bool IsCancelVisible()
        {
            if (Photo == null)
            {
                return false;
            }
            // Cancel is offered only while an upload is in progress.
            if (Photo.IsUploading)
                return true;
            return false;
        }

        /// <summary>
        /// Rotate
        /// </summary>
        public bool RotateCropEnabled()
        {
            // Rotation is unavailable in full-frame mode and for failed, cancelled, deleted,
            // oversized or still-preparing uploads; otherwise it needs an initialized cropper, and
            // a null cropper yields false.
            if (Photo == null)
            {
                return false;
            }
            if (Crop == Crop.FullFrame)
            {
                return false;
            }
            if (Photo.IsUploadError ||
                Photo.State == PhotoPresenterModel.States.FileToBig ||
                Photo.State == PhotoPresenterModel.States.Cancelled ||
                Photo.State == PhotoPresenterModel.States.Deleted ||
                Photo.State == PhotoPresenterModel.States.UploadPrepare ||
                Photo.State == PhotoPresenterModel.States.UploadThumbnail)
                return false;
            return Cropper?.IsInitialized ?? false;
        }

        /// <summary>
        /// Full Frame
        /// </summary>
        public bool FullFrameEnabled()
        {
            // Reads ShopProduct without a null check, so Init or Set must have run first.
            if (Photo == null)
            {
                return false;
            }
            if (ShopProduct.FullFrameOptions == FullFrameOptions.NotAllowed)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// White Border
        /// </summary>
        public bool WhiteBorderEnabled()
        {
            // Returns true only when cropping is active and the product's BorderMode is NoBorder;
            // ShopProduct is dereferenced here as well.
            if (Photo == null)
            {
                return false;
            }
            if (Crop == Crop.None)
            {
                return false;
            }
            return ShopProduct.BorderMode == BorderMode.NoBorder;
        }

        /// <summary>
        /// Runs only while a live cropper exists. The crop rectangle is reset, then Rotate steps by
        /// 90 and wraps: 270 becomes 360 and then 0. The cropper is then disposed and cleared so
        /// that the next one is built with the stored rotation; CropInfo must be non-null here.
        /// </summary>
        public async Task OnRotateCropClick()
        {
            if (Cropper != null && Cropper.IsInitialized == true && Cropper.IsDisposed == false)
            {
                CropInfo.SetAsEmptyCrop();
                if (CropInfo.Rotate < 360)
                {
                    CropInfo.Rotate += 90;
                }
                if (CropInfo.Rotate == 360)
                {
                    CropInfo.Rotate = 0;
                }
                await ClearCropperJs();
            }
        }

        /// <summary>
        /// Leaving full-frame mode returns to the device's default crop mode under the same rule as
        /// Init; from None or Crop it switches to FullFrame. FullFrameOptions is not checked here,
        /// only in FullFrameEnabled.
        /// </summary>
        public void OnFullFrameClick()
        {
            if (Photo == null)
            {
                return;
            }
            if (Crop == Crop.FullFrame)
            {
                if (AppEnvironment.IsMobileDevice == true)
                {
                    if (ShopProduct.CropOptionsForMobile == CropOptions.NoCrop)
                    {
                        Crop = Crop.None;
                    }
                    else
                    {
                        Crop = Crop.Crop;
                    }
                }
                else
                {
                    if (ShopProduct.CropOptions == CropOptions.NoCrop)
                    {
                        Crop = Crop.None;
                    }
                    else
                    {
                        Crop = Crop.Crop;
                    }
                }
            }
            else
            {
                Crop = Crop.FullFrame;
            }
        }

        /// <summary>
        /// Cancelled uploads are excluded first; after that, a preview is allowed once the
        /// thumbnail has been uploaded, while the file is uploading to the server, or once it is
        /// stored there.
        /// </summary>
        public bool CropPreviewEnable()
        {
            if (Photo == null)
            {
                return false;
            }
            if (Photo.IsUploadCancelled)
            {
                return false;
            }
            if (Photo.State == PhotoPresenterModel.States.SuccessUploadThumbnail ||
                Photo.State == PhotoPresenterModel.States.OnServer ||
                Photo.State == PhotoPresenterModel.States.UploadServer)
                return true;
            return false;
        }

        /// <summary>
        /// Without cropping, only the Border value flips. With a live cropper, the border is pushed
        /// to it and CropOnChange is raised by hand with fresh crop info, so the setter's handler
        /// refreshes CropInfo, DPI and quality straight away.
        /// </summary>
        public async Task OnWhiteBorderClick()
        {
            if (Photo == null)
            {
                return;
            }
            if (Border == Border.WithBorder)
            {
                Border = Border.NoBorder;
            }
            else
            {
                Border = Border.WithBorder;
            }
            if (Crop != Crop.None)
            {
                if (Cropper != null && Cropper.IsInitialized == true && Cropper.IsDisposed == false)
                {
                    await Cropper.SetBorder(Border);
                    Cropper.CropOnChange.Invoke(this, await Cropper.GetCropInfoAsync());
                }
            }
        }

        /// <summary>
        /// Compares the two sizes: 4000 by 3000 is Horizontal, 3000 by 4000 is Vertical, and equal
        /// sizes, including 0 by 0, are Square.
        /// </summary>
        private Orientation GetOrientation(decimal width, decimal height)
        {
            if (width > height)
            {
                return Orientation.Horizontal;
            }

            if (height > width)
            {
                return Orientation.Vertical;
            }

            return Orientation.Square;
        }
    }
}
