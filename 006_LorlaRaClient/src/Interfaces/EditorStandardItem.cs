/*
 * Holds the editable state of one photo in an order (the photo itself, its crop, border, effect,
 * quantity and crop geometry) and the DisplayItem views that show it. An editor first calls
 * SetPrintEditor or SetAdvanceEditor to bind the product, JS runtime and session, which by default
 * also picks the starting crop and border; RefreshBaseInfo then calls SetOrientation, SetDpi,
 * SetQuality and SetFullFrame. Views are registered with AddDisplayItem and are reached through
 * DisplayItemsChange, DisplayItemsRefreshUi and the image-URL helpers, most of which loop under
 * one shared lock. GetHash builds change-detection strings and raises CacheNeedUpdate when the
 * persisted fields change. Failures are logged through the session and rethrown.
 */
using System.Runtime.Serialization;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;
using Microsoft.AspNetCore.Components.Forms;

namespace LorlaRa.Client.Interfaces;

public partial class EditorStandardItem
{
    #region Hash
    /// <summary>
    /// Backing cache for MiniDisplayItem; it stays null until a display item of type List has been
    /// registered and looked up.
    /// </summary>
    private DisplayItem miniDisplayItem;
    private SemaphoreSlim CreateCropperSemaphore;
    private int TryCreateCropperExceptionResetIncrement;
    /// <summary>
    /// Every new instance gets a fresh Guid, but the property is serialized, so a loaded item takes
    /// the value it was saved with.
    /// </summary>
    public Guid UId { get; set; } = Guid.NewGuid();
    
    /// <summary>
    /// Serialized with the item, so after a reload GetHash compares against the value stored with
    /// it, and an unchanged item is not flagged again.
    /// </summary>
    public string CacheHash { get; set; }
    
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool CacheNeedUpdate { get; set; }

    /// <summary>
    /// Builds a string from the item's persisted settings, records part of it in CacheHash, then
    /// appends values that are never stored. Callers compare successive results to detect change.
    /// </summary>
    private string GetHash()
    {
        try
        {
            var hash = $"";
            //editorItem
            if (CropInfo.IsSet)
            {
                // The (int) casts truncate, so a crop width of 799.6 and one of 799.2 both add
                // "799". Sub-pixel moves of the cropper leave the hash unchanged.
                hash += ((int)CropInfo.Width).ToString();
                hash += ((int)CropInfo.Height).ToString();
                hash += ((int)CropInfo.X).ToString();
                hash += ((int)CropInfo.Y).ToString();
                hash += CropInfo.Rotate.ToString();
                hash += CropInfo.ScaleX.ToString();
            }

            hash += ((int)Crop).ToString();
            hash += ((int)Border).ToString();
            hash += ((int)Effect).ToString();
            hash += Quantity.ToString();
            hash += IsCropperAuto ? "1" : "0";

            if (Photo != null)
            {
                hash += ((int)Photo.State).ToString();
            }

            // Worked example: with CropInfo not set, Crop 1, Border 0, Effect 2, Quantity 3,
            // IsCropperAuto true and a photo state of 4, the hash here is "102314". If CacheHash
            // holds anything else, the state check below decides whether to store it.
            if (CacheHash != hash && Photo != null)
            {
                // Only these settled states record the new value. In any other photo state,
                // CacheHash is left as it was and CacheNeedUpdate is not raised.
                if (Photo.State == OrderResourcePhotoStates.OnServer ||
                    Photo.State == OrderResourcePhotoStates.ErrorGeneral ||
                    Photo.State == OrderResourcePhotoStates.OnStorage ||
                    Photo.State == OrderResourcePhotoStates.Deleted)
                {
                    CacheHash = hash;
                    CacheNeedUpdate = true;
                }
            }

            // The DPI values and the selection are appended after the comparison above. They
            // change the returned string, but they never reach CacheHash or CacheNeedUpdate.
            hash += DpiCropper.ToString();
            hash += DpiImage.ToString();
            hash += DpiFullFrame.ToString();
            //displayItem
            hash += IsSelected ? "1" : "0";
            return hash;
        }
        catch (Exception exception)
        {
            SendLog($"EditorStandardItem({EditorType}).GetHash -> throw an unexpected exception.", exception,
                PtLogLevel.Error);
            throw;
        }
    }

