/*
 * Code-behind for a photo editor's options panel, whose tabs are info, crop, border, effect and
 * text. It works in two modes. In single mode it acts on the one `Item` and its `DisplayItem`.
 * When `PrintAllItemsManageMode` is on, it acts across the editable photos in `EditorData.Items`,
 * narrowed to the selected ones as soon as any item is selected. Action methods hand the click to
 * a parent-supplied callback when one is given, and otherwise apply the matching operation on
 * `Item` themselves. The `Get…Enabled` and `Get…Selected` methods decide button state, mostly by
 * requiring every editable item to agree. Most failures are logged through `PtMpkLogger` and then
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;

using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;

using MelnoLia.BlazorComponents.Components;

using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

using MelnoLia.CosmosDb.Model.Texts;
using Radzen;
using Radzen.Blazor;

namespace LorlaRa.Client.Pages.Editors.Components;

public partial class StandardEditorPhotoOptionsPresenter : ComponentBase
{
    /// <summary>
    /// Both services come from dependency injection. `Lng` and `LngCommon` below read through
    /// `SessionService` on every access, so they follow whatever language objects the session
    /// currently holds.
    /// </summary>
    [Inject] public SessionService SessionService { get; set; }
    [Inject] public NotificationService NotificationService { get; set; }
    
    private LngService Lng => SessionService.Lng;
    private LngCommonService LngCommon => SessionService.LngCommon;
    
    /// <summary>
    /// Navigation, close and delete callbacks are supplied by the parent. The bools beside them say
    /// whether previous and next are available.
    /// </summary>
    [Parameter] public EventCallback OnPreviously { get; set; }
    [Parameter] public bool OnPreviouslyEnabled { get; set; }
    [Parameter] public EventCallback OnNext { get; set; }
    [Parameter] public bool OnNextEnabled { get; set; }
    [Parameter] public int ItemCount { get; set; }
    
    [Parameter] public EventCallback OnClose { get; set; }
    [Parameter] public EventCallback OnDelete { get; set; }

    /// <summary>
    /// `EditorData` is needed in manage mode, because `PrintSelectedItemsManageMode` and every
    /// multi-item getter enumerate its `Items`. `GetRotateCropEnabled` also reads it in single
    /// mode.
    /// </summary>
    [Parameter] public EditorStandard EditorData { get; set; }
    [Parameter] public EditorStandardItem Item { get; set; }
    [Parameter] public EditorStandardItem.DisplayItem DisplayItem { get; set; }
    
    /// <summary>
    /// Backing field for the two-way bindable `CurrentOption`. Assigning the same value again is
    /// ignored, so `CurrentOptionChanged` fires only on a real change.
    /// </summary>
    private EditorOption currentOption;
    [Parameter]
    public EditorOption CurrentOption
    {
        get => currentOption;
        set
        {
            // The early return stops a parent that re-renders with the bound value from looping
            // back through the changed callback.
            if (EqualityComparer<EditorOption>.Default.Equals(value, currentOption)) return;
            currentOption = value;
            if (CurrentOptionChanged.HasDelegate)
            {
                // The setter cannot await, so the callback's task is started here and not awaited.
                CurrentOptionChanged.InvokeAsync(currentOption);
            }
        }
    }

    [Parameter] public EventCallback<EditorOption> CurrentOptionChanged { get; set; }

    /// <summary>
    /// Tabs of the options menu. `CurrentOption` holds the one that is showing.
    /// </summary>
    public enum EditorOption
    {
        Info,
        Crop,
        Border,
        Effect,
        Text,
    }

    /// <summary>
    /// Assigns through the property rather than the field, so the bound parent is told about the
    /// tab switch.
    /// </summary>
    private void ChangeMenu(EditorOption option)
    {
        CurrentOption = option;
    }

    /// <summary>
    /// In manage mode with no item selected the button reads "delete all". It reads "delete" once
    /// any item is selected, and always in single mode. Example: manage mode on and two of five
    /// items ticked, so `PrintSelectedItemsManageMode` is true and `Button_Delete` is returned.
    /// </summary>
    public string GetButtonDeleteAllText()
    {
        if (PrintAllItemsManageMode)
        {
            if (PrintSelectedItemsManageMode)
            {
                return Lng.ShopApp.EditorPrintsProductPage.Button_Delete;
            }
            return Lng.ShopApp.EditorPrintsProductPage.Button_DeleteAll;
        }
        return Lng.ShopApp.EditorPrintsProductPage.Button_Delete;
    }

    
    [Parameter] public EditorTypes EditorType { get; set; } 
    [Parameter] public EventCallback OnEditorAdvanceSelectPhoto { get; set; }
    [Parameter] public bool EditorAdvanceImageSelectIsDisabled { get; set; }

    /// <summary>
    /// Switches the panel from acting on the single `Item` to acting on many items from
    /// `EditorData.Items`.
    /// </summary>
    [Parameter] public bool PrintAllItemsManageMode { get; set; }
    
    /// <summary>
    /// True only when manage mode is on and at least one item has `IsSelected == true`. It is
    /// recomputed on every read, so ticking or unticking an item changes the scope of all later
    /// checks and actions at once.
    /// </summary>
    private bool PrintSelectedItemsManageMode
    {
        get
        {
            if (!PrintAllItemsManageMode) { return false; }
            return EditorData.Items.Any(x => x.IsSelected == true);
        }
    }

    /// <summary>
    /// The nullable callbacks let `HasValue` tell "parent supplied a handler" apart from "not
    /// supplied". When one is present, the matching action hands off to the parent instead of
    /// editing `Item` directly.
    /// </summary>
    [Parameter] public EventCallback? OnShowTransformationModal { get; set; }

    
    /// <summary>
    /// Backing field for the shared quantity shown in manage mode. The setter may store a value
    /// other than the one assigned.
    /// </summary>
    private int printAllItemsManageAllQuantity;
    [Parameter]
    public int PrintAllItemsManageAllQuantity
    {
        get => printAllItemsManageAllQuantity;
        set
        {
            // Assigning the current value changes nothing, and in that case the clamp to 1 below
            // is skipped too.
            if (EqualityComparer<int>.Default.Equals(value, printAllItemsManageAllQuantity))
            {
                return;
            }
            
            // Only items that have a photo with `CanEdit == true` count, narrowed to selected
            // items whenever any item is selected.
            var items = EditorData.Items.Where(x => x.Photo != null && x.Photo.CanEdit == true);
            if (PrintSelectedItemsManageMode)
            {
                items = items.Where(x => x.IsSelected == true);
            }
            // The reference quantity is that of the first editable item in the same scope. If
            // every item in scope already has it, the new value is accepted. Example: quantities
            // 2, 2, 2 and an assigned value of 5 store 5. With no editable items, `All` is true,
            // so the value is taken as given.
            if (items.All(x => x.Quantity == EditorData.Items.Where(b => PrintSelectedItemsManageMode ? b.IsSelected == true : true).FirstOrDefault(d => d.Photo != null && d.Photo.CanEdit == true)?.Quantity))
            {
                printAllItemsManageAllQuantity = value;
            }
            else
            {
                // When quantities differ, the assigned value is dropped and the smallest quantity
                // in scope is stored. Example: quantities 2 and 3 with an assigned value of 5
                // store 2.
                printAllItemsManageAllQuantity =  items.Min(x => x.Quantity);
            }
            
            // The stored value never goes below 1. Example: an assigned 0 or -3, or a minimum of
            // 0, ends as 1.
            if (printAllItemsManageAllQuantity <= 0)
            {
                printAllItemsManageAllQuantity = 1;
            }
            
            
            // The parent is told the stored value, which may differ from what it assigned, so its
            // binding picks up the corrected number.
            if (PrintAllItemsManageAllQuantityChanged.HasDelegate)
            {
                PrintAllItemsManageAllQuantityChanged.InvokeAsync(printAllItemsManageAllQuantity);
            }
        }
    }


    [Parameter] public EventCallback<int> PrintAllItemsManageAllQuantityChanged { get; set; }
    
    [Parameter] public EventCallback PrintAllItemsManageAllQuantityChange  { get;set; }
    [Parameter] public EventCallback<int> PrintAllItemsManageAllQuantitySingleChange  { get;set; }
    
    
    /// <summary>
    /// Transformation callbacks. Each one, when supplied, replaces the local operation on `Item`
    /// for that button.
    /// </summary>
    [Parameter] public EventCallback? OnRotateRightImageClick
    { get; set; }
    
    [Parameter] public EventCallback? OnRotateLeftImageClick
    { get; set; }
    
    [Parameter] public EventCallback? OnFlipImageClick
    { get; set; }

    
    
    [Parameter] public EventCallback? OnRotateCropClick
    { get; set; }
    
    [Parameter] public EventCallback? OnCropAutoClick
    { get; set; }
    /// <summary>
    /// The nullable enable flags act as overrides. When set, the matching `Get…Enabled` method
    /// returns them as they are and skips its own checks.
    /// </summary>
    [Parameter] public bool? IsCropAutoEnabled
    { get; set; }
    
    [Parameter] public EventCallback? OnCropRestoreOriginalClick
    { get; set; }
    
    [Parameter] public EventCallback? OnCropCustomClick
    { get; set; }
    [Parameter] public bool? IsCropCustomEnabled
    { get; set; }
    
    [Parameter] public EventCallback? OnFullFrameClick
    { get; set; }
    [Parameter] public EventCallback? OnFullFrameOffClick
    { get; set; }
    [Parameter] public bool? IsFullFrameEnabled
    { get; set; }
    
    
    /// <summary>
    /// Border and effect callbacks receive the chosen value, so the parent can apply it to
    /// whichever items it manages.
    /// </summary>
    [Parameter] public EventCallback<Border>? OnBorderImageClick
    { get; set; }
    [Parameter] public bool? IsBorderEnabled
    { get; set; }
    
    
    [Parameter] public EventCallback<Effect>? OnEffectImageClick
    { get; set; }
    [Parameter] public bool? IsEffectEnabled
    { get; set; }

    
    
    /// <summary>
    /// Bulk delete and duplicate callbacks are passed in for manage mode.
    /// </summary>
    [Parameter] public EventCallback? OnDeleteAll
    { get; set; }
    [Parameter] public EventCallback? OnDuplicateAll
    { get; set; }

    
    
    #region Info

    #region ModalFile
    
    /// <summary>
    /// Checked and cleared by `ModalFileInfoClose`. `ModalFileInfoShow` does not set it, because it
    /// shows a notification instead.
    /// </summary>
    public bool ModalFileInfoIsActive { get; set; }

    /// <summary>
    /// Builds a notification body with `&lt;br&gt;` separators from the name plus extension and the
    /// width by height in pixels, adding the capture date only when it exists. Example: `Name`
    /// "beach" and `FileExt` ".jpg" at 4000×3000 give "FileName: beach.jpg &lt;br&gt;Resolution:
    /// 4000x3000px &lt;br&gt;". Nothing is shown when the item, the display item or the photo is
    /// null.
    /// </summary>
    public async Task ModalFileInfoShow(bool ignoreJsNavi = false)
    {
        try
        {
            if (Item != null && DisplayItem != null && Item?.Photo != null)
            {
                string info = "";
                info += $"{Lng.ShopApp.EditorTileAndPreviewComponents.FileName}: {Item?.Photo?.Name}{Item?.Photo?.FileExt} <br>";
                info += $"{Lng.ShopApp.EditorTileAndPreviewComponents.Resolution}: {Item?.Photo?.Width}x{Item?.Photo?.Height}px <br>";
                if (Item?.Photo?.CaptureDate is not null)
                {
                    // `GetLocalDateTimeText` on the session service turns the stored capture date
                    // into the text shown to the user.
                    info += $"{Lng.ShopApp.EditorTileAndPreviewComponents.CaptureDate}: {SessionService.GetLocalDateTimeText(Item?.Photo?.CaptureDate)}";
                }
                NotificationService.Notify(NotificationSeverity.Info, Lng.ShopApp.EditorTileAndPreviewComponents.ImageInfo, info, AppEnvironment.NotificationDefaultTime);
            }
        }
        catch(Exception e)
        {
            // The failure is logged with a message, the session and the method path, then rethrown
            // so the caller still sees the exception. Every handler in this class follows the same
            // pattern.
            PtMpkLogger.Create("Unexpected error on show modal file info", SessionService, "StandardEditorPhotoOptionsPresenter.ModalFileInfoShow").SetException(e).Send();
            throw;
        }
    }
    
    /// <summary>
    /// Does nothing unless the flag is set. Otherwise it clears the flag and, unless `ignoreJsNavi`
    /// is true, steps back through the base page's navigation service before re-rendering.
    /// </summary>
    public async Task ModalFileInfoClose(bool ignoreJsNavi = false)
    {
        try
        {
            if (ModalFileInfoIsActive)
            {
                ModalFileInfoIsActive = false;
            
                if (!ignoreJsNavi)
                {
                    // Skipped when `ignoreJsNavi` is true, so a caller can close the info view
                    // without a back navigation.
                    await SessionService.ReferenceBasePage.NavigationService.NativeBack("StandardEditorPhotoOptionsPresenter.ModalFileInfoClose");
                }
                // Going through `InvokeAsync` runs `StateHasChanged` on the renderer's context,
                // since this method may resume after an await elsewhere.
                await InvokeAsync(StateHasChanged);
            }
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on close modal file info", SessionService, "StandardEditorPhotoOptionsPresenter.ModalFileInfoClose").SetException(e).Send();
            throw;
        }
    }
    #endregion
    
    #endregion

    
    #region ImageTransform Actions
    
    /// <summary>
    /// Returns extra CSS classes for the image transform buttons. In single mode they are disabled
    /// only when the item has no photo. In manage mode with nothing selected they get both the
    /// disabled and the disabled-clickable class. In manage mode with a selection they get no extra
    /// class. The surrounding spaces let the result be concatenated with other class names.
    /// </summary>
    public string GetImageSectionItemAdditionalClass()
    {
        string output = "";
        
        if (PrintAllItemsManageMode == false)
        {
            if (Item?.Photo is null)
            {
                output += " ptl-button-icon-disabled ";
            }
        } 
        else if (PrintSelectedItemsManageMode == false)
        {
            output += " ptl-button-icon-disabled ptl-button-icon-disabled-clickable ";
        }
        
        return output;
    }
    
    /// <summary>
    /// The order matters. First, in manage mode with nothing selected, the transformation modal
    /// opens and the method stops. Next, a supplied rotate callback takes over. Only then is the
    /// rotation applied to the single item. If no modal callback is supplied, the first step is
    /// skipped and the method falls through.
    /// </summary>
    private async Task RotateRightImage()
    {
        try
        {
                if (PrintAllItemsManageMode == true && PrintSelectedItemsManageMode == false)
                {
                    if(OnShowTransformationModal.HasValue)
                    {
                        // The modal callback is started without awaiting, and `return` stops the
                        // rotation from also running.
                        OnShowTransformationModal.Value.InvokeAsync();
                        return;
                    }
                }
                
                if (OnRotateRightImageClick.HasValue)
                {
                    await OnRotateRightImageClick.Value.InvokeAsync();
                    return;
                }
                
                // The local rotation needs the item, its display item and a photo. Otherwise the
                // click does nothing.
                if (Item != null && DisplayItem != null && Item?.Photo is not null)
                {
                    Item.OperationRotateRightImage(DisplayItem);
                }
            
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on image rotate right", SessionService, "StandardEditorPhotoOptionsPresenter.RotateRightImage").SetException(e).Send();
            throw;
        }
    }
    
    /// <summary>
    /// Same three-step order as `RotateRightImage`: modal for an unselected manage mode, then the
    /// parent callback, then local left rotation on `Item`.
    /// </summary>
    private async Task RotateLeftImage()
    {
        try
        {

                if (PrintAllItemsManageMode == true && PrintSelectedItemsManageMode == false)
                {
                    if(OnShowTransformationModal.HasValue)
                    {
                        OnShowTransformationModal.Value.InvokeAsync();
                        return;
                    }
                }
                
                if (OnRotateLeftImageClick.HasValue)
                {
                    await OnRotateLeftImageClick.Value.InvokeAsync();
                    return;
                }
                
                if (Item != null && DisplayItem != null && Item?.Photo is not null)
                {
                    Item.OperationRotateLeftImage(DisplayItem);
                }
            
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on image rotate left", SessionService, "StandardEditorPhotoOptionsPresenter.RotateLeftImage").SetException(e).Send();
            throw;
        }
    }
    
    /// <summary>
    /// Same three-step order as the rotations, ending in a local flip of `Item` when no callback is
    /// given.
    /// </summary>
    private async Task FlipImage()
    {
        try
        {
            if (PrintAllItemsManageMode == true && PrintSelectedItemsManageMode == false)
            {
                if(OnShowTransformationModal.HasValue)
                {
                    OnShowTransformationModal.Value.InvokeAsync();
                    return;
                }
            }
            
            if (OnFlipImageClick.HasValue)
            {
                await OnFlipImageClick.Value.InvokeAsync();
                return;
            }
                
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                Item.OperationFlipImage(DisplayItem);
            }
            
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on flip image click", SessionService, "StandardEditorPhotoOptionsPresenter.FlipImage").SetException(e).Send();
            throw;
        }
    }

    
    /// <summary>
    /// A supplied border callback takes the click, including in manage mode. Otherwise the border
    /// is changed on `Item` only when white borders are allowed for it and the chosen border
    /// differs from the current one, so repeat clicks on the active border do nothing.
    /// </summary>
    private async Task BorderImage(Border border)
    {
        try
        {
            if (OnBorderImageClick.HasValue)
            {
                await OnBorderImageClick.Value.InvokeAsync(border);
                return;
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                if (Item.WhiteBorderEnabled() == false)
                {
                    return;
                }
                
                if (Item.Border == border)
                {
                    return;
                }
                
                Item.OperationWhiteBorder(DisplayItem, border);
            }
            
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on click image border", SessionService, "StandardEditorPhotoOptionsPresenter.BorderImage").SetException(e).AddParams("Border", border.ToString()).Send();
            throw;
        }
    }
    /// <summary>
    /// The override wins if set. In manage mode every editable item in scope must allow a white
    /// border. Because `All` is true on an empty sequence, a manage-mode scope with no editable
    /// photos reports enabled. The same holds for every `All`-based getter below.
    /// </summary>
    private bool GetBorderEnabled()
    {
        try
        {
            if (IsBorderEnabled.HasValue)
            {
                return IsBorderEnabled.Value;
            }
            
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.WhiteBorderEnabled());
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.WhiteBorderEnabled());
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.WhiteBorderEnabled() == true;
            }
            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get border enabled info", SessionService, "StandardEditorPhotoOptionsPresenter.GetBorderEnabled").SetException(e).Send();
            throw;
        }
    }
    
    /// <summary>
    /// The "with border" choice is allowed when the product's `BorderMode` is `UserChoice` or
    /// `WithBorder`, for every editable item in scope in manage mode or for the single item
    /// otherwise.
    /// </summary>
    private bool GetBorderOnEnabled()
    {
        try
        {
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.ShopProduct.BorderMode == BorderMode.UserChoice || x.ShopProduct.BorderMode == BorderMode.WithBorder);
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.ShopProduct.BorderMode == BorderMode.UserChoice || x.ShopProduct.BorderMode == BorderMode.WithBorder);
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.ShopProduct?.BorderMode == BorderMode.UserChoice || Item?.ShopProduct?.BorderMode == BorderMode.WithBorder;
            }
            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get border enabled info", SessionService, "StandardEditorPhotoOptionsPresenter.GetBorderOnEnabled").SetException(e).Send();
            throw;
        }
    }
    
    /// <summary>
    /// Mirror of `GetBorderOnEnabled` for the "no border" choice, which accepts `UserChoice` or
    /// `NoBorder`.
    /// </summary>
    private bool GetBorderOffEnabled()
    {
        try
        {
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.ShopProduct.BorderMode == BorderMode.UserChoice || x.ShopProduct.BorderMode == BorderMode.NoBorder);
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.ShopProduct.BorderMode == BorderMode.UserChoice || x.ShopProduct.BorderMode == BorderMode.NoBorder);
            }

            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.ShopProduct?.BorderMode == BorderMode.UserChoice || Item?.ShopProduct?.BorderMode == BorderMode.NoBorder;
            }

            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get border enabled info", SessionService, "StandardEditorPhotoOptionsPresenter.GetBorderOnEnabled").SetException(e).Send();
            throw;
        }
    }
    /// <summary>
    /// Shows "with border" as selected only when every editable item in scope has
    /// `Border.WithBorder`. Example: one item `WithBorder` and one `NoBorder` make this and
    /// `GetBorderOffSelected` both false, so neither choice appears active.
    /// </summary>
    private bool GetBorderOnSelected()
    {
        try
        {
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.Border == Border.WithBorder);
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.Border == Border.WithBorder);
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.Border == Border.WithBorder;
            }
            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get border selected info", SessionService, "StandardEditorPhotoOptionsPresenter.GetBorderOnSelected").SetException(e).Send();
            throw;
        }
    }
    /// <summary>
    /// Shows "no border" as selected only when every editable item in scope has `Border.NoBorder`.
    /// With a mixed scope both border getters return false.
    /// </summary>
    private bool GetBorderOffSelected()
    {
        try
        {
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.Border == Border.NoBorder);
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.Border == Border.NoBorder);
            }

            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.Border == Border.NoBorder;
            }

            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get border selected info", SessionService, "StandardEditorPhotoOptionsPresenter.GetBorderOffSelected").SetException(e).Send();
            throw;
        }
    }
    
    /// <summary>
    /// A supplied restore callback replaces everything else. Otherwise the full-frame-off and
    /// no-border callbacks fire when present, and the local reset below still runs afterwards,
    /// since neither of those two branches returns.
    /// </summary>
    private async Task RestoreOriginal()
    {
        try
        {
            if (OnCropRestoreOriginalClick.HasValue)
            {
                OnCropRestoreOriginalClick.Value.InvokeAsync();
                return;
            }
            
            if (OnFullFrameOffClick.HasValue)
            {
                await OnFullFrameOffClick.Value.InvokeAsync();
            }
            
            if (OnBorderImageClick.HasValue)
            {
                await OnBorderImageClick.Value.InvokeAsync(Border.NoBorder);
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                // Full frame is turned off only where the item supports it. Then the border
                // returns to the item's base border from `GetBaseBorder`, rather than to a fixed
                // `NoBorder`.
                if (Item.FullFrameEnabled() == true)
                {
                    Item.OperationFullFrameOffImage(DisplayItem);
                }
                
                if (Item.WhiteBorderEnabled())
                {
                    var border = Item.GetBaseBorder();
                    await Item.OperationWhiteBorder(DisplayItem, border);
                }
            }
            
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on restore original crop", SessionService, "StandardEditorPhotoOptionsPresenter.RestoreOriginal").SetException(e).Send();
            throw;
        }
    }
    /// <summary>
    /// "Original" means any crop other than `FullFrame`, so both `Crop.None` and `Crop.Crop` count
    /// as selected here.
    /// </summary>
    private bool GetCropOriginalSelected()
    {
        try
        {
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.Crop != Crop.FullFrame);
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.Crop != Crop.FullFrame);
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.Crop != Crop.FullFrame;
            }

            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get crop original info", SessionService, "StandardEditorPhotoOptionsPresenter.GetCropOriginalSelected").SetException(e).Send();
            throw;
        }
    }
    
    /// <summary>
    /// Auto and custom are told apart by IsCropperAuto. Both require Crop.Crop.
    /// </summary>
    private bool GetCropAutoSelected()
    {
        try
        {
            // In manage mode auto is shown as selected only when every editable item in scope is
            // cropped with `IsCropperAuto` set.
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.Crop == Crop.Crop && x.IsCropperAuto);
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.Crop == Crop.Crop && x.IsCropperAuto);
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.Crop == Crop.Crop && Item?.IsCropperAuto == true;
            }
            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get crop auto selected info", SessionService, "StandardEditorPhotoOptionsPresenter.GetCropAutoSelected").SetException(e).Send();
            throw;
        }
    }
    
    /// <summary>
    /// Custom is shown as selected when the crop is `Crop.Crop` and `IsCropperAuto` is false. It is
    /// the exact complement of auto within cropped items.
    /// </summary>
    private bool GetCropCustomSelected()
    {
        try
        {
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.Crop == Crop.Crop && x.IsCropperAuto == false);
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.Crop == Crop.Crop && x.IsCropperAuto == false);
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.Crop == Crop.Crop && Item?.IsCropperAuto == false;
            }
            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get crop custom selected info", SessionService, "StandardEditorPhotoOptionsPresenter.GetCropCustomSelected").SetException(e).Send();
            throw;
        }
    }
    
    
    
    /// <summary>
    /// Full frame is shown as selected when every editable item in scope, or the single item, has
    /// `Crop.FullFrame`.
    /// </summary>
    private bool GetFullFrameOnSelected()
    {
        try
        {
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.Crop == Crop.FullFrame);
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.Crop == Crop.FullFrame);
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.Crop == Crop.FullFrame;
            }

            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get crop full frame selected info", SessionService, "StandardEditorPhotoOptionsPresenter.GetFullFrameOnSelected").SetException(e).Send();
            throw;
        }
    }
    
    
    /// <summary>
    /// The outer `finally` runs on every exit path, including the early returns and a rethrown
    /// exception. Each click therefore ends with a 15 ms `Task.Delay` and a re-render.
    /// </summary>
    private async Task RotateCrop()
    {
        try
        {
            try
            {
                
                // Same routing as the image rotations: modal first for an unselected manage mode,
                // then the parent's rotate-crop callback.
                if (PrintAllItemsManageMode == true && PrintSelectedItemsManageMode == false)
                {
                    if(OnShowTransformationModal.HasValue)
                    {
                        OnShowTransformationModal.Value.InvokeAsync();
                        return;
                    }
                }
                
                
                if (OnRotateCropClick.HasValue)
                {
                    await OnRotateCropClick.Value.InvokeAsync();
                    return;
                }
                
                if (Item != null && DisplayItem != null && Item?.Photo is not null)
                {
                    // The local crop rotation is skipped when the crop is the central fixed kind
                    // or when the item has no crop at all.
                    if (Item.CropOptions == CropOptions.CentralFixedCrop)
                    {
                        return;
                    }
                    
                    if (Item.Crop == Crop.None)
                    {
                        return;
                    }
                    
                    Item.OperationRotateCrop(DisplayItem);
                }
            }
            catch(Exception e)
            {
                PtMpkLogger.Create("Unexpected error on rotate crop", SessionService, "StandardEditorPhotoOptionsPresenter.RotateCrop").SetException(e).Send();
                throw;
            }
        }
        finally
        {
            await Task.Delay(15);
            await InvokeAsync(StateHasChanged);
        }
    }
    
    /// <summary>
    /// A supplied full-frame callback takes the click. Otherwise full frame is switched on for
    /// `Item` only when the item supports full frame.
    /// </summary>
    private async Task FullFrameOn()
    {
        try
        {
            if (OnFullFrameClick.HasValue)
            {
                await OnFullFrameClick.Value.InvokeAsync();
                return;
            }
            
            if (Item != null && DisplayItem != null  && Item?.Photo is not null)
            {
                if (Item.FullFrameEnabled() == false)
                {
                    return;
                }
                
                Item.OperationFullFrameOnImage(DisplayItem);
            }
            
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on full frame on click", SessionService, "StandardEditorPhotoOptionsPresenter.FullFrameOn").SetException(e).Send();
            throw;
        }
    }
    /// <summary>
    /// Mirror of `FullFrameOn`. It hands off to the off callback, or switches full frame off
    /// locally under the same `FullFrameEnabled` guard.
    /// </summary>
    private async Task FullFrameOff()
    {
        try
        {
            if (OnFullFrameOffClick.HasValue)
            {
                await OnFullFrameOffClick.Value.InvokeAsync();
                return;
            }
            
            if (Item != null && DisplayItem != null  && Item?.Photo is not null)
            {
                if (Item.FullFrameEnabled() == false)
                {
                    return;
                }
                
                Item.OperationFullFrameOffImage(DisplayItem);
            }
            
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on full frame off click", SessionService, "StandardEditorPhotoOptionsPresenter.FullFrameOff").SetException(e).Send();
            throw;
        }
    }
    /// <summary>
    /// The override wins if set. Otherwise every editable item in scope, or the single item, must
    /// report `FullFrameEnabled()`.
    /// </summary>
    private bool GetFullFrameEnabled()
    {
        try
        {
            if (IsFullFrameEnabled.HasValue)
            {
                return IsFullFrameEnabled.Value;
            }
            
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.FullFrameEnabled());
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.FullFrameEnabled());
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.FullFrameEnabled() == true;
            }
            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get frame info", SessionService, "StandardEditorPhotoOptionsPresenter.GetFullFrameEnabled").SetException(e).Send();
            throw;
        }
    }
    
    /// <summary>
    /// A supplied auto-crop callback takes the click. Locally, auto crop is skipped for a central
    /// fixed crop option or a `Crop.None` item.
    /// </summary>
    private async Task CropAuto()
    {
        try
        {
            if (OnCropAutoClick.HasValue)
            {
                await OnCropAutoClick.Value.InvokeAsync();
                return;
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                if (Item.CropOptions == CropOptions.CentralFixedCrop)
                {
                    return;
                }
                
                if (Item.Crop == Crop.None)
                {
                    return;
                }
                
                Item.OperationAutoCrop(DisplayItem);
            }
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on crop auto click", SessionService, "StandardEditorPhotoOptionsPresenter.CropAuto").SetException(e).Send();
            throw;
        }
    }
    /// <summary>
    /// The override wins if set. Otherwise enablement comes from `CropEnabled()`, checked across
    /// all editable items in scope in manage mode.
    /// </summary>
    private bool GetCropAutoEnabled()
    {
        try
        {
            if (IsCropAutoEnabled.HasValue)
            {
                return IsCropAutoEnabled.Value;
            }
            
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.CropEnabled());
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.CropEnabled());
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.CropEnabled() == true;
            }

            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get crop auto enabled", SessionService, "StandardEditorPhotoOptionsPresenter.GetCropAutoEnabled").SetException(e).Send();
            throw;
        }
    }

    /// <summary>
    /// Stricter than `CropAuto`: the local custom crop runs only when `CropOptions` is exactly
    /// `CropOptions.Crop` and the item already has a crop.
    /// </summary>
    private async Task CropCustom()
    {
        try
        {
            if (OnCropCustomClick.HasValue)
            {
                await OnCropCustomClick.Value.InvokeAsync();
                return;
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                if (Item.CropOptions != CropOptions.Crop)
                {
                    return;
                }
                
                if (Item.Crop == Crop.None)
                {
                    return;
                }
                Item.OperationCustomCrop(DisplayItem);
            }
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on crop custom click", SessionService, "StandardEditorPhotoOptionsPresenter.CropCustom").SetException(e).Send();
            throw;
        }
    }
    /// <summary>
    /// The override wins if set. Otherwise custom crop depends on `MyCropEnabled()`, not on
    /// `CropEnabled()` as auto crop does.
    /// </summary>
    private bool GetCropCustomEnabled()
    {
        try
        {
            if (IsCropCustomEnabled.HasValue)
            {
                return IsCropCustomEnabled.Value;
            }
            
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.MyCropEnabled());
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.MyCropEnabled());
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.MyCropEnabled() == true;
            }
            
            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get crop custom info", SessionService, "StandardEditorPhotoOptionsPresenter.GetCropCustomEnabled").SetException(e).Send();
            throw;
        }
    }
    
    /// <summary>
    /// Returns CSS classes for the crop section buttons, with `isLink` choosing the link or icon
    /// variant. In single mode the controls stay enabled only when custom crop is enabled, which
    /// honours the `IsCropCustomEnabled` override, and the item is not in full frame. Example:
    /// single mode, custom enabled, `Crop.FullFrame` and `isLink` true give "
    /// ptl-button-link-disabled ".
    /// </summary>
    public string GetCropSectionItemAdditionalClass(bool isLink)
    {
        string output = "";
        
        if (PrintAllItemsManageMode == false)
        {
            if (GetCropCustomEnabled() && Item?.Crop != Crop.FullFrame)
            {
            }
            else
            {
                if (!isLink)
                {
                    output += " ptl-button-icon-disabled ";
                }
                else
                {
                    output += " ptl-button-link-disabled ";
                }
            }
        } 
        else if (PrintSelectedItemsManageMode == false)
        {
            if (!isLink)
            {
                output += " ptl-button-icon-disabled ptl-button-icon-disabled-clickable ";
            }
            else
            {
                output += " ptl-button-link-disabled ptl-button-link-disabled-clickable ";
            }
        }
        
        return output;
    }
    /// <summary>
    /// Unlike the other getters, manage mode uses `Any`. Rotation is offered when at least one
    /// editable item in scope has `Crop.Crop`, and an empty scope gives false. In single mode it
    /// also needs `MyCropEnabled()`, a crop option other than central fixed, and an editor type
    /// other than `AdvanceEditor`.
    /// </summary>
    private bool GetRotateCropEnabled()
    {
        try
        {
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).Any(x => x.Crop == Crop.Crop);
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).Any(x => x.Crop == Crop.Crop);
            }

            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item.MyCropEnabled() && Item.CropOptions != CropOptions.CentralFixedCrop && EditorData.EditorTypes != EditorTypes.AdvanceEditor;
            }
            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get rotate crop enabled", SessionService, "StandardEditorPhotoOptionsPresenter.GetRotateCropEnabled").SetException(e).Send();
            throw;
        }
    }
    
    
    
    /// <summary>
    /// An effect is shown as selected only when every editable item in scope has exactly that
    /// effect. A mixed scope leaves every effect unselected.
    /// </summary>
    private bool GetEffectSelected(Effect effect)
    {
        try
        {
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.Effect == effect);
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.Effect == effect);
            }

            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item.Effect == effect;
            }

            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get selected effect", SessionService, "StandardEditorPhotoOptionsPresenter.GetEffectSelected").SetException(e).AddParams("Effect", effect.ToString()).Send();
            throw;
        }
    }
    
    /// <summary>
    /// A supplied effect callback takes the click. Locally the effect is applied whenever the item
    /// allows effects. Unlike `BorderImage`, there is no check against the current value, so
    /// reapplying the same effect still calls `OperationEffect`.
    /// </summary>
    private async Task SetEffectImage(Effect effect)
    {
        try
        {
            if (OnEffectImageClick.HasValue)
            {
                await OnEffectImageClick.Value.InvokeAsync(effect);
                return;
            }
            
            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                if (Item.EffectEnabled() == false)
                {
                    return;
                }
                
                Item.OperationEffect(DisplayItem, effect);
            }
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on set effect", SessionService, "StandardEditorPhotoOptionsPresenter.SetEffectImage").SetException(e).AddParams("Effect", effect.ToString()).Send();
            throw;
        }
    }
    /// <summary>
    /// The override wins if set. Otherwise every editable item in scope, or the single item, must
    /// report `EffectEnabled()`.
    /// </summary>
    private bool GetEffectEnabled()
    {
        try
        {
            if (IsEffectEnabled.HasValue)
            {
                return IsEffectEnabled.Value;
            }
            
            if (PrintAllItemsManageMode == true)
            {
                if (PrintSelectedItemsManageMode == true)
                {
                    return EditorData.Items.Where(x => x.IsSelected == true).Where(x => x.Photo?.CanEdit == true).All(x => x.EffectEnabled());
                }

                return EditorData.Items.Where(x => x.Photo?.CanEdit == true).All(x => x.EffectEnabled());
            }

            if (Item != null && DisplayItem != null && Item?.Photo is not null)
            {
                return Item?.EffectEnabled() == true;
            }

            return false;
        }
        catch(Exception e)
        {
            PtMpkLogger.Create("Unexpected error on get effect enabled", SessionService, "StandardEditorPhotoOptionsPresenter.GetEffectEnabled").SetException(e).Send();
            throw;
        }
    }
    
    #endregion

    /// <summary>
    /// Builds tooltip settings for the panel's buttons: shown to the right, lasting the app's
    /// default tooltip time, with the given text.
    /// </summary>
    protected TooltipOptions GetTooltipOptions(string message)
    {
        return new TooltipOptions()
        {
            Position = TooltipPosition.Right,
            Duration = AppEnvironment.TooltipDefaultTime,
            Text = message
        };   
    }
}
