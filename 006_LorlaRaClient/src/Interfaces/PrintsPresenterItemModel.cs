/*
 * Holds the print settings for one photo and a chosen shop product, and keeps the derived crop,
 * DPI and quality values in step with them. Init reads the product's crop, full-frame and border
 * options to pick the starting Crop and Border modes. Set then records the image orientation,
 * prepares the FullFrame model and computes DPI and quality. An attached cropper sends its crop
 * box back through its change handler, which recomputes DPI and quality, and the click handlers
 * toggle modes and push border changes to the cropper and FullFrame. Of the members declared here,
 * only CropInfo, Crop, Border and Quantity reach the JSON serializers; the rest are marked
 * JsonIgnore for both Newtonsoft and System.Text.Json.
 */
using Newtonsoft.Json;
using Radzen;
using System;
using System.Threading.Tasks;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Interfaces
{
    public class PrintsPresenterItemModel : PhotoPresenterModel
    {
        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        private CropperJs cropper;

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public CropperJs Cropper
        {
            get { return cropper; }
            // Each non-null assignment attaches a handler to the cropper's CropOnChange. When the
            // handler fires and the cropper is not disposed, it stores the new crop box and
            // derives OrientationCropper from the box's width and height. It then recomputes DPI
            // and quality, in that order because SetQuality reads the values SetDpi writes.
            set
            {
                cropper = value;
                if (cropper != null)
                {
                    cropper.CropOnChange += async (sender, info) =>
                    {
                        if (cropper.IsDisposed == false)
                        {
                            // Skip action when element is disposed
                            CropInfo = info;

                            OrientationCropper = GetOrientation(info.Width, info.Height);

                            SetDpi();
                            SetQuality();
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Stays null until the cropper first reports a crop box, and is serialized with the item.
        /// </summary>
        public CropInfo? CropInfo { get; set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public decimal AspectRatio { get { return CropperJs.GetAspectRatio(CropInfo, ShopProduct,null, Border, OrientationProduct, OrientationImage); } }
        /// <summary>
        /// Three modes are used here: None uses the whole image, FullFrame is the cropper mode and
        /// Crop is the FullFrame-model mode. GetCurrentDpi and GetCurrentQuality map them to the
        /// Image, Cropper and FullFrame values respectively.
        /// </summary>
        public Crop Crop { get; set; }
        public Border Border { get; set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public FullFrameModel? FullFrame { get; set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public PhotoDpiQuality Quality { get; set; }

        public int Quantity { get; set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        MpkProduct? ShopProduct {  get; set; }

        /// <summary>
        /// Returns the full image width once CanDownload is true and the recorded original
        /// thumbnail width otherwise. Set and SetDpi both use it, so orientation and DPI follow
        /// whichever value is current.
        /// </summary>
        public int GetWidth()
        {
            if (CanDownload)
            {
                return Width;
            }
            return FileThumbnailOrgWidth;
        }

        /// <summary>
        /// Makes the same choice as GetWidth, for height.
        /// </summary>
        public int GetHeight()
        {
            if (CanDownload)
            {
                return Height;
            }
            return FileThumbnailOrgHeight;
        }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public EventHandler? OnRefreshPresenter { get; set; }

        /// <summary>
        /// Sets the product orientation and the starting modes. It must run before Set, because Set
        /// and OnFullFrameSet read OrientationProduct, and only Init assigns it.
        /// </summary>
        public void Init(MpkProduct shopProduct)
        {
            ShopProduct = shopProduct;
            OrientationProduct = GetOrientation(shopProduct.WidthMm, shopProduct.HeightMm);

            // Mobile devices follow CropOptionsForMobile and other devices follow CropOptions.
            // NoCrop gives Crop.None, and any other option gives the cropper mode Crop.FullFrame.
            if (AppEnvironment.IsMobileDevice == true)
            {
                if(shopProduct.CropOptionsForMobile == CropOptions.NoCrop)
                {
                    Crop = Crop.None;
                } else
                {
                    Crop = Crop.FullFrame;
                }
                
            } else
            {
                if (shopProduct.CropOptions == CropOptions.NoCrop)
                {
                    Crop = Crop.None;
                }
                else
                {
                    Crop = Crop.FullFrame;
                }
            }

            // FullFrameAsDefault overrides the choice above and starts in Crop.Crop on any device.
            if(shopProduct.FullFrameOptions == FullFrameOptions.FullFrameAsDefault)
            {
                Crop = Crop.Crop;
            }

            if (shopProduct.BorderMode == BorderMode.WithBorder)
            {
                Border = Border.WithBorder;
            }
            else if (shopProduct.BorderMode == BorderMode.NoBorder)
            {
                Border = Border.NoBorder;
            }
            else if (shopProduct.BorderMode == BorderMode.UserChoice)
            {
                Border = Border.NoBorder;
            }
        }

        /// <summary>
        /// Order matters here. OrientationImage must be set before OnFullFrameSet hands it to
        /// FullFrame, and SetQuality must follow SetDpi.
        /// </summary>
        public void Set(MpkProduct shopProduct)
        {
            ShopProduct = shopProduct;
            OrientationImage = GetOrientation(GetWidth(), GetHeight());

            OnFullFrameSet();

            SetDpi();
            SetQuality();
        }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public Orientation OrientationProduct { get; private set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public Orientation OrientationImage { get; private set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public Orientation OrientationCropper { get; private set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public int DpiImage { get; private set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public int DpiCropper { get; private set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public int DpiFullFrame { get; private set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public PhotoDpiQuality QualityImage { get; set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public PhotoDpiQuality QualityCropper { get; set; }

        [JsonIgnore] // Newtonsoft
        [System.Text.Json.Serialization.JsonIgnore]
        public PhotoDpiQuality QualityFullFrame { get; set; }


        /// <summary>
        /// Creates the FullFrame model on first use and reuses it afterwards. It then refreshes the
        /// model with both orientations and the product's optimum pixel size, border mode and
        /// border size.
        /// </summary>
        public void OnFullFrameSet()
        {
            if (FullFrame == null)
            {
                FullFrame = new FullFrameModel();
            }
            FullFrame.Init(OrientationImage, OrientationProduct);
            FullFrame.RefreshPrints(ShopProduct.OptimumWidthPx, ShopProduct.OptimumHeightPx, Border, ShopProduct.BorderSizePx);
        }


        /// <summary>
        /// For example, 4000 by 3000 gives Horizontal, 3000 by 4000 gives Vertical, and equal sides
        /// give Square.
        /// </summary>
        public Orientation GetOrientation(decimal width, decimal height)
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

        /// <summary>
        /// Each DPI is the pixel width divided by the print width in inches (WidthMm / 25.4),
        /// truncated by the int cast. For example, 3000 px on a 152.4 mm wide print is 3000 / 6 =
        /// 500. Only width is used. A zero pixel width or zero WidthMm skips that value, which
        /// keeps its previous result and avoids a division by zero.
        /// </summary>
        public void SetDpi()
        {
            if (ShopProduct != null)
            {
                int width = GetWidth();
                if (width != 0 && ShopProduct.WidthMm != 0)
                {
                    int dpi = (int)((width) / (ShopProduct.WidthMm / 25.4M));
                    DpiImage = dpi;
                }
            }

            // DpiCropper uses the crop box width, so it keeps its old value (0 at first) until the
            // cropper reports a CropInfo.
            if (CropInfo != null && ShopProduct != null)
            {
                if (CropInfo.Width != 0 && ShopProduct.WidthMm != 0)
                {
                    int dpi = (int)((CropInfo.Width) / (ShopProduct.WidthMm / 25.4M));
                    DpiCropper = dpi;
                }
            }

            // DpiFullFrame is computed from the same image width as DpiImage, so the two are equal
            // whenever both are set.
            if (FullFrame != null && ShopProduct != null)
            {
                int width = GetWidth();
                if (width != 0 && ShopProduct.WidthMm != 0)
                {
                    int dpi = (int)((width) / (ShopProduct.WidthMm / 25.4M));
                    DpiFullFrame = dpi;
                }

            }
        }

        /// <summary>
        /// Rates each DPI against the product thresholds. At or above OptimumDpi is OK, strictly
        /// between MinimumDpi and OptimumDpi is Warning, and at or below MinimumDpi is ToLowRes.
        /// With OptimumDpi 300 and MinimumDpi 150, a DPI of 500 gives OK, 200 gives Warning and 150
        /// gives ToLowRes.
        /// </summary>
        public void SetQuality()
        {
            if (ShopProduct != null)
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

            // The cropper value is rated even before any crop box exists, so with a positive
            // OptimumDpi, a DpiCropper still at 0 rates ToLowRes.
            if (ShopProduct != null)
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

            // Skipped until the FullFrame model exists, which leaves QualityFullFrame unchanged.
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
        /// Returns the DPI for the active mode: the cropper mode reads DpiCropper, the
        /// FullFrame-model mode reads DpiFullFrame, and None reads the whole-image DpiImage.
        /// </summary>
        public int GetCurrentDpi()
        {
            if (Crop == Crop.FullFrame)
            {
                return DpiCropper;
            }

            if (Crop == Crop.Crop)
            {
                return DpiFullFrame;
            }

            return DpiImage;
        }

        /// <summary>
        /// Uses the same mode mapping as GetCurrentDpi, applied to the quality ratings.
        /// </summary>
        public PhotoDpiQuality GetCurrentQuality()
        {
            if (Crop == Crop.FullFrame)
            {
                return QualityCropper;
            }

            if (Crop == Crop.Crop)
            {
                return QualityFullFrame;
            }
         
            return QualityImage;
        }

        /// <summary>
        /// Delete is offered only once the file is on the server, cancelled, or rejected as too
        /// big. IsDeleteEnable checks the same three states.
        /// </summary>
        public bool IsDeleteVisible()
        {
            if (State == States.OnServer || State == States.Cancelled || State == States.FileToBig)
            { 
                return true;
            }
            return false;
        }


        public bool IsDeleteEnable()
        {
            if (State == States.OnServer || State == States.Cancelled || State == States.FileToBig)
            {
                return true;
            }
            return false;
        }

        public bool IsCancelVisible()
        {
            return IsUploading;
        }

        public bool IsQuantityNumericEnable()
        {
            return CanEdit;
        }

        /// <summary>
        /// Rotation needs the cropper mode, an upload state that is not blocked, and an initialized
        /// cropper. The null-conditional check makes a missing cropper return false.
        /// </summary>
        public bool RotateCropEnabled()
        {

            if (Crop == Crop.None)
            {
                return false;
            }

            if (Crop == Crop.Crop)
            {
                return false;
            }

            if (IsUploadError || State == States.FileToBig || State == States.Cancelled || State == States.Deleted || State == States.UploadPrepare || State == States.UploadThumbnail)
            {
                return false;
            }
            
            if(Cropper?.IsInitialized == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads ShopProduct without a null check. Returns false when the product forbids full
        /// frame or the upload is in an error, cancelled, deleted or still-preparing state.
        /// </summary>
        public bool FullFrameEnabled()
        {
            if ( ShopProduct.FullFrameOptions == FullFrameOptions.NotAllowed)
            {
                return false;
            }
            
            if (IsUploadError || State == States.FileToBig || State == States.Cancelled || State == States.Deleted || State == States.UploadPrepare || State == States.UploadThumbnail)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Blocked in the same upload states as FullFrameEnabled. Otherwise it returns true only
        /// when the product lets the user choose the border.
        /// </summary>
        public bool WhiteBorderEnabled()
        {
            if (IsUploadError || State == States.FileToBig || State == States.Cancelled || State == States.Deleted || State == States.UploadPrepare || State == States.UploadThumbnail)
            {
                return false;
            }

            if(ShopProduct.BorderMode == BorderMode.UserChoice)
            {
                return true;
            } else
            {
                return false;
            }


        }

        /// <summary>
        /// After rotating, the crop box is read back and passed to CropOnChange directly. The
        /// setter's handler then updates CropInfo, orientation, DPI and quality for the rotated
        /// box.
        /// </summary>
        public async Task OnRotateCropClick()
        {
            if (Cropper != null && Cropper.IsInitialized && !Cropper.IsDisposed)
            {
                await Cropper.RotateCropBoxAsync(CropInfo);
                Cropper.CropOnChange.Invoke(this, await Cropper.GetCropInfoAsync());
            }
        }

        /// <summary>
        /// Toggles the mode. Leaving Crop.Crop restores the same device-dependent default as Init,
        /// and any other mode switches to Crop.Crop. DPI and quality are not recomputed;
        /// GetCurrentDpi and GetCurrentQuality simply return the other stored values.
        /// </summary>
        public void OnFullFrameClick()
        {
            if (Crop == Crop.Crop)
            {

                if(AppEnvironment.IsMobileDevice == true)
                {
                    if (ShopProduct.CropOptionsForMobile == CropOptions.NoCrop)
                    {
                        Crop = Crop.None;
                    }
                    else
                    {
                        Crop = Crop.FullFrame;
                    }

                } else
                {
                    if (ShopProduct.CropOptions == CropOptions.NoCrop)
                    {
                        Crop = Crop.None;
                    }
                    else
                    {
                        Crop = Crop.FullFrame;
                    }
                }
                
            }
            else
            {
                Crop = Crop.Crop;
            }
        }

        /// <summary>
        /// Blocked in the same upload states as the other enable checks, whatever the crop mode.
        /// </summary>
        public bool CropPreviewEnable()
        {

            if (IsUploadError || State == States.FileToBig || State == States.Cancelled || State == States.Deleted || State == States.UploadPrepare || State == States.UploadThumbnail)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Flips Border. Unless cropping is off, it then pushes the new border to a live cropper
        /// and reads the crop box back through CropOnChange, and re-initializes and refreshes
        /// FullFrame. In Crop.None only the flag changes.
        /// </summary>
        public async Task OnWhiteBorderClick()
        {
            if(Border == Border.WithBorder)
            {
                Border = Border.NoBorder;
            }
            else
            {
                Border = Border.WithBorder;
            }

            if (Crop != Crop.None)
            {
                if (Cropper != null && Cropper.IsInitialized && !Cropper.IsDisposed)
                {
                    await Cropper.SetBorder(Border);
                    Cropper.CropOnChange.Invoke(this, await Cropper.GetCropInfoAsync());
                }

                if (FullFrame != null)
                {
                    FullFrame.Init(OrientationImage, OrientationProduct);
                    FullFrame.RefreshPrints(ShopProduct.OptimumWidthPx, ShopProduct.OptimumHeightPx, Border, ShopProduct.BorderSizePx);
                }
            }

            return;
        }

        /// <summary>
        /// Reapplies the current Border without toggling it. Unlike OnWhiteBorderClick, it
        /// refreshes FullFrame without calling Init, so FullFrame keeps the orientations it already
        /// has.
        /// </summary>
        public async Task OnWhiteBorderRefresh()
        {
            if (Crop != Crop.None)
            {
                if (Cropper != null && Cropper.IsInitialized && !Cropper.IsDisposed)
                {
                    await Cropper.SetBorder(Border);
                    Cropper.CropOnChange.Invoke(this, await Cropper.GetCropInfoAsync());
                }

                if (FullFrame != null)
                {
                    FullFrame.RefreshPrints(ShopProduct.OptimumWidthPx, ShopProduct.OptimumHeightPx, Border, ShopProduct.BorderSizePx);
                }
            }

            return;
        }
    }
}