    /// <summary>
    /// Shared by the DisplayItems loops and AddDisplayItem. C# lock is re-entrant on the same
    /// thread, so a handler called inside a loop can reach these methods again without deadlocking.
    /// </summary>
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    private object _displayItemsLock = new object();
    
    /// <summary>
    /// Extends the item hash with the state of one view. Two views of the same item always differ,
    /// because the view's UId is included.
    /// </summary>
    public string GetHash(DisplayItem displayItem)
    {
        try
        {
            var hash = GetHash();
            if (displayItem != null)
            {
                hash += displayItem.UId.ToString();
                // The cropper flags are added only when a cropper exists, so a view without one
                // contributes no "0"/"1" pair here.
                if (displayItem.Cropper != null)
                {
                    hash += displayItem.Cropper.IsDisposed ? "1" : "0";
                    hash += displayItem.Cropper.IsInitialized ? "1" : "0";
                }
                // A null ImageUrl adds "0", and an empty string adds nothing.
                hash += displayItem.ImageUrl ?? "0";
                hash += ((int)displayItem.OrderResourceSize).ToString();
                hash += displayItem.IsFullOpacity ? "1" : "0";
            }

            return hash;
        }
        catch (Exception exception)
        {
            SendLog($"EditorStandardItem({EditorType}).GetHash -> throw an unexpected exception.", exception,
                PtLogLevel.Error);
            throw;
        }
    }
    #endregion
    public EditorStandardItem()
    {
    }

    public EditorStandardItem(SessionService refSessionService)
    {
        RefSessionService = refSessionService;
    }

    /// <summary>
    /// A null cropInfo keeps the default new CropInfo, so CropInfo is not left null by this
    /// constructor.
    /// </summary>
    public EditorStandardItem(SessionService refSessionService, string orderStorageUri, CropInfo cropInfo)
    {
        RefSessionService = refSessionService;
        OrderOrderStorageUri = orderStorageUri;
        if (cropInfo != null)
        {
            CropInfo = cropInfo;
        }
    }

    #region Variable

    /// <summary>
    /// Does nothing when no session is bound. Any failure while logging is swallowed, so a failed
    /// log cannot replace the exception that the calling catch block rethrows. C# fills
    /// callerMemberName with the calling member's name.
    /// </summary>
    private void SendLog(string logMessage, Exception? ex = null, PtLogLevel logLevel = PtLogLevel.Error, [System.Runtime.CompilerServices.CallerMemberName] string? callerMemberName = null)
    {
        if (RefSessionService != null)
        {
            try
            {
                var mpkLogger = new PtMpkLogger(logMessage, RefSessionService);
                mpkLogger.Log.Level = logLevel;
                if (ex != null)
                {
                    LogApiService.SetException(mpkLogger.Log, ex);
                }
                if (!string.IsNullOrEmpty(callerMemberName))
                {
                    mpkLogger.Log.AddParam("CallerMemberName", callerMemberName);
                }
                mpkLogger.Send();
            }
            catch
            {
                // ignored
            }
        }
    }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    private SessionService RefSessionService { get; set; }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public List<DisplayItem> DisplayItems { get; set; } = new();
    public ProductItem? ProductItem { get; set; }
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public MpkProduct ShopProduct { get; private set; }
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EditorTypes EditorType { get; set; }
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public DisplayItem? MiniDisplayItem
    {
        get
        {
            if (miniDisplayItem == null)
            {
                // The lookup runs again on each read until a List-type item is found. After that,
                // the cached item is returned even if it is later removed from DisplayItems.
                miniDisplayItem = DisplayItems.FirstOrDefault(x => x.Type == DisplayItem.Types.List);
            }
            return miniDisplayItem;
        }
    }

