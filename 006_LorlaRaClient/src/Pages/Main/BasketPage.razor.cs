/*
 * Shows and edits the basket of the order kept in SessionService, which the rest of the order flow
 * shares. Each parameter set first prunes the order: products with Items, files that are neither
 * on storage nor on the server and have no Storage, prints and page files that point at removed
 * files, and empty prints. It then stores a JSON snapshot in SourceMpkOrder, refreshes the items
 * and may auto-apply a sticky or default coupon. Quantity, removal, coupon and navigation handlers
 * change the order in place. The snapshot is compared on go-next and on dispose to decide whether
 * OrderUpdate must be sent. URL suffixes such as cb-confirm, no-providers-confirm and sign-success
 * drive modal state and redirects, and several Clicked flags block re-entry.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using DorroLor.Communication;
using LorlaRa.Client.Components;
using LorlaRa.Client.Extensions;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Pages.Main.Components;
using LorlaRa.Client.Services;
using Newtonsoft.Json;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using static MelnoLia.CosmosDb.Model.Mpk.Availability;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;
using Radzen;

namespace LorlaRa.Client.Pages.Main;

[Route("/{ConfigParameter}/Basket")]
[Route("/{ConfigParameter}/Basket/cb-confirm")]
[Route("/{ConfigParameter}/Basket/no-providers-confirm")]
[Route("/{ConfigParameter}/Basket/delivery-unavailable")]
[Route("/{ConfigParameter}/Basket/sign-success")]
public partial class BasketPage : OrderProcessBasePage
{
    /// <summary>
    /// Bound from the "dev" query string value; only the case-insensitive value "parcelsize" has an
    /// effect, for example ?dev=ParcelSize.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "dev")]
    public string ParameterDevValue { get; set; }
    /// <summary>
    /// Only ever set to true in this class, so once the dev value is seen it stays on for the
    /// page's lifetime.
    /// </summary>
    private bool IsDevParcelSizes { get; set; }

    /// <summary>
    /// These four flags are recomputed from Items in OnRefreshItems. Outside ReCheckout, any one of
    /// them being true disables going to the next step.
    /// </summary>
    private bool ShowNoLongerAvailableProductInfo { get; set; }
    private bool ShowNoLongerAvailableProductByChannelInfo { get; set; }
    private bool ShowNoLongerAvailableProductByPlatformInfo { get; set; }
    private bool ShowNoLongerAvailableOptionInfo { get; set; }

    /// <summary>
    /// JSON snapshot of the order, taken after pruning and again after a successful item removal.
    /// DisposeAsync and OnGoNextUsed compare against it to decide whether the order must be saved.
    /// </summary>
    private string SourceMpkOrder { get; set; }
    /// <summary>
    /// Set when the clear-basket confirmation is opened. It is cleared on every parameter set whose
    /// URL no longer ends with cb-confirm, so a browser back also closes the modal.
    /// </summary>
    public bool ClearBaskedQuestionContentActive { get; set; }

    protected override async Task PtOnInitializedAsync()
    {
        await base.PtOnInitializedAsync();

        // Carries an existing order coupon into CouponInfo. A non-empty code here means the sticky
        // and default coupon steps later in the parameter-set pass are skipped.
        if (!string.IsNullOrEmpty(SessionService.Order?.DiscountCouponCode))
        {
            CouponInfo.DiscountCouponCode = SessionService.Order.DiscountCouponCode;
        }
    }

    protected override async Task PtOnParametersSetAsync()
    {
        await base.PtOnParametersSetAsync();

        // The flag is only raised here, never lowered.
        if(!string.IsNullOrEmpty(ParameterDevValue) && ParameterDevValue.Equals("parcelsize", StringComparison.InvariantCultureIgnoreCase))
        {
            IsDevParcelSizes = true;
        }

        try
        {
            // Returning here skips setting IsInitialized, so DisposeAsync will not save an order
            // that a redirect is already handling.
            if (IsRedirecting)
            {
                return;
            }

            // Modal state follows the URL suffix. When navigation removes the suffix, the matching
            // modal is turned off.
            if (!NavigationService.Uri.EndsWith("cb-confirm"))
            {
                ClearBaskedQuestionContentActive = false;
            }

            if (!NavigationService.Uri.EndsWith("no-providers-confirm"))
            {
                NoOnlineProvidersIsActive = false;
            }
            
            try
            {
                // IsShopAnyActiveCoupon is a nullable cache where null means unknown. It is
                // fetched once and then reused. If the call fails it stays null, the coupon block
                // below is skipped because it needs == true, and the lookup is tried again on the
                // next parameter set.
                var hasActiveCoupon = SessionService.IsShopAnyActiveCoupon;
                if (hasActiveCoupon == null)
                {
                    SessionService.IsShopAnyActiveCoupon = await CouponApiService.IsAnyCoupon(SessionService.Shop.ShopNumber, SessionService.SalesChannel.Uid, AppEnvironment.GetPtPlatform(), SessionService.Subscription.Edition);
                }
            }
            catch
            {
                /* ignore */
            }

            SessionService.LayoutDisableBasketButton(true);

            // The product is re-queried on each pass and removed one at a time, so the list is
            // never changed while it is being enumerated. The loop ends when no product with Items
            // is left.
            while (SessionService.Order.Products.FirstOrDefault(x => x.Items.Count > 0) is { } product)
            {
                SessionService.Order.Products.Remove(product);
            }

            //remove not existed resources in order
            while (SessionService.Order.Files.Any(x => x.State != OrderResourcePhotoStates.OnStorage && x.State != OrderResourcePhotoStates.OnServer && x.Storage == null))
            {
                // The same predicate is evaluated again and its first match removed. A file is
                // kept if it is OnStorage, OnServer or has Storage set.
                SessionService.Order.Files.Remove(SessionService.Order.Files.FirstOrDefault(x => x.State != OrderResourcePhotoStates.OnStorage && x.State != OrderResourcePhotoStates.OnServer && x.Storage == null));
            }

            // This pass removes references to files that the step above deleted, so no product
            // points at a missing resource.
            foreach (var item in SessionService.Order.Products)
            {
                // Products that the session sales channel lookup does not return are left
                // untouched.
                if (ProductHelper.GetProductFromSessionSalesChannel(SessionService, 0, item.ProductId) == null) continue;

                // The product definition is loaded by id and version so that the editor type
                // decides how the references are stored.
                var product = await SessionService.GetMpkProduct(item.ProductId, item.ProductVersion);
                if (product == null) continue;

                // Card products and non-photo editor products are skipped by this cleanup.
                if (product.ProductTemplate.ProductKind == ProductKind.Card || product.ProductTemplate.EditorType == EditorTypes.NonPhotoEditor)
                    continue;

                // Prints whose ResourceUId matches no remaining order file are removed one by one
                // until none is left.
                if (product.ProductTemplate.EditorType == EditorTypes.PrintsEditor || product.ProductTemplate.EditorType == EditorTypes.PrintPackEditor)
                    while (item.Prints.FirstOrDefault(i => !SessionService.Order.Files.Any(r => r.UId == i.ResourceUId)) is { } image)
                    {
                        item.Prints.Remove(image);
                    }

                if (product.ProductTemplate.EditorType == EditorTypes.AdvanceEditor && item.Pages.Count > 0)
                {
                    // Every page is cleared in turn.
                    foreach (var page in item.Pages)
                    {
                        do
                        {
                            // A page file pointing at a missing resource is replaced with a new
                            // PageFile rather than removed, which keeps the page's file positions.
                            // Entries with Guid.Empty are not treated as missing.
                            var pageFileIndex = page.Files.FindIndex(f => !SessionService.Order.Files.Any(r => r.UId == f.ResourceUId) && f.ResourceUId != Guid.Empty);
                            if (pageFileIndex != -1)
                            {
                                page.Files[pageFileIndex] = new PageFile();
                            }
                        } while (page.Files.Any(f => !SessionService.Order.Files.Any(r => r.UId == f.ResourceUId) && f.ResourceUId != Guid.Empty));
                    }
                }
            }

            // RemoveAll clears every bad print of a product at once, so each loop pass moves on to
            // the next product that still has a null, zero-quantity or empty-resource print.
            while (SessionService.Order.Products.FirstOrDefault(x => x.Prints.Any(i => i is null || i.Quantity == 0 || i.ResourceUId == Guid.Empty)) is { } orderProduct)
            {
                orderProduct.Prints.RemoveAll(i => i is null || i.Quantity == 0 || i.ResourceUId == Guid.Empty);
            }

            // The snapshot is taken after pruning but before coupon auto-apply, so a coupon
            // applied below counts as a change to save on leave.
            SourceMpkOrder = JsonConvert.SerializeObject(SessionService.Order);

            // Recomputes the unavailable-product flags that IsGoNextDisabled reads.
            await OnRefreshItems();

            try
            {
                // Coupon priority is: a code already present, then the user's sticky coupon for
                // this shop, then the shop's default coupon for the sales channel. Auto-apply only
                // runs outside ReCheckout and only when the shop is known to have an active
                // coupon.
                if (SessionService.OrderMode != OrderMode.ReCheckout && SessionService.IsShopAnyActiveCoupon == true)
                {
                    if (SessionService.User.ShopsData.TryGetValue(SessionService.Shop.ShopNumber, out var currentShopData))
                    {
                        if (string.IsNullOrEmpty(CouponInfo.DiscountCouponCode) && !string.IsNullOrEmpty(currentShopData.CouponSticky))
                        {
                            var applyCoupon = false;
                            try
                            {
                                var coupon = await CouponApiService.GetCouponAsync(SessionService.Shop.ShopNumber, currentShopData.CouponSticky, SessionService.Subscription.Edition);
                                // The coupon is used only if it exists and passes the availability
                                // check for the subscription, sales channel and platform.
                                if (coupon != null && coupon.IsAvailable(SessionService.Subscription, SessionService.Order.SalesChannel.SalesChannelId, AppEnvironment.GetPtPlatform(), false))
                                {
                                    CouponInfo.DiscountCouponCode = currentShopData.CouponSticky;
                                    applyCoupon = true;
                                }
                            }
                            catch (Exception e)
                            {
                                /* ignore */
                            }

                            // ApplyCoupon runs outside the inner try. If it fails, it logs and
                            // rethrows, and the outer catch below swallows the error.
                            if (applyCoupon)
                            {
                                await ApplyCoupon();
                            }
                        }
                    }

                    var defaultCouponCode = SessionService.Shop.GetDefaultCouponCode(SessionService.Order.SalesChannel.SalesChannelId);
                    // The default coupon is tried only while no code is set. For example, an
                    // available sticky coupon has already filled DiscountCouponCode, so this block
                    // is skipped.
                    if (!string.IsNullOrEmpty(defaultCouponCode) && string.IsNullOrEmpty(CouponInfo.DiscountCouponCode))
                    {
                        var applyCoupon = false;
                        try
                        {
                            var coupon = await CouponApiService.GetCouponAsync(SessionService.Shop.ShopNumber, defaultCouponCode, SessionService.Subscription.Edition);

                            if (coupon != null && coupon.IsAvailable(SessionService.Subscription, SessionService.Order.SalesChannel.SalesChannelId, AppEnvironment.GetPtPlatform(), false))
                            {
                                CouponInfo.DiscountCouponCode = defaultCouponCode;
                                applyCoupon = true;
                            }
                        }
                        catch (Exception e)
                        {
                            /* ignore */
                        }

                        if (applyCoupon)
                        {
                            await ApplyCoupon();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                //ignore
            }

            // This branch handles the return from sign-in. It rebuilds the progress steps and
            // drops the delivery-and-payment step on non-mobile devices.
            if (NavigationService.Uri.EndsWith("/sign-success"))
            {
                OrderProgressSteps.Clear();
                OrderProgressSteps.AddRange(OrderProgressStep.Create(SessionService, Lng));
                if (AppEnvironment.IsMobileDevice == false)
                {
                    OrderProgressStep.RemoveStep(OrderProgressSteps, typeof(DeliveryAndPaymentPage));
                }

                // Strips the suffix, for example .../Basket/sign-success becomes .../Basket. The
                // history entry is also replaced so that going back does not return to the
                // sign-success URL.
                await NavigationService.ChangeUrl(NavigationService.Uri.Substring(0,
                    NavigationService.Uri.IndexOf("/sign-success")));
                NavigationService.ReplaceHistoryEntry(NavigationService.Uri.Substring(0,
                    NavigationService.Uri.IndexOf("/sign-success")), "", "BasketPage.PtOnParametersSetAsync_3");

                // A null User makes the comparison false, so such a user goes to AddressDataPage.
                // A user with at least one address goes to CheckoutPage2.
                if (SessionService.User?.Addresses.Count > 0)
                {
                    await OnGoNext("BasketPage.PtOnParameterSetAsync_1", typeof(CheckoutPage2), false);
                }
                else
                {
                    await OnGoNext("BasketPage.PtOnParameterSetAsync_2", typeof(AddressDataPage), false);
                }
            }

            // This is reached only when the pass neither returned early nor threw, and
            // DisposeAsync relies on it before saving.
            IsInitialized = true;
        }
        catch (Exception e)
        {
            // The error is logged with the page and method names and then rethrown to the caller.
            SessionService.SendLogError(nameof(BasketPage) + "." + nameof(PtOnParametersSetAsync), e, "PtOnParametersSetAsync");
            throw;
        } 
    }

    /// <summary>
    /// When the page is left, the order is saved only if it differs from the snapshot. The save is
    /// skipped when RouteData's page type is assignable to StaticType.
    /// </summary>
    public override async ValueTask DisposeAsync()
    {
        if (IsInitialized)
        {
            if (!RouteData.PageType.IsAssignableTo(StaticType))
            {
                var mpkOrderSerializeObject = JsonConvert.SerializeObject(SessionService.Order);
                // Both sides are compared as serialized JSON strings, so any property change
                // counts as a difference.
                if (SourceMpkOrder != mpkOrderSerializeObject && SessionService.Order != null)
                {
                    await SessionService.OrderUpdate(false);
                }
            }
        }

        await base.DisposeAsync();
    }

    protected override async Task OnRefreshItems()
    {
        // A refresh already in progress makes this call a no-op, and the flags keep their current
        // values.
        if (IsItemsRefreshing) return;
        await base.OnRefreshItems();
        
        ShowNoLongerAvailableProductInfo = Items.Any(p => p.PositionUnavailable);
        ShowNoLongerAvailableOptionInfo = Items.Any(p => p.OptionUnavailable);
        ShowNoLongerAvailableProductByChannelInfo = Items.Any(p => p.PositionUnavailableByChannel);
        ShowNoLongerAvailableProductByPlatformInfo = Items.Any(p => p.PositionUnavailableByPlatform);
    }

    private async Task OnChangeQuantity(OrderItem item, int args)
    {
        // In ReCheckout mode every basket edit handler returns at once, so the order cannot be
        // changed.
        if (SessionService.OrderMode == OrderMode.ReCheckout) return;
        // The update is scheduled on the renderer's context with InvokeAsync. That task is not
        // awaited, so this method returns before the quantity is applied.
        InvokeAsync(async () =>
        {
            item.OrderProduct.SetQuantity = args;
            item.OrderProduct.UpdateStatsAndTotals();
            await RefreshValues();
        });
    }

    private async Task OnSubtractQuantity(OrderItem item)
    {
        if (SessionService.OrderMode == OrderMode.ReCheckout) return;
        // The quantity never drops below 1, for example 1 becomes Max(1, 0) = 1. Removing a
        // product goes through RemoveItem instead.
        item.OrderProduct.SetQuantity = Math.Max(1, item.OrderProduct.SetQuantity - 1);
        item.OrderProduct.UpdateStatsAndTotals();
        await RefreshValues();
    }

    private async Task OnAddQuantity(OrderItem item)
    {
        if (SessionService.OrderMode == OrderMode.ReCheckout) return;
        // This handler sets no upper limit.
        item.OrderProduct.SetQuantity++;
        item.OrderProduct.UpdateStatsAndTotals();
        await RefreshValues();
    }

    private void OnDeleteConfirm(OrderItem item)
    {
        if (SessionService.OrderMode == OrderMode.ReCheckout) return;
        // Toggles the inline delete confirmation for this item and re-renders.
        item.ShowDeleteConfirm = !item.ShowDeleteConfirm;
        StateHasChanged();
    }

    /// <summary>
    /// Set while a removal runs so that repeated clicks are turned away.
    /// </summary>
    private bool RemoveItemClicked { get; set; }

    private async void RemoveItem(OrderItem item)
    {
        if (SessionService.OrderMode == OrderMode.ReCheckout) return;
        try
        {
            if (RemoveItemClicked)
            {
                return;
            }

            RemoveItemClicked = true;

            // The product is removed locally and the totals recalculated before the server update.
            // If the update fails, the basket is reloaded to drop the local change.
            SessionService.Order?.Products.Remove(item.OrderProduct);

            SessionService.Order?.UpdateStatsAndTotals();

            if (await SessionService.OrderUpdate(false))
            {
                // After a successful save, a new snapshot is stored so that leaving the page does
                // not send the same change again.
                SourceMpkOrder = JsonConvert.SerializeObject(SessionService.Order);

                await OnRefreshItems();
                await RefreshValues();
                StateHasChanged();

                // An emptied basket means the whole order is removed. IsRedirecting is rendered
                // first, then the user goes to a category, or to the home page if removal fails.
                if (SessionService.Order == null || SessionService.Order.Products.Count == 0)
                {
                    IsRedirecting = true;
                    await InvokeAsync(StateHasChanged);

                    if (await SessionService.RemoveOrder())
                    {
                        await RedirectionToCategory(null,"BasketPage.RemoveItem_1");
                    }
                    else
                    {
                        await RedirectToHomePage("BasketPage.RemoveItem_2");
                    }
                }
            }
            else
            {
                NotificationService.Notify(new NotificationMessage
                {
                    Duration = 5000,
                    Severity = NotificationSeverity.Error,
                    Summary = Lng.ShopApp.EditorMultiProductPage.Notification_OrderUpdateErrorTitle,
                    Detail = Lng.ShopApp.EditorMultiProductPage.Notification_OrderUpdateErrorDetails
                });

                // The redirect waits 4.5 s, which falls within the 5 s notification, so the
                // message is still visible when the basket reloads.
                await Task.Delay(4500);

                await RedirectToBasket("BasketPage.RemoveItem_3",true,true);
            }
        }
        catch (Exception ee)
        {
            // Other MpkRestException codes are rethrown without being logged. Only non-REST
            // exceptions are logged here.
            if (ee is MpkRestException mpkRestException)
            {
                // WrongTimestamp means the local order is stale. The order is reloaded and the
                // removal is tried again on the reloaded item, with the guard flag cleared so the
                // retry is not turned away.
                if (mpkRestException.Code == ErrorCode.WrongTimestamp)
                {
                    if (SessionService.Shop != null && SessionService.Order != null)
                    {
                        await SessionService.OrderExistsInitialize(SessionService.Shop.ShopNumber, SessionService.Order.Uid);
                        await OnRefreshItems();
                        RemoveItemClicked = false;
                        // If the reloaded items have no match for the product UId, the original
                        // item is used instead.
                        RemoveItem(Items.FirstOrDefault(x => x.OrderProduct.UId == item.OrderProduct.UId) ?? item);
                        return;
                    }
                    else
                    {
                        // Without a shop or an order there is nothing to reload, so the order is
                        // cleared and the user is sent home.
                        IsRedirecting = true;
                        await InvokeAsync(StateHasChanged);

                        await SessionService.OrderClear();
                        await RedirectToHomePage("BasketPage.RemoveItem_2");
                        return;
                    }
                }
            }
            else
            {
                SessionService.SendLogError("BasketPage.OnRemoveItem", ee, "RemoveItem");
            }

            // Every case that did not return above is rethrown after logging.
            throw;
        }
        finally
        {
            RemoveItemClicked = false;
        }
    }

    protected override async Task SetOrderRules()
    {
        // Once the base class has set the rules, the current coupon is checked again against them
        // whenever rules are present.
        await base.SetOrderRules();

        if (OrderRules != null)
        {
            await ApplyCoupon();
        }
    }

    protected override async Task ApplyCoupon()
    {
        // IsCouponRefresh blocks nested or parallel calls. The finally block clears it on every
        // path, including the early return for an empty code.
        if (CouponInfo.IsCouponRefresh)
        {
            return;
        }

        CouponInfo.IsCouponRefresh = true;

        try
        {
            // Re-enables the coupon input and clears earlier validation before the new attempt.
            CouponInfo.DiscountCouponDisable = false;
            CouponInfo.ResetCouponValidation(SessionService);

            if (string.IsNullOrWhiteSpace(CouponInfo.DiscountCouponCode))
            {
                return;
            }

            // Normalized before lookup, for example " save10 " becomes "SAVE10".
            CouponInfo.DiscountCouponCode = CouponInfo.DiscountCouponCode.ToUpper().Trim();

            // One code can return several coupons. Each is tried in order, with validation reset
            // before each try, and the first one that leaves Order.Coupon set wins and writes back
            // its own code.
            var couponList = await CouponApiService.GetCouponsAsync(SessionService.Shop.ShopNumber, CouponInfo.DiscountCouponCode, SessionService.Subscription.Edition);

            if (couponList is { Count: > 0 })
            {
                foreach (var coupon in couponList)
                {
                    CouponInfo.ResetCouponValidation(SessionService);
                    CouponInfo.ApplyCoupon(SessionService, coupon);

                    if (SessionService.Order.Coupon != null)
                    {
                        CouponInfo.DiscountCouponCode = SessionService.Order.Coupon.Code;
                        break;
                    }
                }
            }
            else
            {
                // When no coupon matches the code, ApplyCoupon is called with null so CouponInfo
                // can record the failed lookup.
                CouponInfo.ApplyCoupon(SessionService, null);
            }
        }
        catch (Exception ee)
        {
            SessionService.SendLogError("BasketPage.ApplyCouponCode", ee, "ApplyCoupon");
            throw;
        }
        finally
        {
            CouponInfo.IsCouponRefresh = false;
        }
    }

    private void CouponCodeTextChange(string value)
    {
        // Clearing the text box resets the coupon validation state. A non-empty value changes
        // nothing here.
        if (string.IsNullOrWhiteSpace(value))
        {
            CouponInfo.ResetCouponValidation(SessionService);
        }
    }

    /// <summary>
    /// Blocks a second navigation while the editor data is being built. The finally block clears
    /// it, including after the early returns.
    /// </summary>
    private bool RedirectToProductEditorClicked { get; set; }

    /// <summary>
    /// Rebuilds editor state from the basket item, stores it with UpdateEditorStandardData and then
    /// opens the product editor by FriendlyId. Unavailable items, items without a product and
    /// ReCheckout mode return without doing anything.
    /// </summary>
    private async Task RedirectToProductEditor(OrderItem basketItem)
    {
        if (RedirectToProductEditorClicked)
        {
            return;
        }

        try
        {
            if (basketItem.PositionUnavailable)
            {
                return;
            }

            if (basketItem.Product == null)
            {
                return;
            }

            if (SessionService.OrderMode == OrderMode.ReCheckout) return;
            RedirectToProductEditorClicked = true;

            var editorType = basketItem.Product.ProductTemplate.EditorType;
            switch (editorType)
            {
                case EditorTypes.PrintsEditor:
                case EditorTypes.PrintPackEditor:
                {
                    // For the print editors, SetQuantity is copied from the order product.
                    // ImageLimit is set only for PrintPackEditor, to PrintPackPhotosQuantity, and
                    // stays null for PrintsEditor.
                    var editor = new EditorStandard
                    {
                        ShopNumber = SessionService.Shop.ShopNumber,
                        OrderUid = SessionService.Order.Uid,
                        OrderTimestamp2 = SessionService.Order.Timestamp,
                        OrderProductUId = basketItem.OrderProduct.UId,
                        ProductId = basketItem.OrderProduct.ProductId,
                        DownloadLocationUid = basketItem.OrderProduct.DownloadLocationUid,
                        SetQuantity = basketItem.OrderProduct.SetQuantity,
                        ProductVersion = basketItem.OrderProduct.ProductVersion,
                        EditorTypes = basketItem.Product.ProductTemplate.EditorType,
                        OptionCodes = basketItem.OrderProduct.OptionCodes,
                        OptionKeywords = basketItem.OrderProduct.OptionKeywords,
                        OptionNames = basketItem.OrderProduct.OptionNames,
                        ProductName = basketItem.OrderProduct.ProductName,
                        UsedResources = new List<OrderResource>(),
                        ImageLimit = basketItem.Product.ProductTemplate.EditorType == EditorTypes.PrintPackEditor ? basketItem.Product.ProductTemplate.PrintPackPhotosQuantity : null,
                        Items = new List<EditorStandardItem>()
                    };

                    // Each print becomes its own editor item, but resources are deduplicated by
                    // UId. For example, three prints of one photo give three items and one used
                    // resource.
                    foreach (var image in basketItem.OrderProduct.Prints)
                    {
                        var imageResource = image.GetOrderResource(SessionService.Order);
                        if (!editor.UsedResources.Any(x => x.UId == imageResource.UId))
                            editor.UsedResources.Add(imageResource);

                        var editorImage = new EditorStandardItem(SessionService, SessionService.Order.StorageUri, image.CropInfo)
                        {
                            Crop = image.Crop,
                            Quantity = image.Quantity,
                            Border = image.Border,
                            Effect = image.Effect,
                            IsCropperAuto = image.IsAutoCrop,
                            CustomText = image.CustomText,
                            Photo = EditorPhoto.Create(imageResource),
                        };

                        // CropInfo is passed to the constructor and also assigned again, but only
                        // when it is not null.
                        if (image.CropInfo != null)
                        {
                            editorImage.CropInfo = image.CropInfo;
                        }
                        
                        editor.Items.Add(editorImage);
                    }

                    await SessionService.UpdateEditorStandardData(editor);

                    await RedirectToProductEditor(basketItem.Product.FriendlyId, "BasketPage.RedirectToProductEditor_2",
                        basketItem.Product.ProductTemplate.EditorType
                    );

                    break;
                }
                case EditorTypes.AdvanceEditor:
                {
                    // Unlike the print branch, SetQuantity here is taken from
                    // OrderProduct.Quantity.
                    var editor = new EditorStandard
                    {
                        ShopNumber = SessionService.Shop.ShopNumber,
                        OrderUid = SessionService.Order.Uid,
                        OrderTimestamp2 = SessionService.Order.Timestamp,
                        OrderProductUId = basketItem.OrderProduct.UId,
                        ProductId = basketItem.OrderProduct.ProductId,
                        DownloadLocationUid = basketItem.OrderProduct.DownloadLocationUid,
                        SetQuantity = basketItem.OrderProduct.Quantity,
                        ProductVersion = basketItem.OrderProduct.ProductVersion,
                        EditorTypes = basketItem.Product.ProductTemplate.EditorType,
                        OptionCodes = basketItem.OrderProduct.OptionCodes,
                        OptionKeywords = basketItem.OrderProduct.OptionKeywords,
                        OptionNames = basketItem.OrderProduct.OptionNames,
                        ProductName = basketItem.OrderProduct.ProductName,
                        UsedResources = new List<OrderResource>(),
                        Items = new List<EditorStandardItem>()
                    };


                    // Page i is paired with template item i, and only the page's first file is
                    // used. Pages without a file or without a matching template item are skipped;
                    // for example, 5 pages and 4 template items give at most 4 editor items.
                    for (var i = 0; i < basketItem.OrderProduct.Pages.Count; i++)
                    {
                        var desc = basketItem.Product.ProductTemplate.Items.ElementAtOrDefault(i);
                        var photo = basketItem.OrderProduct.Pages[i].Files.FirstOrDefault();

                        if (photo != null && desc != null)
                        {
                            var orderFileResource = photo.GetOrderResource(SessionService.Order);
                            // A resource is added only when it is not null and its UId is not
                            // already listed.
                            if (orderFileResource != null && editor.UsedResources.All(x => x.UId != orderFileResource.UId))
                                editor.UsedResources.Add(orderFileResource);

                            var editorItem = new EditorStandardItem(SessionService, SessionService.Order.StorageUri, photo.CropInfo)
                            {
                                Crop = photo.Crop,
                                Border = photo.Border,
                                Effect = photo.Effect,
                                IsCropperAuto = photo.IsAutoCrop,
                                CustomText = photo.CustomText,
                                Photo = EditorPhoto.Create(orderFileResource),
                                ProductItem = desc,
                            };

                            if (photo.CropInfo != null)
                            {
                                editorItem.CropInfo = photo.CropInfo;
                            }

                            editor.Items.Add(editorItem);
                        }
                    }

                    await SessionService.UpdateEditorStandardData(editor);

                    await RedirectToProductEditor(basketItem.Product.FriendlyId, "BasketPage.RedirectToProductEditor_4",
                        basketItem.Product.ProductTemplate.EditorType
                    );
                    break;
                }
                // Non-photo products have no editor to open. Any other editor type throws, and the
                // catch below logs the error and rethrows it.
                case EditorTypes.NonPhotoEditor:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        catch (Exception e)
        {
            SessionService.SendLogError(nameof(BasketPage) + "." + nameof(RedirectToProductEditor), e, nameof(RedirectToProductEditor));
            throw;
        }
        finally
        {
            RedirectToProductEditorClicked = false;
        }
    }

    /// <summary>
    /// Returns true when the next-step button must be disabled. A preview shop always disables it.
    /// </summary>
    private bool IsGoNextDisabled(bool isFromMobileSize)
    {
        if (SessionService.Shop?.IsPreview ?? false) return true;

        if (SessionService.OrderMode != OrderMode.ReCheckout)
        {
            // Outside ReCheckout, any unavailable product, option, channel or platform flag, or an
            // empty basket, blocks the next step.
            if (ShowNoLongerAvailableProductInfo 
                || ShowNoLongerAvailableProductByPlatformInfo 
                || ShowNoLongerAvailableProductByChannelInfo 
                || ShowNoLongerAvailableOptionInfo 
                || SessionService.Order.Products.Count == 0) return true;
            
            // On the non-mobile path a delivery must be selected, unless the order uses electronic
            // delivery or instant printing. The mobile path skips this check and goes to the
            // delivery-and-payment step instead.
            if (!isFromMobileSize && CurrentDelivery is null &&
                (SessionService.Order.DeliveryMethod != DeliveryMethod.ElectronicDelivery && SessionService.Order.DeliveryMethod != DeliveryMethod.InstantPrinting)) return true;
            // Without any available delivery method the step is blocked, again unless electronic
            // delivery or instant printing is used.
            if (AvailableDeliveryMethods.Count <= 0 && SessionService.Order.DeliveryMethod != DeliveryMethod.ElectronicDelivery
                                                    && SessionService.Order.DeliveryMethod != DeliveryMethod.InstantPrinting) return true;
            return false;
        }

        // ReCheckout ignores the availability flags and isFromMobileSize but still needs products,
        // a delivery and at least one delivery method.
        if (SessionService.Order.Products.Count == 0) return true;
        if (CurrentDelivery is null && SessionService.Order.DeliveryMethod != DeliveryMethod.ElectronicDelivery
                                    && SessionService.Order.DeliveryMethod != DeliveryMethod.InstantPrinting) return true;
        if (AvailableDeliveryMethods.Count <= 0 && SessionService.Order.DeliveryMethod != DeliveryMethod.ElectronicDelivery
                                             && SessionService.Order.DeliveryMethod != DeliveryMethod.InstantPrinting) return true;
        return false;
    }

    /// <summary>
    /// Blocks re-entry while the next-step navigation runs. The finally block always clears it.
    /// </summary>
    private bool OnGoNextUsedClicked { get; set; }

    private async Task OnGoNextUsed(bool isFromMobileSize, bool callByButton = true)
    {
        if (OnGoNextUsedClicked)
        {
            return;
        }

        OnGoNextUsedClicked = true;

        try
        {
            // Online payment was chosen but no providers are available, so the modal is shown
            // instead of moving on. Own-shop subscriptions skip this check.
            if (CurrentDelivery is
                {
                    PaymentMethod: PaymentMethod.Online 
                } && Providers.Count == 0 && SessionService.Subscription.Kind != PtSubscriptionKind.OwnShop)
            {
                await NoOnlineProvidersShow();
            }
            else
            {
                // IsRedirecting is set before any awaits, so a parameter-set pass triggered
                // meanwhile returns early.
                IsRedirecting = true;

                OrderProgressSteps.Clear();
                OrderProgressSteps.AddRange(OrderProgressStep.Create(SessionService, Lng));
                if (!isFromMobileSize)
                {
                    OrderProgressStep.RemoveStep(OrderProgressSteps, typeof(DeliveryAndPaymentPage));
                }

                // The coupon is checked again before the snapshot comparison, so a coupon change
                // is included in the save.
                await ApplyCoupon();

                var newMpkOrderString = JsonConvert.SerializeObject(SessionService.Order);
                // The order is saved and items refreshed only when its JSON differs from the
                // snapshot.
                if (SourceMpkOrder != newMpkOrderString)
                {
                    await SessionService.OrderUpdate(false);
                    await OnRefreshItems();
                }

                // Mobile goes to the delivery-and-payment step. Non-mobile goes through OnGoNext,
                // or straight to checkout in ReCheckout mode.
                if (isFromMobileSize)
                {
                    await RedirectToOrderStepDeliveryAndPayment("BasketPage.OnGoNextUsed_1", false);
                }
                else
                {
                    if (SessionService.OrderMode != OrderMode.ReCheckout)
                    {
                        await OnGoNext("BasketPage.OnGoNextUsed_1", null, false);
                    }
                    else
                    {
                        await RedirectToOrderStepCheckout("BasketPage.OnGoNextUsed_5", false);
                    }                    
                }
            }
        }
        finally
        {
            OnGoNextUsedClicked = false;
        }
    }

    private bool ClearBasketClicked { get; set; }

    /// <summary>
    /// Opens the clear-basket confirmation only for owner access. The cb-confirm history entry lets
    /// the browser back button close the modal through the URL check in PtOnParametersSetAsync.
    /// </summary>
    private async Task ClearBasket()
    {
        if (ClearBasketClicked)
        {
            return;
        }

        try
        {
            if (!SessionService.AllowOwnerAccess())
            {
                return;
            }

            ClearBaskedQuestionContentActive = true;
            await NavigationService.PushState("BasketPage.ClearBasket", "cb-confirm");
        }
        finally
        {
            ClearBasketClicked = false;
        }
    }

    private async Task OnClearBasketClose()
    {
        ClearBaskedQuestionContentActive = false;
        // Goes back one history step to pop the cb-confirm entry pushed when the modal opened.
        await NavigationService.NativeBack("BasketPage.OnClearBasketClose",step:1);
        await InvokeAsync(StateHasChanged);
    }

    private async Task ClearBasketConfirmed()
    {
        // Set first so that the parameter-set pass caused by the back navigation returns early
        // instead of pruning the order again.
        IsRedirecting = true;

        await OnClearBasketClose();

        await Task.Delay(10);

        // After removal the user goes to a category. If removal fails, the user goes to the home
        // page.
        if (await SessionService.RemoveOrder())
        {
            await RedirectionToCategory(null,"BasketPage.ClearBasketConfirmed_1");
        }
        else
        {
            await RedirectToHomePage("BasketPage.ClearBasketConfirmed_2");
        }
    }

    private void OnCancelRemoveItem(OrderItem basketItem)
    {
        // Hides the inline delete confirmation without touching the order.
        basketItem.ShowDeleteConfirm = false;
        StateHasChanged();
    }

    public async Task OnViewRefresh()
    {
        // Uses InvokeAsync, so callers outside the renderer's context can trigger a re-render.
        await InvokeAsync(StateHasChanged);
    }

    private bool NewOrderClicked { get; set; }

    /// <summary>
    /// Clears the order and the user's current order for this shop, then goes home with the shop
    /// and sales channel. NewOrderClicked blocks repeated clicks.
    /// </summary>
    private async Task NewOrderClick()
    {
        if (NewOrderClicked)
        {
            return;
        }

        NewOrderClicked = true;

        try
        {
            await SessionService.OrderClear();
            await SessionService.UserUpdateCurrentOrder(SessionService.Shop.ShopNumber, null);
            await RedirectToHomePage("BasketPage.NewOrderClick_1", SessionService.Shop.ShopNumber, SessionService.SalesChannel.FriendlyId.ToString(), true, false, true, true);
        }
        catch (Exception e)
        {
            SessionService.SendLogError("BasketPage - > error.", e, "NewOrderClick");

            // The shop number is saved here because ShopClear below empties the session shop. Shop
            // and sales channel are cleared as well, and the redirect keeps only the shop number.
            var tempShopNumber = SessionService.Shop.ShopNumber;

            await SessionService.OrderClear();
            await SessionService.ShopClear();
            await SessionService.SalesChannelClear();

            await RedirectToHomePage("BasketPage.NewOrderClick_2", tempShopNumber, null, true, false, true, false);
        }
        finally
        {
            if (IsRedirecting)
            {
                // While a redirect is under way, the layout's top area is shown again and
                // refreshed. Otherwise only this page is re-rendered.
                if (SessionService.ReferenceMainLayout != null && !SessionService.ReferenceMainLayout.DisplayTop)
                {
                    SessionService.ReferenceMainLayout.DisplayTop = true;
                    await SessionService.ReferenceMainLayout.RefreshAsync();
                }
            }
            else
            {
                StateHasChanged();
            }

            NewOrderClicked = false;
        }
    }
}
