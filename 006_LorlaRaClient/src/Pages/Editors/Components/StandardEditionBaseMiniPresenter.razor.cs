/*
 * Shows a small image preview for one editor item and limits how often it re-renders. On each
 * parameter set it attaches to or creates the item's list-type display entry. Under a semaphore it
 * then picks an image URL from the photo thumbnail, the session cache or the item's own image
 * setup, and may create a cropper. ShouldRender rebuilds a hash from the item and four flags and
 * renders only when that hash changes, or while the refresh callback holds an override flag.
 * Disposal sets a flag that ends parameter handling and rendering.
 */
using System.Threading.Tasks;
using System.Threading;
using System;
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using Radzen;
using Microsoft.JSInterop;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Client.Pages.Editors.Components;

public class StandardEditionBaseMiniPresenter : ComponentBase, IDisposable, IAsyncDisposable
{
    #region Child Components

    [Inject]
    protected TooltipService TooltipService { get; set; }
    [Inject]
    protected SessionService SessionService { get; set; }

    protected LngService Lng => SessionService.Lng;
    protected LngCommonService LngCommon => SessionService.LngCommon;
    
    [Inject]
    protected DialogService DialogService { get; set; }
    
    [Inject]
    protected IJSRuntime JsRuntime { get; set; }

    [Inject]
    protected LogApiService LogApiService { get; set; }
    
    [Inject]
    public Editors2JsService EditorsJsService { get; set; }

    [Parameter]
    public EditorStandardItem Item { get; set; }
    
    [Parameter]
    public EditorStandard EditorData { get; set; }

    /// <summary>
    /// Taken from Item.MiniDisplayItem or created through Item.AddDisplayItem, and wired to
    /// OnRefreshUi as its refresh callback.
    /// </summary>
    protected EditorStandardItem.DisplayItem DisplayItem { get; set; }

    [Parameter]
    public bool IsCurrentUpload { get; set; }
    
    [Parameter]
    public bool BlockCreateCropper { get; set; }
    
    [Parameter]
    public bool ImageSelectIsDisabled { get; set; }
    
    [Parameter]
    public bool EnableValidation { get; set; }

    #endregion
    
    protected int OwnRendersCounter { get; set; } = 0;
    protected int OwnCheckRenderCounter { get; set; } = 0;
    /// <summary>
    /// Set by OnRefreshUi so that one render goes through even when the hash is unchanged.
    /// </summary>
    protected bool IsShouldRenderOverride { get; set; } = false;
    
    protected bool IsDisposed { get; set; } = false;
    
    /// <summary>
    /// Example: hash unchanged (IsShouldRender false), override true and not disposed gives true,
    /// so the component renders.
    /// </summary>
    protected bool GetShouldRender => (IsShouldRender || IsShouldRenderOverride) && !IsDisposed;

    /// <summary>
    /// Becomes true once a render other than the first has completed.
    /// </summary>
    private bool IsAfterFirstRender { get; set; }

    /// <summary>
    /// Gates cropper creation; set only after the display item holds an image URL.
    /// </summary>
    protected bool IsAfterImageInitialize { get; set; }

    public string BlobUrl { get; set; }
    
    /// <summary>
    /// Lets only one background cache update run at a time; it is reset in that task's finally
    /// block.
    /// </summary>
    private bool UpdateEditorCacheStarted { get; set; }

    /// <summary>
    /// Created lazily with a count of one, so overlapping parameter sets run the image and cropper
    /// steps one at a time.
    /// </summary>
    private SemaphoreSlim semaphoreSlim;