    /// <summary>
    /// Uses the ProductItem's optimum pixel size when a ProductItem is set, and otherwise the
    /// product's own. The print editor passes the image orientation as the last argument, while the
    /// advanced editor passes the product orientation for both.
    /// </summary>
    public decimal GetAspectRatio(CropInfo cropInfo)
    {
        return Cropper2Js.GetAspectRatio(cropInfo, ShopProduct,
            ProductItem == null ? ShopProduct.OptimumWidthPx : ProductItem.GetProductOptimumWidthPx(ShopProduct, ProductItem), 
            ProductItem == null ? ShopProduct.OptimumHeightPx : ProductItem.GetProductOptimumHeightPx(ShopProduct, ProductItem),
            Border,
            OrientationProduct, !IsAdvanceEditor ? OrientationImage : OrientationProduct);
    }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsSelected { get; set; }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public decimal FullFrameDisplayWidth { get; private set; }
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public decimal FullFrameDisplayHeight { get; private set; }
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public decimal FullFrameDisplayBorder { get; private set; }
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public decimal FullFrameHeight { get; private set; }
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public decimal FullFrameWidth { get; private set; }

    public EditorPhoto Photo { get; set; }
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public CropOptions CropOptions
    {
        get
        {
            // Both mobile checks are used here, and either one switches to the mobile crop
            // options. ShopProduct must already be set, so read this only after SetPrintEditor or
            // SetAdvanceEditor.
            if (AppEnvironment.IsMobileDevice == true || AppEnvironment.IsMobileMaui())
            {
                return ShopProduct.CropOptionsForMobile;
            }
            return ShopProduct.CropOptions;
        }
    }

