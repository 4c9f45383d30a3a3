/*
 * Renders one photo of an editor item as a Blazor component and chooses what to show from the
 * photo's upload state, the item's crop mode and the device type: a no-crop preview, a placeholder
 * image, a spinner, a cropper host element or a full-frame presenter. BuildRenderTree makes the
 * choice, and the Build* helpers emit the markup, each inside its own region. The CSS helpers turn
 * the item's border, effect, quality and crop settings into class and style strings. After the
 * second render, and on later parameter sets for no-crop items, a JavaScript scaler is called to
 * fit the rotated preview inside its ratio box. It finds the preview through NoCropUid and the
 * preview's class names. Clicks go to OnClick or OnDoubleClick depending on whether the app runs
 * on a mobile device.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Client.Pages.Editors.Components;

public class StandardEditorPhotoPresenter : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute to every element this class emits, so scoped style rules for this
    /// component match the hand-built markup.
    /// </summary>
    private const string CssScope = "b-zyyk5qmk6u";

    [Inject] private IJSRuntime JsRuntime { get; set; }

    [Inject] public SessionService SessionService { get; set; }

    [Parameter] public EditorStandardItem Item { get; set; }

    [Parameter] public EditorStandardItem.DisplayItem DisplayItem { get; set; }

    [Parameter] public EventCallback OnDoubleClick { get; set; }

    [Parameter] public EventCallback OnClick { get; set; }

    [Parameter] public bool DisableCropper { get; set; }

    [Parameter] public bool DisableCropperPoints { get; set; }

    [Parameter] public string CssRatio { get; set; } = "ratio ratio-1x1";

    /// <summary>
    /// Id of the root div. It is a new lower-case GUID for each component instance.
    /// </summary>
    private string Uid { get; set; } = Guid.NewGuid().ToString().ToLower();
    
    /// <summary>
    /// Id given to the no-crop preview container when it is built with withId. It is also passed to
    /// the JavaScript scaler so the script can find that container.
    /// </summary>
    public string NoCropUid { get; set; } = Guid.NewGuid().ToString().ToLower();


    /// <summary>
    /// Returns an empty string unless the item has a border. With a border it returns the compact
    /// class on mobile devices and in list display, and the full-size class otherwise. The
    /// surrounding spaces let the result be spliced straight into the presenter class list.
    /// </summary>
    private string GetBorderClass()
    {
        try
        {
            if (Item?.Border == Border.WithBorder)
            {
                if (AppEnvironment.IsMobileDevice == true || AppEnvironment.IsMobileMaui())
                {
                    return " ptg-border-visualizer-mini ";
                }

                // DisplayItem is read without a null check. BuildRenderTree only builds markup
                // when DisplayItem is non-null.
                if (DisplayItem.Type == EditorStandardItem.DisplayItem.Types.List)
                {
                    return " ptg-border-visualizer-mini ";
                }

                return " ptg-border-visualizer-max ";
            }
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Unexpected error on border html class", SessionService,
                    "StandardEditorPhotoPresenter.GetBorderClass")
                .SetException(e)
                .Send();

            throw;
        }

        return string.Empty;
    }

    /// <summary>
    /// Used both as the ratio box style and as the image style of no-crop previews, so mirroring,
    /// rotation and colour effects apply to the whole preview box or to the image alone.
    /// </summary>
    private string GetNoCropperImageStyle()
    {
        return $"transform: {GetTransform()}; filter: {GetEffect()};";
    }


    /// <summary>
    /// Builds a CSS transform from CropInfo. A null Item or CropInfo gives a string with no
    /// functions, because the comparisons with -1 and 0 are false and rotate() is then emitted with
    /// an empty angle.
    /// </summary>
    private string GetTransform()
    {
        try
        {
            // A horizontal mirror reverses the direction of a rotation, so quarter turns of 90 and
            // 270 are exchanged when ScaleX is -1. A half turn of 180 is the same in both
            // directions and needs no swap. For example, ScaleX -1 with Rotate 90 gives "
            // scale(-1, 1)  rotate(270deg)".
            if (Item?.CropInfo?.ScaleX == -1 &&
                (Item?.CropInfo?.Rotate == 270 ||
                 Item?.CropInfo?.Rotate == 90))
            {
                var rotate = Item.CropInfo.Rotate == 270 ? 90 : 270;
                var scale = Item?.CropInfo?.ScaleX == -1 ? $" scale(-1, 1)" : "";
                return $"{scale} {$" rotate({rotate}deg)"}";
            }

            {
                var scale = Item?.CropInfo?.ScaleX == -1 ? $" scale(-1, 1)" : "";
                // An angle of 0 adds no rotate function. For example, ScaleX 1 with Rotate 180
                // gives "  rotate(180deg)".
                var rotate = Item?.CropInfo?.Rotate == 0 ? "" : $" rotate({Item?.CropInfo?.Rotate}deg)";
                return $"{scale} {rotate}";
            }
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Unexpected error on transform html css", SessionService,
                    "StandardEditorPhotoPresenter.GetTransform")
                .SetException(e)
                .Send();

            throw;
        }
    }

    /// <summary>
    /// Maps the item's effect to a CSS filter value. Any effect outside the three handled cases
    /// throws, and the exception is logged and rethrown, which fails the render that asked for it.
    /// </summary>
    private string GetEffect()
    {
        try
        {
            if (Item == null)
            {
                return string.Empty;
            }


            switch (Item.Effect)
            {
                case Effect.BlackAndWhite:
                    return "grayscale(100%)";
                case Effect.Sepia:
                    return "brightness(85%) sepia(100%)";
                case Effect.None:
                    return "";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Unexpected error on effect html css", SessionService,
                    "StandardEditorPhotoPresenter.GetEffect")
                .SetException(e)
                .Send();

            throw;
        }
    }


    /// <summary>
    /// Re-runs the scaler whenever parameters change, but only for items with crop info and no
    /// crop. It also waits until OnAfterRenderAsync has run the scaler once, so the script never
    /// runs before the preview markup exists. The scaler task is started and not awaited.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        try
        {
            if (Item?.CropInfo != null && Item.Crop == Crop.None && InvokeScalerRunAfterFirstRender)
            {
                InvokeScaler();
            }

            await base.OnParametersSetAsync();
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Unexpected error on parameters set", SessionService,
                    "StandardEditorPhotoPresenter.OnParametersSetAsync")
                .SetException(e)
                .Send();

            throw;
        }
    }


    /// <summary>
    /// The first render is skipped. On the next render the flag is set, the code waits 5 ms and
    /// starts the scaler, and from then on OnParametersSetAsync takes over the calls.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (!firstRender && !InvokeScalerRunAfterFirstRender)
        {
            InvokeScalerRunAfterFirstRender = true;
            await Task.Delay(5);
            InvokeScaler();
        }
    }

    /// <summary>
    /// Becomes true once the post-render scaler call has been started, and stays true for the life
    /// of the instance.
    /// </summary>
    private bool InvokeScalerRunAfterFirstRender { get; set; }
    /// <summary>
    /// Guards InvokeScaler against overlapping runs. A call made while a run is in progress returns
    /// at once and does nothing.
    /// </summary>
    private bool InvokeScalerIsRun { get; set; }


    /// <summary>
    /// Waits 6 ms and then asks the JavaScript function to fit the preview. The class names passed
    /// must match the ones BuildNoCropPreview writes, and the rotation angle comes from CropInfo.
    /// Any failure of the call, including one from reading CropInfo, is ignored. The finally block
    /// waits another 5 ms before clearing the guard, so calls that arrive in that window are
    /// dropped as well.
    /// </summary>
    private async Task InvokeScaler()
    {
        if (InvokeScalerIsRun)
        {
            return;
        }

        InvokeScalerIsRun = true;

        try
        {
            await Task.Delay(6);
            try
            {
                await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.ImageNoCropRotateScaler", new object[]
                {
                    NoCropUid
                    , "ptl-img-base-preview-content",
                    "ptl-img-base-preview-content-ratio",
                    "ptl-img-base-preview-holder",
                    Item.CropInfo.Rotate
                });
            }
            catch (Exception e)
            {
            }
        }
        finally
        {
            await Task.Delay(5);
            InvokeScalerIsRun = false;
        }
    }


    /// <summary>
    /// OnClick is raised only when a handler is bound. On MAUI or a mobile device a single tap also
    /// raises OnDoubleClick, because double taps are not relied on there. An unbound OnDoubleClick
    /// completes without doing anything.
    /// </summary>
    private async Task OnActionClick()
    {
        try
        {
            if (OnClick.HasDelegate)
            {
                await OnClick.InvokeAsync();
            }

            if (AppEnvironment.IsMobileMaui() || AppEnvironment.IsMobileDevice == true)
            {
                await OnDoubleClick.InvokeAsync();
            }
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Unexpected error on action click", SessionService,
                    "StandardEditorPhotoPresenter.OnActionClick")
                .SetException(e)
                .Send();

            throw;
        }
    }

    /// <summary>
    /// This is the desktop counterpart of the mobile tap path. OnDoubleClick comes from a real
    /// double click only when the app is not on a mobile device, so the double-click action never
    /// runs twice in one interaction.
    /// </summary>
    private async Task OnActionDoubleClick()
    {
        try
        {
            if (!AppEnvironment.IsMobileMaui() && AppEnvironment.IsMobileDevice != true)
            {
                await OnDoubleClick.InvokeAsync();
            }
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Unexpected error on action double click", SessionService,
                    "StandardEditorPhotoPresenter.OnActionDoubleClick")
                .SetException(e)
                .Send();

            throw;
        }
    }


    /// <summary>
    /// Nothing is rendered without a photo, or when DisplayItem is null or disposed; a null
    /// DisplayItem makes IsDisposed != false true. Each call site has its own fixed outer sequence
    /// number, and each helper wraps its output in a region so its inner numbers restart at 0. This
    /// keeps Blazor's diffing stable across branches.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Item?.Photo is null || DisplayItem?.IsDisposed != false)
        {
            return;
        }

        var photo = Item.Photo;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", Uid);
        builder.AddAttribute(2, "class", GetPresenterClass());
        builder.AddAttribute(3, CssScope);

        // Shows a centred spinner while the cropper container is rendered with opacity 0 (see
        // BuildCropper).
        if (DisplayItem.IsFullOpacity)
        {
            BuildSpinner(builder, 4, "content-visibility: auto");
        }

        // The && operators bind tighter than ||. The branch is taken while the server is
        // processing or the photo is in storage, or when cropping is allowed, the photo is on the
        // server and the cropper is missing or not yet initialized. In that case an unscaled
        // preview is shown, without an image if there is no URL yet, with a spinner over it.
        if (photo.State is OrderResourcePhotoStates.UploadServerProcessing or OrderResourcePhotoStates.OnStorage ||
            Item.CropOptions != CropOptions.NoCrop && photo.State == OrderResourcePhotoStates.OnServer &&
            (DisplayItem.Cropper == null || DisplayItem.Cropper?.IsInitialized == false))
        {
            BuildNoCropPreview(builder, 5, DisplayItem.ImageUrl, withId: true, ratioStyle: true, clickable: true,
                showImage: !string.IsNullOrEmpty(DisplayItem.ImageUrl));
            BuildSpinner(builder, 6, "content-visibility: auto");
        }
        else if (photo.State == OrderResourcePhotoStates.OnServer && string.IsNullOrEmpty(DisplayItem.ImageUrl))
        {
            BuildNoCropPreview(builder, 7, AppEnvironment.ImageNoFound);
        }
        else if (photo.State is OrderResourcePhotoStates.ErrorUploadStorage or OrderResourcePhotoStates.ErrorUploadThumbnail
                 or OrderResourcePhotoStates.ErrorUploadServerProcessing or OrderResourcePhotoStates.ErrorGeneral
                 or OrderResourcePhotoStates.ErrorCropper)
        {
            BuildNoCropPreview(builder, 8, AppEnvironment.ImageError);
        }
        else if (photo.State == OrderResourcePhotoStates.FileToBig)
        {
            if (string.IsNullOrEmpty(DisplayItem.ImageUrl))
            {
                BuildNoCropPreview(builder, 9, AppEnvironment.ImageNoFound, trailingDiv: true);
            }
            else
            {
                BuildNoCropPreview(builder, 10, DisplayItem.ImageUrl, clickable: true, imageStyle: true);
            }
        }
        else if (photo.State == OrderResourcePhotoStates.Cancelled ||
                 photo.CancellationTokenSource.Token.IsCancellationRequested)
        {
            if (string.IsNullOrEmpty(DisplayItem.ImageUrl))
            {
                BuildNoCropPreview(builder, 11, AppEnvironment.ImageNoFound, ratioStyle: true);
            }
            else
            {
                BuildNoCropPreview(builder, 12, DisplayItem.ImageUrl, withId: true, ratioStyle: true, clickable: true);
            }
        }
        else
        {
            // True when either thumbnail dimension is 0, meaning the thumbnail's size is still
            // unknown.
            var thumbnailSizeMissing = photo.FileThumbnailOrgWidth == 0 || photo.FileThumbnailOrgHeight == 0;

            // Here `is ... or ...` is evaluated before `&&`. During the upload states, a thumbnail
            // blob that has a URL but no known size is shown as a rotated preview. UploadPrepare
            // is handled only by this branch, so it shows nothing when there is no blob URL.
            if (photo.State is OrderResourcePhotoStates.UploadPrepare or OrderResourcePhotoStates.UploadStorage
                    or OrderResourcePhotoStates.SuccessUploadThumbnail or OrderResourcePhotoStates.UploadThumbnail &&
                thumbnailSizeMissing && !string.IsNullOrEmpty(photo.FileThumbnailBlobUrl))
            {
                BuildNoCropPreview(builder, 13, photo.FileThumbnailBlobUrl, withId: true, ratioStyle: true);
            }
            else if (photo.State is OrderResourcePhotoStates.UploadStorage or OrderResourcePhotoStates.SuccessUploadThumbnail
                         or OrderResourcePhotoStates.UploadThumbnail &&
                     (thumbnailSizeMissing || string.IsNullOrEmpty(photo.FileThumbnailBlobUrl)))
            {
                BuildLoadingPlaceholder(builder, 14);
            }
        }

        // This section runs independently of the chain above, so both can add content in the same
        // pass. It runs for photos on the server and for any photo whose thumbnail has both
        // dimensions and a URL. For example, a photo on the server with cropping allowed, an
        // uninitialized cropper and no image URL gets both the spinner preview above and the
        // not-found image here.
        if (photo.State == OrderResourcePhotoStates.OnServer ||
            photo.FileThumbnailOrgWidth != 0 && photo.FileThumbnailOrgHeight != 0 &&
            !string.IsNullOrEmpty(photo.FileThumbnailBlobUrl))
        {
            if (string.IsNullOrEmpty(DisplayItem.ImageUrl))
            {
                BuildNoCropPreview(builder, 15, AppEnvironment.ImageNoFound);
            }
            else if (AppEnvironment.IsMobileDevice == true)
            {
                // Mobile devices use the product's mobile crop option, while the desktop path
                // below uses the product's general crop option. Both read the shop product rather
                // than the item's own CropOptions.
                if (Item.ShopProduct.CropOptionsForMobile == CropOptions.NoCrop)
                {
                    BuildNoCropOrFullFrame(builder, 16);
                }
                else
                {
                    // On mobile the click handlers go on the inner cropper element instead of the
                    // container.
                    BuildCropper(builder, 17, null, clickOnCropperContainer: false);
                }
            }
            else if (Item.ShopProduct.CropOptions == CropOptions.NoCrop)
            {
                BuildNoCropOrFullFrame(builder, 18);
            }
            else
            {
                // Content-visibility is applied unless the item is actively cropped and its photo
                // is past the processing and storage states.
                var containerStyle = Item.Crop != Crop.Crop ||
                                     photo.State is OrderResourcePhotoStates.UploadServerProcessing or OrderResourcePhotoStates.OnStorage
                    ? " content-visibility: auto; "
                    : "";
                BuildCropper(builder, 19, containerStyle, clickOnCropperContainer: true);
            }
        }

        builder.CloseElement();
    }

    /// <summary>
    /// The quality suffix is the current quality name, or "None" when GetCurrentDpi returns -1. For
    /// example, a sepia item with no DPI gets " ptg-image-filter-sepia" and
    /// ptl-background-quality-None.
    /// </summary>
    private string GetPresenterClass()
    {
        var grayscale = Item.Effect == Effect.BlackAndWhite ? " ptg-image-filter-grayscale" : "";
        var sepia = Item.Effect == Effect.Sepia ? " ptg-image-filter-sepia" : "";
        var quality = Item.GetCurrentDpi() != -1 ? Item.GetCurrentQuality().ToString() : "None";
        return $"d-flex ptl-standard-editor-photo-presenter {GetBorderClass()} {grayscale} {sepia} ptl-background-quality-{quality} d-flex {CssRatio}";
    }

    /// <summary>
    /// The cropper is blocked, with its handle points hidden as well, unless the item's crop option
    /// is Crop and the cropper is not disabled. DisableCropperPoints hides only the points.
    /// </summary>
    private string GetCropperClass()
    {
        var cropper = Item.Crop == Crop.Crop ? "ptl-img-type-cropper" : "";
        var blocked = Item.CropOptions != CropOptions.Crop || DisableCropper
            ? "ptg-image-cropper-blocked ptg-image-cropper-disable-points"
            : "";
        var fullFrame = Item.Crop == Crop.FullFrame ? "ptl-img-type-full-frame" : "";
        var points = DisableCropperPoints ? "ptg-image-cropper-disable-points" : "";
        return $"{cropper} {blocked} {fullFrame} {points}";
    }

    /// <summary>
    /// Uses two sequence numbers, sequence and sequence + 1. This is why every caller skips one
    /// number after the call.
    /// </summary>
    private void AddClickHandlers(RenderTreeBuilder builder, int sequence)
    {
        builder.AddAttribute(sequence, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnActionClick));
        builder.AddAttribute(sequence + 1, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnActionDoubleClick));
    }

    private static void BuildSpinner(RenderTreeBuilder builder, int sequence, string style)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MpkSpinner>(0);
        builder.AddComponentParameter(1, "Mode", MpkSpinner.Modes.Center);
        builder.AddComponentParameter(2, "StyleCenter", style);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds four nested divs (container, content, ratio box and holder) with an optional image
    /// inside the holder. The scaler looks these up by class name under NoCropUid. The optional
    /// trailing div goes inside the ratio box, after the holder. The flags decide whether the id is
    /// set, whether the transform goes on the ratio box or on the image, whether the holder takes
    /// clicks, and whether the image is emitted at all.
    /// </summary>
    private void BuildNoCropPreview(RenderTreeBuilder builder, int sequence, string imageUrl, bool withId = false,
        bool ratioStyle = false, bool clickable = false, bool imageStyle = false, bool showImage = true,
        bool trailingDiv = false)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        if (withId)
        {
            builder.AddAttribute(1, "id", NoCropUid);
        }
        builder.AddAttribute(2, "class", "d-flex ptl-img-base-preview-container");
        builder.AddAttribute(3, "style", "content-visibility: auto");
        builder.AddAttribute(4, CssScope);

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex ptl-img-base-preview-content");
        builder.AddAttribute(7, CssScope);

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex ptl-img-base-preview-content-ratio " + CssRatio);
        if (ratioStyle)
        {
            builder.AddAttribute(10, "style", GetNoCropperImageStyle());
        }
        builder.AddAttribute(11, CssScope);

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "d-flex ptl-img-base-preview-holder");
        if (clickable)
        {
            AddClickHandlers(builder, 14);
        }
        builder.AddAttribute(16, CssScope);

        if (showImage)
        {
            builder.OpenElement(17, "img");
            builder.AddAttribute(18, "class", "ptl-img-base-preview ptl-image-no-crop");
            if (imageStyle)
            {
                builder.AddAttribute(19, "style", GetNoCropperImageStyle());
            }
            builder.AddAttribute(20, "src", imageUrl);
            builder.AddAttribute(21, CssScope);
            builder.CloseElement();
        }

        // Closes the holder. The remaining three CloseElement calls close the ratio box, the
        // content div and the container.
        builder.CloseElement();

        if (trailingDiv)
        {
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, CssScope);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseRegion();
    }

    /// <summary>
    /// Has the same box structure as the no-crop preview but no image. The spinner is added after
    /// the boxes close, so it is a sibling of the container rather than inside it.
    /// </summary>
    private void BuildLoadingPlaceholder(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex ptl-img-base-preview-container");
        builder.AddAttribute(2, "style", "content-visibility: auto");
        builder.AddAttribute(3, CssScope);

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex ptl-img-base-preview-content");
        builder.AddAttribute(6, CssScope);

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex ptl-img-base-preview-content-ratio " + CssRatio);
        builder.AddAttribute(9, CssScope);

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-flex ptl-img-base-preview-holder");
        builder.AddAttribute(12, CssScope);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        BuildSpinner(builder, 13, "content-visibility: auto; ");

        builder.CloseRegion();
    }

    /// <summary>
    /// Hands Item and DisplayItem to the full-frame presenter component, which draws the photo
    /// inside the frame.
    /// </summary>
    private void BuildFullFramePresenter(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<StandardEditorFullFramePresenter>(0);
        builder.AddComponentParameter(1, "Class", "ptl-full-frame-container");
        builder.AddComponentParameter(2, "Item", Item);
        builder.AddComponentParameter(3, "DisplayItem", DisplayItem);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Without cropping it shows the rotated no-crop preview. Otherwise it wraps the full-frame
    /// presenter in a clickable full-frame div.
    /// </summary>
    private void BuildNoCropOrFullFrame(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);

        if (Item.Crop == Crop.None)
        {
            BuildNoCropPreview(builder, 0, DisplayItem.ImageUrl, withId: true, ratioStyle: true, clickable: true);
        }
        else
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "ptl-img-type-full-frame");
            AddClickHandlers(builder, 3);
            builder.AddAttribute(5, "style", "content-visibility: auto");
            builder.AddAttribute(6, CssScope);
            BuildFullFramePresenter(builder, 7);
            builder.CloseElement();
        }

        builder.CloseRegion();
    }

    /// <summary>
    /// The image has the id DisplayItem.CropperUId and is kept out of layout with zero size and
    /// hidden visibility. The container is hidden with opacity while DisplayItem.IsFullOpacity is
    /// set. clickOnCropperContainer chooses whether clicks are handled on the container or on the
    /// inner cropper element. For full-frame items the full-frame presenter is placed beside the
    /// image.
    /// </summary>
    private void BuildCropper(RenderTreeBuilder builder, int sequence, string containerStyle,
        bool clickOnCropperContainer)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex ptl-img-base-preview-container");
        if (containerStyle != null)
        {
            builder.AddAttribute(2, "style", containerStyle);
        }
        builder.AddAttribute(3, CssScope);

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex ptl-img-base-preview-content");
        builder.AddAttribute(6, CssScope);

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "ptl-cropper-container " + (DisplayItem.HideCropper ? "ptl-cropper-hide" : ""));
        builder.AddAttribute(9, "style", DisplayItem.IsFullOpacity ? "opacity: 0;" : "");
        if (clickOnCropperContainer)
        {
            AddClickHandlers(builder, 10);
        }
        builder.AddAttribute(12, CssScope);

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", GetCropperClass());
        if (!clickOnCropperContainer)
        {
            AddClickHandlers(builder, 15);
        }
        builder.AddAttribute(17, CssScope);

        builder.OpenElement(18, "img");
        builder.AddAttribute(19, "id", DisplayItem.CropperUId);
        builder.AddAttribute(20, "class", "ptl-img-hover");
        builder.AddAttribute(21, "src", DisplayItem.ImageUrl);
        builder.AddAttribute(22, "loading", "lazy");
        builder.AddAttribute(23, "style", "visibility: hidden; height:0px; width: 0px; position: absolute;");
        builder.AddAttribute(24, CssScope);
        builder.CloseElement();

        if (Item.Crop == Crop.FullFrame)
        {
            BuildFullFramePresenter(builder, 25);
        }

        // Closes the inner cropper element. The remaining three CloseElement calls close the
        // cropper container, the content div and the outer container, in that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseRegion();
    }
}