    protected override async Task OnParametersSetAsync()
    {
        var semaphoreTaken = false;
        try
        {                    
            // Once the cropper is initialized, later parameter changes do not repeat the image
            // setup.
            if (IsDisposed || (DisplayItem?.Cropper?.IsInitialized ?? false))
            {
                return;
            }

            if (Item != null)
            {
                if (Item.Photo != null)
                {
                    // A photo in the general error state only needs a render, so the rest of the
                    // setup is skipped.
                    if (Item.Photo.State == OrderResourcePhotoStates.ErrorGeneral)
                    {
                        IsShouldRender = true;
                        return;
                    }
                }
                else
                {
                    // With no photo, the URL is cleared so an earlier image is not reused.
                    BlobUrl = string.Empty;
                }
                
                // If the item already holds a mini display item, it is reused with its refresh
                // callback pointed at this instance and its disposed flag cleared.
                if (DisplayItem == null)
                {
                    DisplayItem = Item.MiniDisplayItem;
                    if (DisplayItem == null)
                    {
                        DisplayItem = Item.AddDisplayItem(EditorStandardItem.DisplayItem.Types.List, OnRefreshUi, OrderResourceSize.File128);
                    }
                    else
                    {
                        DisplayItem.RefreshUiEvent = OnRefreshUi;
                        DisplayItem.IsDisposed = false;
                    }
                    
                }
                else
                {
                    DisplayItem.IsDisposed = false;
                }   
                
                if (Item.Photo != null)
                {
                    semaphoreSlim ??= new SemaphoreSlim(1);

                    await semaphoreSlim.WaitAsync();
                    // Set only after the wait completes, so the finally block releases only a
                    // semaphore this call acquired.
                    semaphoreTaken = true;
                    
                    if (string.IsNullOrEmpty(DisplayItem.ImageUrl))
                    {
                        // URL priority: the thumbnail when the photo needs no conversion, then the
                        // session cache keyed by the photo UId, otherwise
                        // Item.DisplayItemInitImage fills the URL.
                        if (!string.IsNullOrEmpty(Item.Photo.FileThumbnailBlobUrl) &&
                            !Item.Photo.NeedConvert)
                        {
                            BlobUrl = Item.Photo.FileThumbnailBlobUrl;
                        }
                        
                        if (string.IsNullOrEmpty(BlobUrl) && SessionService.CacheOrderPhotoWithUrlBol.TryGetValue(Item.Photo.UId, out var url))
                        {
                            BlobUrl = url;
                        }
                        
                        if (!string.IsNullOrEmpty(BlobUrl))
                        {
                            DisplayItem.ImageUrl = BlobUrl;
                            await InvokeAsync(StateHasChanged);
                        }
                        else
                        {
                            Item.DisplayItemInitImage(DisplayItem);
                        }

                        if (!string.IsNullOrEmpty(DisplayItem.ImageUrl))
                        {
                            IsShouldRender = true;
                            await InvokeAsync(StateHasChanged);
                            // The short delay lets the requested render run before the image is
                            // marked initialized.
                            await Task.Delay(1);
                            IsAfterImageInitialize = true;
                        }
                    }
                    else
                    {
                        // A URL left from an earlier pass means the image is already in place.
                        IsAfterImageInitialize = true;
                    }

                    // A cropper is tried only when creation is not blocked, the image is ready and
                    // the item's crop mode is Crop.
                    if (!BlockCreateCropper && IsAfterImageInitialize && Item.Crop == Crop.Crop)
                    {
                        var success = await Item.TryCreateCropper(DisplayItem, null);
                        
                        if (success == true)
                        {
                            // After the cropper is created, the image is refreshed only for an
                            // editable photo whose URL contains "blob:http" or "blob:app".
                            if (DisplayItem.Cropper?.IsInitialized == true && (DisplayItem.ImageUrl?.Contains("blob:http") == true || DisplayItem.ImageUrl?.Contains("blob:app") == true))
                            {
                                if (Item.Photo.CanEdit)
                                {
                                    Item.DisplayItemRefreshImage(DisplayItem);
                                }
                            }
                        }
                    }
                    
                }

            }

        }
        catch (Exception e)
        {
            // Errors are logged and not rethrown, so the base call below still runs.
            PtMpkLogger.Create("Unexpected exception - parameter set on mini editor presenter", SessionService).Send(null, e);
        }
        finally
        {
            if (semaphoreTaken)
            {
                semaphoreSlim?.Release();
            }
        }
        await base.OnParametersSetAsync();
    }

    protected override void OnAfterRender(bool firstRender)
    {
        OwnRendersCounter++;
        if (!firstRender)
        {
            IsAfterFirstRender = true;
        }
        base.OnAfterRender(firstRender);
    }