    public string OrderOrderStorageUri { get; set; }
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public IJSRuntime JsRuntime { get; set; }
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public CancellationTokenSource CancellationTokenSource { get; set; }
    public Crop Crop { get; set; }
    public Border Border { get; set; }
    public Effect Effect { get; set; }
    public string CustomText { get; set; }
    
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public PhotoDpiQuality QualityImage { get; set; }
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public PhotoDpiQuality QualityCropper { get; set; }
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public PhotoDpiQuality QualityFullFrame { get; set; }
    /// <summary>
    /// The three DPI values start at -1 and are part of every GetHash result, so a change in them
    /// changes the returned hash.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public int DpiImage { get; private set; } = -1;
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public int DpiCropper { get; private set; } = -1;
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public int DpiFullFrame { get; private set; } = -1;

    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public Orientation OrientationProduct { get; private set; }
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public Orientation OrientationImage { get; private set; }
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public Orientation OrientationCropper { get; private set; }
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    private bool IsAdvanceEditor { get; set; }
    /// <summary>
    /// Starts as a fresh CropInfo, so GetHash and IsCropperError can read IsSet without a null
    /// check.
    /// </summary>
    public CropInfo CropInfo { get; set; } = new CropInfo();

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool AnyCropperErrorOccured { get; set; }

    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool HasFileAccessError { get; set; }

    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsCropperError
    {
        get
        {
            // True only when all of these hold: the item is in crop mode, the product allows
            // cropping, no crop geometry has been stored yet, and the photo is already on the
            // server. In every other case the result is false.
            if (Crop == Crop.Crop && CropOptions != CropOptions.NoCrop)
            {
                if (CropInfo.IsSet == false)
                {
                    if (Photo != null)
                    {
                        if (Photo.State == OrderResourcePhotoStates.OnServer)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }

    public bool IsCropperAuto { get; set; } = true;
    /// <summary>
    /// Количество копий фото
    /// </summary>
    public int Quantity { get; set; } = 1;
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsDisposed { get; set; }

    /// <summary>
    /// The item's photo is deleted, so bulk edits of the prints leave it out.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool ToBeRemoved => Photo?.State == OrderResourcePhotoStates.Deleted;

    /// <summary>
    /// The item holds a photo (or its file) that stays in the order, i.e. one that is not deleted;
    /// bulk edits of the prints apply to such items.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool IsPhotoOrFileNotUploadedPreparedForUpload => Photo != null && !ToBeRemoved;

    /// <summary>
    /// Created with a count of one, so at most one caller holds it at a time.
    /// </summary>
    private SemaphoreSlim cropperResizeSemaphore = new SemaphoreSlim(1, 1);

    #endregion

    #region CommunicationDisplayItems

    /// <summary>
    /// Writes the new state to Photo before notifying, so every handler already sees the updated
    /// Photo.State.
    /// </summary>
    public void DisplayItemsChange(OrderResourcePhotoStates state)
    {
        lock (_displayItemsLock)
        {
            try
            {
                if (Photo != null)
                {
                    Photo.State = state;
                }

                for (var i = 0; i < DisplayItems.Count; i++)
                {
                    // Re-checks the count on each pass, in case a handler running on this thread
                    // shortens DisplayItems during the loop. That would otherwise make the index
                    // go out of range.
                    if (i < DisplayItems.Count)
                    {
                        var displayItem = DisplayItems[i];
                        if (displayItem.ChangeEvent != null)
                        {
                            // The handler is not awaited. An asynchronous handler, such as the one
                            // AddDisplayItem attaches, can still be running after the lock is
                            // released.
                            displayItem.ChangeEvent.Invoke(state);
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                SendLog($"EditorStandardItem({EditorType}).DisplayItemsChange -> throw an unexpected exception.", exception, PtLogLevel.Error);
                throw;
            }
        }
    }

    public void DisplayItemsRefreshUi()
    {
        lock (_displayItemsLock)
        {
            try
            {
                for (var i = 0; i < DisplayItems.Count; i++)
                {
                    if (i < DisplayItems.Count)
                    {
                        var displayItem = DisplayItems[i];
                        // Disposed views are skipped, so a view that has been torn down gets no UI
                        // refresh callback.
                        if (!displayItem.IsDisposed && displayItem.RefreshUiEvent != null)
                        {
                            displayItem.RefreshUiEvent.Invoke();
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                SendLog($"EditorStandardItem({EditorType}).DisplayItemsRefreshUi -> throw an unexpected exception.", exception, PtLogLevel.Error);
                throw;
            }
        }
    }

    /// <summary>
    /// Creates a view, wires it to this item and appends it under the lock. The new view starts
    /// with no ImageUrl; DisplayItemInitImage or DisplayItemInitBlob fills it later.
    /// </summary>
    public DisplayItem AddDisplayItem(DisplayItem.Types type, Action onRefreshUi, OrderResourceSize orderResourceSize)
    {
        lock (_displayItemsLock)
        {
            try
            {
                var displayItem = new DisplayItem(orderResourceSize)
                {
                    Type = type
                };
                
                displayItem.ChangeEvent += (async (state) => { await OnChangeAction(state); });
                // The closure reads Photo and OrderOrderStorageUri when it runs, not when it is
                // attached. A later photo change is therefore picked up the next time the URL is
                // resolved.
                displayItem.ChangeImageUrlEvent = (async (resourceSize) =>
                    {
                        displayItem.ImageUrl =
                            EditorPhoto.GetLinkResourcePriority(Photo, OrderOrderStorageUri, resourceSize);
                        displayItem.OrderResourceSize = resourceSize; 
                    }
                );
                // Captures the callback as it is at registration time. Passing a null onRefreshUi
                // fails here.
                displayItem.RefreshUiEvent = onRefreshUi.Invoke;
                DisplayItems.Add(displayItem);
                return displayItem;
            }
            catch (System.Exception exception)
            {
                SendLog($"EditorStandardItem({EditorType}).AddDisplayItem -> throw an unexpected exception.", exception, PtLogLevel.Error);
                throw;
            }
        }
    }

    #endregion

    #region BlobImage

    /// <summary>
    /// Returns early with no photo, because the thumbnail URL comes from Photo. Unlike the other
    /// loops, this one runs without taking the lock.
    /// </summary>
    public void DisplayItemsInitBlob()
    {
        try
        {
            if (Photo == null)
            {
                return;
            }

            for (var i = 0; i < DisplayItems.Count; i++)
            {
                if (i < DisplayItems.Count)
                {
                    var displayItem = DisplayItems[i];
                    if (!displayItem.IsDisposed)
                    {
                        DisplayItemInitBlob(displayItem);
                    }
                }
            }
        }
        catch (System.Exception exception)
        {
            SendLog($"EditorStandardItem({EditorType}).DisplayItemsInitBlob -> throw an unexpected exception.", exception, PtLogLevel.Error);
            throw;
        }
    }
    
    public void DisplayItemInitBlob(DisplayItem item)
    {
        try
        {
            if (item == null)
            {
                return;
            }

            if (!item.IsDisposed)
            {
                // Only an empty URL is replaced, so a URL already resolved from the server is not
                // overwritten by the local blob thumbnail.
                if (string.IsNullOrEmpty(item.ImageUrl))
                {
                    item.ImageUrl = Photo.FileThumbnailBlobUrl;
                }
            }
        }
        catch (System.Exception exception)
        {
            SendLog($"EditorStandardItem({EditorType}).DisplayItemInitBlob -> throw an unexpected exception.", exception, PtLogLevel.Error);
            throw;
        }
    }

    /// <summary>
    /// Resolves the URL through the view's ChangeImageUrlEvent at its current OrderResourceSize. A
    /// view that already has a URL is left alone.
    /// </summary>
    public void DisplayItemInitImage(DisplayItem item)
    {
        try
        {
            if (item == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(item.ImageUrl))
            {
                item.ChangeImageUrlEvent(item.OrderResourceSize);
            }
        }
        catch (System.Exception exception)
        {
            SendLog($"EditorStandardItem({EditorType}).DisplayItemInitImage -> throw an unexpected exception.", exception, PtLogLevel.Error);
            throw;
        }
    }

    /// <summary>
    /// Empties the URL so that a later DisplayItemInitImage or DisplayItemInitBlob call fills it in
    /// again.
    /// </summary>
    public void DisplayItemClearImage(DisplayItem item)
    {
        try
        {
            if (item == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(item.ImageUrl))
            {
                item.ImageUrl = string.Empty;
            }
        }
        catch (System.Exception exception)
        {
            SendLog($"EditorStandardItem({EditorType}).DisplayItemInitImage -> throw an unexpected exception.", exception, PtLogLevel.Error);
            throw;
        }
    }
    
    public void DisplayItemsClearImageUrl()
    {
        lock (_displayItemsLock)
        {
            try
            {
                for (var i = 0; i < DisplayItems.Count; i++)
                {
                    if (i < DisplayItems.Count)
                    {
                        var displayItem = DisplayItems[i];
                        if (!displayItem.IsDisposed)
                        {
                            DisplayItemClearImage(displayItem);
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                SendLog($"EditorStandardItem({EditorType}).DisplayItemsRefreshImageUrl -> throw an unexpected exception.", exception, PtLogLevel.Error);
                throw;
            }
        }
    }

    /// <summary>
    /// Runs DisplayItemRefreshImage on every view that is not disposed, under the same lock and
    /// with the same count guard as the other loops.
    /// </summary>
    public void DisplayItemsRefreshImageUrl()
    {
        lock (_displayItemsLock)
        {
            try
            {
                for (var i = 0; i < DisplayItems.Count; i++)
                {
                    if (i < DisplayItems.Count)
                    {
                        var displayItem = DisplayItems[i];
                        if (!displayItem.IsDisposed)
                        {
                            DisplayItemRefreshImage(displayItem);
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                SendLog($"EditorStandardItem({EditorType}).DisplayItemsRefreshImageUrl -> throw an unexpected exception.", exception, PtLogLevel.Error);
                throw;
            }
        }
    }



    #endregion

    /// <summary>
    /// ShopProduct and the session are assigned before SetOrientation and SetBaseEditor run,
    /// because SetBaseEditor reads ShopProduct. Passing ignoreBaseSet keeps the current Crop and
    /// Border, for example values loaded with the item.
    /// </summary>
    public void SetPrintEditor(IJSRuntime jsRuntime,
        MpkProduct shopProduct, 
        EditorTypes editorType,
        CancellationTokenSource cancellationTokenSource,
        SessionService refSessionService,
        bool ignoreBaseSet = false)
    {
        JsRuntime = jsRuntime;
        ShopProduct = shopProduct;
        EditorType = editorType;
        this.RefSessionService = refSessionService;
        SetOrientation();
        if (!ignoreBaseSet)
        {
            SetBaseEditor();
        }
        SetCancellationTokenSource(cancellationTokenSource);
    }
    
    /// <summary>
    /// Same order of steps as SetPrintEditor, but it first marks the item as advanced. That changes
    /// which orientation GetAspectRatio passes, and this path never sets the flag back to false.
    /// </summary>
    public void SetAdvanceEditor(IJSRuntime jsRuntime, 
        MpkProduct shopProduct, 
        EditorTypes editorType, 
        CancellationTokenSource cancellationTokenSource,
        SessionService refSessionService,
        bool ignoreBaseSet = false)
    {
        IsAdvanceEditor = true;
        JsRuntime = jsRuntime;
        ShopProduct = shopProduct;
        this.RefSessionService = refSessionService;
        EditorType = editorType;
        SetOrientation();
        if (!ignoreBaseSet)
        {
            SetBaseEditor();
        }
        SetCancellationTokenSource(cancellationTokenSource);
    }

    public void SetCancellationTokenSource(CancellationTokenSource cancellationTokenSource)
    {
        CancellationTokenSource = cancellationTokenSource;
    }
    
    /// <summary>
    /// Calls the four setters in this order. Any failure is logged with the editor type and then
    /// rethrown.
    /// </summary>
    public void RefreshBaseInfo()
    {
        try
        {
            SetOrientation();
            SetDpi();
            SetQuality();
            SetFullFrame();
        }
        catch (System.Exception exception)
        {
            SendLog($"EditorStandardItem({EditorType}).RefreshBaseInfo -> throw an unexpected exception.", exception, PtLogLevel.Error);
            throw;
        }
    }

    public void SetBaseEditor()
    {
        try
        {
            Crop = GetBaseCrop();
            Border = GetBaseBorder();
        }
        catch (System.Exception exception)
        {
            SendLog($"EditorStandardItem({EditorType}).SetBaseEditor -> throw an unexpected exception.", exception, PtLogLevel.Error);
            throw;
        }
    }

    /// <summary>
    /// Unlike the CropOptions property, this checks only IsMobileDevice. A product whose
    /// FullFrameOptions is FullFrameAsDefault always starts in full-frame mode, whatever its crop
    /// options are.
    /// </summary>
    public Crop GetBaseCrop()
    {
        var crop = Crop.None;
        if (AppEnvironment.IsMobileDevice == true)
        {
            if (ShopProduct.CropOptionsForMobile == CropOptions.NoCrop)
            {
                crop = Crop.None;
            }
            else
            {
                crop = Crop.Crop;
            }
        }
        else
        {
            if (ShopProduct.CropOptions == CropOptions.NoCrop)
            {
                crop = Crop.None;
            }
            else
            {
                crop = Crop.Crop;
            }
        }
        
        if (ShopProduct.FullFrameOptions == FullFrameOptions.FullFrameAsDefault)
        {
            crop = Crop.FullFrame;
        }

        return crop;
    }

    /// <summary>
    /// Calendars always use Border.NoBorder. When both store and user may choose, the starting value
    /// is also After.
    /// </summary>
    public Border GetBaseBorder()
    {
        // The AdvanceEditor type always keeps NoBorder. For other editors, a store-fixed mode maps
        // to the matching Border value, and UserChoice starts at NoBorder; any other mode also
        // falls through to NoBorder.
        var border = Border.NoBorder;
        if (EditorType != EditorTypes.AdvanceEditor)
        {
            if (ShopProduct.BorderMode != BorderMode.UserChoice)
            {
                if (ShopProduct.BorderMode==BorderMode.NoBorder)
                {
                    border = Border.NoBorder;
                }
                else if (ShopProduct.BorderMode==BorderMode.WithBorder)
                {
                    border = Border.WithBorder;
                }
            }
            else
            {
                border = Border.NoBorder;
            }
        }

        return border;
    }

    public void SetWebBrowserFile(IBrowserFile file, PtLogItem log)
    {
        try
        {
            var fileName = file.Name;
            // A name with no extension gets ".jpg" appended, so "IMG_1" becomes "IMG_1.jpg". An
            // empty or blank name becomes "temp_<guid>.jpg". Either case is logged as a warning
            // step.
            if (string.IsNullOrWhiteSpace(file.Name) || string.IsNullOrWhiteSpace(Path.GetExtension(file.Name)))
            {
                log.SwitchTo(PtLogLevel.Warning, $"EditorStandardItem({EditorType}).SetWebBrowserFile - Incorrect file name: {file.Name}");
                if (string.IsNullOrWhiteSpace(file.Name))
                {
                    fileName = $"temp_{Guid.NewGuid()}.jpg";
                    log.AddStep($"EditorStandardItem({EditorType}).SetWebBrowserFile - Set temporary file name: {fileName}");
                }
                else
                {
                    fileName += ".jpg";
                    log.AddStep($"EditorStandardItem({EditorType}).SetWebBrowserFile - Add file extension: {fileName}");
                }
            }
            // The photo starts in UploadPrepare and keeps the browser file handle for the upload.
            // The extension is lowercased, so ".JPG" is stored as ".jpg".
            Photo = new EditorPhoto
            {
                State = OrderResourcePhotoStates.UploadPrepare,
                WebFileHandle = file,
                Name = Path.GetFileNameWithoutExtension(fileName),
                FileExt = Path.GetExtension(fileName).ToLower(),
                SizeInBytes = file.Size,
                ContentType = file.ContentType
            };
            
            // HEIF, HEIC, TIFF/TIF and DNG files are flagged for conversion and given a fixed
            // placeholder thumbnail, because no blob preview is built for them here. Any other
            // extension keeps the browser's content type and no thumbnail.
            if (Photo.FileExt.Equals(".heif", StringComparison.InvariantCultureIgnoreCase))
            {
                Photo.NeedConvert = true;
                Photo.ContentType = "image/heif";
                Photo.FileThumbnailBlobUrl = AppEnvironment.ImageHeif;
            }
            else if (Photo.FileExt.Equals(".heic", StringComparison.InvariantCultureIgnoreCase))
            {
                Photo.NeedConvert = true;
                Photo.ContentType = "image/heic";
                Photo.FileThumbnailBlobUrl = AppEnvironment.ImageHeic;
            }
            else if (Photo.FileExt.Equals(".tiff", StringComparison.InvariantCultureIgnoreCase))
            {
                Photo.NeedConvert = true;
                Photo.ContentType = "image/tiff";
                Photo.FileThumbnailBlobUrl = AppEnvironment.ImageTiff;
            }
            else if (Photo.FileExt.Equals(".tif", StringComparison.InvariantCultureIgnoreCase))
            {
                Photo.NeedConvert = true;
                Photo.ContentType = "image/tif";
                Photo.FileThumbnailBlobUrl = AppEnvironment.ImageTiff;
            }
            else if (Photo.FileExt.Equals(".dng", StringComparison.InvariantCultureIgnoreCase))
            {
                Photo.NeedConvert = true;
                Photo.ContentType = "image/dng";
                Photo.FileThumbnailBlobUrl = AppEnvironment.ImageDng;
            }

            // Choosing a new file always resets the print count to one copy.
            Quantity = 1;
        }
        catch (System.Exception exception)
        {
            log.SwitchTo(PtLogLevel.Error, $"EditorStandardItem({EditorType}).SetWebBrowserFile - Unexpected exception", exception);
            throw;
        }
    }
}