    protected override bool ShouldRender()
    {
        // IsShouldRender is recomputed first, then combined with the override and disposed flags.
        CheckShouldRender();
        return GetShouldRender;
    }

    protected void CheckShouldRender()
    {
        try
        {
            if (Item?.Photo?.State == OrderResourcePhotoStates.ErrorGeneral)
            {
                IsShouldRender = true;
            }

            var nextCompareHash = GetHash();
            
            // Example: stored "x0000" and new "x1000" after an upload starts differ, so the new
            // hash is stored and the component renders; equal hashes suppress the render.
            if (CompareHash != nextCompareHash)
            {
                CompareHash = nextCompareHash;
                IsShouldRender = true;
            }
            else
            {
                IsShouldRender = false;
            }
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Unexpected exception - check should render on mini editor presenter", SessionService)
                .Send(null, e);
            throw;
        }
    }

    /// <summary>
    /// The hash from the latest GetHash call.
    /// </summary>
    protected string CacheHash { get; set; } = string.Empty;

    /// <summary>
    /// The hash at the last render decision; it starts empty, and GetHash always returns at least
    /// five characters, so the first check always renders.
    /// </summary>
    protected string CompareHash { get; set; } = string.Empty;

    protected bool IsShouldRender { get; set; } = true;
    protected bool CanRender { get; set; } = true;

    /// <summary>
    /// Builds the item's hash for the display item, or "0" without an item, then appends one digit
    /// per flag: IsCurrentUpload, BlockCreateCropper, ImageSelectIsDisabled and EnableValidation.
    /// Example: no item and only IsCurrentUpload set gives "01000". It also starts a cache update
    /// when the item reports CacheNeedUpdate.
    /// </summary>
    protected virtual string GetHash()
    {
        try
        {
                CacheHash = Item?.GetHash(DisplayItem) ?? "0";

            if (!UpdateEditorCacheStarted &&
                Item != null &&
                EditorData != null &&
                Item.CacheNeedUpdate)
            {
                UpdateEditorCacheStarted = true;
                // The task is not awaited and its errors are ignored. The guard flag is cleared
                // either way, so a later check can start another update.
                _ = Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        await SessionService.UpdateEditorStandardDataItem(EditorData, Item);
                        
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        UpdateEditorCacheStarted = false;
                    }
                });
            }
            
            
            CacheHash += (IsCurrentUpload ? 1 : 0).ToString();
            CacheHash += (BlockCreateCropper ? 1 : 0).ToString();
            CacheHash += (ImageSelectIsDisabled ? 1 : 0).ToString();
            CacheHash += (EnableValidation ? 1 : 0).ToString();
            OwnCheckRenderCounter++;
            return CacheHash;
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Unexpected exception - get hash on mini editor presenter", SessionService)
                .Send(null, e);
            throw;
        }
    }

    /// <summary>
    /// Called by the display item to force a redraw. It raises the override flag, requests a render
    /// on the renderer's context and waits one millisecond so that render sees the flag, then
    /// lowers it.
    /// </summary>
    protected async void OnRefreshUi()
    {
        try
        {
            if (!IsDisposed)
            {
                IsShouldRenderOverride = true;
                await InvokeAsync(StateHasChanged);
                await Task.Delay(1);
                IsShouldRenderOverride = false;
            }
        }
        catch (Exception e)
        {

            PtMpkLogger.Create("Unexpected exception - refresh ui on mini editor presenter", SessionService)
                .Send(null, e);
            throw;
        }
    }
    /// <summary>
    /// Marks the component disposed and disposes the semaphore if one was created.
    /// </summary>
    public void Dispose()
    {
        try
        {
            IsDisposed = true;
            if (semaphoreSlim != null)
            {
                semaphoreSlim.Dispose();
            }
        }
        catch (Exception e)
        {
            PtMpkLogger.Create("Unexpected exception - dispose on mini editor presenter", SessionService).Send(null, e);
            throw;
        }
    }

    /// <summary>
    /// Only sets the disposed flag.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        IsDisposed = true;
    }
}
