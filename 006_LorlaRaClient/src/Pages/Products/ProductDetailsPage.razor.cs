/*
 * Renders one product's detail page for the shop and turns the visitor's choices into either an
 * editor session or a basket line. Each parameter change takes the trailing number of the product
 * URL segment as the product's friendly id. OnRefreshItems then looks up the shop entry, loads the
 * full product, resolves its category and sibling variants, and pre-initializes image links.
 * BuildRenderTree draws the preview, thumbnails, variants, options, prices and a footer button
 * from that state. Option clicks and hovers drive the captured ProductPreview through
 * LastSelectedOptionPreview, which the thumbnails and the preview modal also read. The footer
 * button runs OpenProductEditor, which first makes sure an order exists before branching by editor
 * type.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Pages.Base;
using MelnoLia.BlazorComponents;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;
using Radzen;
using System.Threading;

namespace LorlaRa.Client.Pages.Products
{
    /// <summary>
    /// Four routes cover the product segment with and without the leading config segment. When the
    /// product segment is missing, the friendly id becomes 0 before the lookup runs.
    /// </summary>
    [Route("{ConfigParameter}/p/")]
    [Route("{ConfigParameter}/p/{ProductParameter}")]
    [Route("p/")]
    [Route("p/{ProductParameter}")]
    public class ProductDetailsPage : BasePage, IDisposable
    {
        /// <summary>
        /// Owned by this page instance and released in Dispose after the base class is disposed.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Reset to false on every successful refresh. When true, the block with the name and
        /// description gets "margin-top: 50px" in its inline style.
        /// </summary>
        private bool AddTopMarginForOptionPart { get; set; } = false;

        private int CategoryFriendlyId { get; set; } = -1;

        public ProductDetailsPage()
        {
        }

        [Parameter]
        public string? ProductParameter { get; set; }

        /// <summary>
        /// Starts at -1 and is set in PtOnParametersSetAsync from the last dash-separated part of
        /// ProductParameter, for example "photo-mug-123" gives 123. An empty parameter gives 0. A
        /// non-numeric last part leaves the previous value in place. OnRefreshItems passes it to
        /// ProductHelper.SearchProduct.
        /// </summary>
        private int ProductFriendlyId { get; set; } = -1;

        [Inject]
        public DialogService DialogService { get; set; } = default!;

        [Inject]
        public Services.Api.ProductApiService ProductApiService { get; set; } = default!;

        /// <summary>
        /// Set by casting the shop product's Parent. It is assigned only when that parent exists,
        /// so a product without a parent keeps whatever category an earlier refresh stored.
        /// </summary>
        private MelnoLia.CosmosDb.Model.Mpk.Category Category { get; set; } = default!;

        public string ProductCategoryTitle { get; set; } = default!;

        /// <summary>
        /// Full product model fetched by id and version. When it is null, OnRefreshItems stops
        /// early and BuildRenderTree draws no product sections.
        /// </summary>
        private MelnoLia.CosmosDb.Model.Mpk.MpkProduct Product { get; set; } = default!;

        /// <summary>
        /// Catalog entry returned by the friendly-id search. It supplies the id, the version and
        /// the parent category for loading Product, and it feeds the breadcrumb.
        /// </summary>
        private MelnoLia.CosmosDb.Model.Mpk.Product ProductShop { get; set; } = default!;

        /// <summary>
        /// Filled only when the parent category is a VariantGroup, and set to null for other parent
        /// categories. With no parent at all it is not touched, so an earlier value stays.
        /// </summary>
        private List<MelnoLia.CosmosDb.Model.Mpk.Product> Variants { get; set; } = default!;

        /// <summary>
        /// Assigned by the component reference capture in BuildRenderTree, so it is null until the
        /// first render that includes a product. Every option handler checks it for null before
        /// touching it.
        /// </summary>
        public ProductSvgPrezenter ProductPreview { get; set; } = default!;

        /// <summary>
        /// Preview image of the option item last clicked on a non-mobile device. It adds a
        /// main-image tile to the thumbnail strip, lets hover-out restore the chosen preview, and
        /// is handed to the modal as AdditionalPreview. It is cleared when the modal closes, on
        /// mobile clicks and when an item without a preview is clicked.
        /// </summary>
        private ResourceLink LastSelectedOptionPreview { get; set; } = null;

        /// <summary>
        /// Quantity for NonPhotoEditor products. Each refresh resets it to 1, the numeric input
        /// (minimum 1) writes it, and OpenProductEditor uses it to pick the price tier and as
        /// SetQuantity.
        /// </summary>
        private int ItemNonPhotoQuantity { get; set; }

        /// <summary>
        /// Cleared at the start of parameter processing and set again only after the refresh
        /// completes. An early return while redirecting leaves it false.
        /// </summary>
        private bool IsParametersSet { get; set; } = false;
        /// <summary>
        /// Both values flow into ProductPhotoPreviewModal; its IsActiveChanged callback writes the
        /// active flag back.
        /// </summary>
        private bool IsModalProductImagePreviewActive { get; set; } = false;
        private int ModalProductImagePreviewIndex { get; set; } = 0;

        /// <summary>
        /// Opens the image modal at the requested index. If an option's quick preview is showing in
        /// the main preview, the quick preview is hidden and the index is replaced by the
        /// additional image count plus one. For example, with 3 additional images the modal opens
        /// at 4 whatever index was passed.
        /// </summary>
        private async Task OnModalPreviewImage(int index)
        {
            try
            {
                if (ProductPreview.ShowQuickPreview)
                {
                    ProductPreview.ShowQuickPreview = false;
                    index = (Product.AdditionalImages?.Count ?? 0) + 1;

                    // Re-renders so that the main preview drops the quick preview before the modal
                    // flags are set.
                    StateHasChanged();
                }

                ModalProductImagePreviewIndex = index;
                IsModalProductImagePreviewActive = true;
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("ProductDetailsPage.OnModalPreviewImage -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Closes the modal and forgets the selected option preview. The thumbnail strip therefore
        /// loses its extra main-image tile, and the modal receives a null AdditionalPreview on the
        /// next render.
        /// </summary>
        private async Task OnModalPreviewImageClose()
        {
            try
            {
                IsModalProductImagePreviewActive = false;
                LastSelectedOptionPreview = null;

                // InvokeAsync schedules the re-render on the renderer's synchronization context,
                // which matters when the close is raised from a child component's callback.
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("ProductDetailsPage.OnModalPreviewImageClose -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Runs on every parameter change. It resolves the friendly id, reloads all product state
        /// and only then marks the page initialized, which is the flag BuildRenderTree waits for
        /// before drawing content. Exceptions are logged with the method name and rethrown.
        /// </summary>
        protected override async Task PtOnParametersSetAsync()
        {
            try
            {
                this.IsParametersSet = false;

                // A redirect already in progress means the page is being left, so nothing is
                // loaded and IsParametersSet stays false.
                if (IsRedirecting) { return; }

                if (string.IsNullOrEmpty(ProductParameter) == false)
                {
                    // Splitting on "-" returns the whole string as the single element when it
                    // contains no dash, so "123" also works.
                    var productParts = ProductParameter.Split("-");

                    if (productParts.Last().IsNumeric())
                    {
                        this.ProductFriendlyId = int.Parse(productParts.Last());
                    }
                }
                else
                {
                    this.ProductFriendlyId = 0;
                }

                // The refresh must finish before IsInitialized is set; otherwise the render would
                // run against stale or default product fields.
                await this.OnRefreshItems();

                this.IsInitialized = true;
                this.IsParametersSet = true;
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("ProductDetailsPage.PtOnParametersSetAsync -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the page state in order: the shop product, then the detailed product, then the
        /// category and variants, then the image links, then the option previews, and finally the
        /// quantity default. It returns early when the detailed product is missing. Any exception
        /// other than one from link preloading is logged and rethrown.
        /// </summary>
        private async Task OnRefreshItems()
        {
            try
            {
                // The second argument is passed as null; the lookup is by the friendly id alone.
                var product = ProductHelper.SearchProduct(this.SessionService, null, this.ProductFriendlyId);

                this.ProductShop = product;
                // A preview version, when present, wins over the current version. This is how the
                // page shows an unpublished version of the product.
                this.Product = await this.SessionService.GetMpkProduct(product.Id, product.PreviewVersion ?? product.CurrentVersion);

                if (this.Product is not null)
                {
                    if (this.ProductShop.Parent is not null)
                    {
                        this.Category = (Category)this.ProductShop.Parent;
                        this.ProductCategoryTitle = this.Category.Name;

                        if (this.Category.Type == CategoryType.VariantGroup)
                        {
                            this.Variants = this.Category.Products;

                            // Keeps only the variants available on the current platform and sorts
                            // them by OrderIndex. BuildRenderTree applies a stricter sales-channel
                            // check again when it draws them.
                            this.Variants = this.Variants.Where(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform())).OrderBy(x => x.OrderIndex).ToList();
                        }
                        else
                        {
                            this.Variants = null;
                        }
                    }

                    // Gathers every image the page may show (the main image, additional images,
                    // variant images, and each option item's preview and full image) so their
                    // links can be initialized in one batch. Any exception here is discarded and
                    // the refresh continues.
                    try
                    {
                        List<ResourceLink> requestedImages = new List<ResourceLink>();
                        requestedImages.Add(Product.Image);
                        if (Product.AdditionalImages?.Count > 0)
                        {
                            foreach (var item in Product.AdditionalImages)
                            {
                                requestedImages.Add(item);
                            }
                        }

                        if (Variants?.Count > 0)
                        {
                            foreach (var item in Variants)
                            {
                                requestedImages.Add(item.Image);
                            }
                        }

                        if (Product.Options?.Count > 0)
                        {
                            foreach (var options in Product.Options)
                            {
                                if (options.Items?.Count > 0)
                                {
                                    foreach (var item in options.Items)
                                    {
                                        requestedImages.Add(item.PreviewImage);
                                        requestedImages.Add(item.Image);
                                    }
                                }
                            }
                        }

                        // Drops null links, since images may be unset, and keeps the first link
                        // for each ResourceUId so the batch holds no duplicates.
                        requestedImages = requestedImages.Where(x => x is not null).DistinctBy(x => x.ResourceUId).ToList();

                        await this.SessionService.InitLinkAsync(requestedImages);
                    }
                    catch (Exception)
                    {

                    }
                    // Options that already arrive with a selected item that has a preview image
                    // get a 512-size preview URL. They are marked to show it, so preselected
                    // choices appear without a click.
                    if (Product.Options is not null && Product.Options.Count > 0)
                    {
                        foreach (var option in Product.Options.Where(option => option.SelectedItem is not null && option.SelectedItem.PreviewImage is not null))
                        {
                            option.PreviewUrl = await this.SessionService.GetLinkAsync(option.SelectedItem.PreviewImage, ResourceSize.File512);
                            option.ShowPreview = true;
                        }
                    }

                    this.AddTopMarginForOptionPart = false;
                }
                else
                {
                    // With no detailed product there is nothing else to prepare; the render shows
                    // the page shell without product sections.
                    return;
                }

                // Each refresh resets the quantity for non-photo products to 1, matching the
                // numeric input's minimum.
                if (this.Product.ProductTemplate?.EditorType == EditorTypes.NonPhotoEditor)
                {
                    ItemNonPhotoQuantity = 1;
                }
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("ProductDetailsPage.OnRefreshItems -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Switching a variant navigates to that variant's own page instead of swapping data in
        /// place. Clicking the variant that is already shown, or passing null, does nothing.
        /// </summary>
        private async Task ChangeProductByVariant(MelnoLia.CosmosDb.Model.Mpk.Product variant)
        {
            try
            {
                if (this.Product != null && variant != null && this.Product.Id != variant.Id)
                {
                    await RedirectToProduct(variant, "ProductDetailsPage.ChangeProductByVariant_1", true);
                }
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("ProductDetailsPage.ChangeProductByVariant -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Shared click handler for both footer buttons. It checks the user, makes sure an order
        /// exists and has a product list, and builds comma-joined option strings. It then either
        /// stores editor data and redirects to the editor, or, for NonPhotoEditor products, adds a
        /// priced order line and goes to the basket. Any other editor type throws
        /// NotSupportedException, which is logged and rethrown.
        /// </summary>
        private async Task OpenProductEditor()
        {
            try
            {
                // LOAD USER DATA & CHECK IDENTITY
                if (await this.SessionService.IsSuccessCheckUserData() == false)
                {
                    // When the user data check fails, nothing is created and no navigation
                    // happens.
                    return;
                }

                if (this.SessionService.Order == null)
                {
                    // We can create new Order
                    if (await this.SessionService.OrderNewInitialize())
                    {
                        // A newly created order is recorded as the user's current order for this
                        // shop, using the shop number and the new order's Uid.
                        await this.SessionService.UserUpdateCurrentOrder(this.SessionService.Shop.ShopNumber, this.SessionService.Order.Uid);
                    }
                }

                if (this.SessionService.Order == null)
                {
                    // Reached when no order existed and creating one failed or left it unset. The
                    // localized message then goes to the log through the catch below.
                    throw new Exception(Lng.ShopApp.ProductDetailsPage.Exception_CreateOrder);
                }

                // Prepare basket
                if (this.SessionService.Order.Products is null)
                {
                    // Guarantees a list exists before the NonPhotoEditor branch adds a line to it.
                    this.SessionService.Order.Products = new List<MelnoLia.CosmosDb.Model.Mpk.OrderProduct>();
                }

                // Prepare temp Options data on Editor
                string tempProductOptionsCodes = null;
                string tempProductOptionNames = null;
                string tempProductOptionKeywords = null;
                // All three strings come from the enabled options in the same order, so the n-th
                // code, name and keyword belong to the same option. For example, two enabled
                // options whose selected codes are A1 and B2 give "A1,B2". With no enabled option
                // all three stay null.
                if (this.Product.Options.Any(o => o.Enabled))
                {
                    tempProductOptionKeywords = string.Join(",", this.Product.Options.Where(o => o.Enabled).Select(x => x.KeywordId));
                    tempProductOptionsCodes = string.Join(",", this.Product.Options.Where(o => o.Enabled).Select(x => x.SelectedItem.Code));
                    tempProductOptionNames = string.Join(",", this.Product.Options.Where(o => o.Enabled).Select(x => x.SelectedItem.Name));
                }

                // Print and print-pack editors share one setup. Only the print-pack editor gets an
                // image limit, taken from the template's PrintPackPhotosQuantity; the print editor
                // gets null.
                if (this.Product.ProductTemplate.EditorType == EditorTypes.PrintsEditor || this.Product.ProductTemplate.EditorType == EditorTypes.PrintPackEditor)
                {
                    Interfaces.EditorStandard newEditor = new Interfaces.EditorStandard()
                    {
                        ShopNumber = this.SessionService.Shop.ShopNumber,
                        OrderUid = this.SessionService.Order.Uid,
                        OrderTimestamp2 = this.SessionService.Order.Timestamp,
                        ProductId = this.Product.Id,
                        DownloadLocationUid = this.Product.DownloadLocationUid,
                        ProductVersion = this.Product.Version,
                        EditorTypes = this.Product.ProductTemplate.EditorType,
                        OptionCodes = tempProductOptionsCodes,
                        OptionKeywords = tempProductOptionKeywords,
                        OptionNames = tempProductOptionNames,
                        ProductName = this.Product.Name,
                        ImageLimit = this.Product.ProductTemplate.EditorType == EditorTypes.PrintPackEditor ? this.Product.ProductTemplate.PrintPackPhotosQuantity : null,
                    };

                    // The editor data is stored before the redirect so that the editor page has it
                    // when it loads.
                    await this.SessionService.UpdateEditorStandardData(newEditor, true);

                    await this.RedirectToProductEditor(Product.FriendlyId, "ProductDetailsPage.OpenProductEditor3_5", this.Product.ProductTemplate.EditorType);
                }
                else if (this.Product.ProductTemplate.EditorType == EditorTypes.AdvanceEditor)
                {
                    // The advanced editor also gets one EditorStandardItem per template item, each
                    // built against the order's StorageUri.
                    Interfaces.EditorStandard newEditor = new Interfaces.EditorStandard()
                    {
                        ShopNumber = this.SessionService.Shop.ShopNumber,
                        OrderUid = this.SessionService.Order.Uid,
                        OrderTimestamp2 = this.SessionService.Order.Timestamp,
                        ProductId = this.Product.Id,
                        DownloadLocationUid = this.Product.DownloadLocationUid,
                        ProductVersion = this.Product.Version,
                        EditorTypes = this.Product.ProductTemplate.EditorType,
                        OptionCodes = tempProductOptionsCodes,
                        OptionKeywords = tempProductOptionKeywords,
                        OptionNames = tempProductOptionNames,
                        ProductName = this.Product.Name,
                        Items = new List<Interfaces.EditorStandardItem>(),
                    };

                    foreach (var item in Product.ProductTemplate.Items)
                    {
                        Interfaces.EditorStandardItem newEditorItem = new Interfaces.EditorStandardItem(this.SessionService, this.SessionService.Order.StorageUri, null);
                        newEditorItem.ProductItem = item;
                        newEditor.Items.Add(newEditorItem);
                    }

                    await this.SessionService.UpdateEditorStandardData(newEditor, true);

                    await this.RedirectToProductEditor(Product.FriendlyId, "ProductDetailsPage.OpenProductEditor3_6", this.Product.ProductTemplate.EditorType);
                }
                else if (this.Product.ProductTemplate.EditorType == EditorTypes.NonPhotoEditor)
                {
                    // GET CURRENT ETAG and make sure that shop is up to date
                    var currentEtag = await this.SessionService.GetShopETag();
                    // The ETag comparison ignores case. A mismatch means the local shop data
                    // differs from the server's, so the shop is reinitialized before prices are
                    // read from it.
                    if (this.SessionService.Shop.ETag.Equals(currentEtag, StringComparison.InvariantCultureIgnoreCase) == false)
                    {
                        // Need to refresh local shop data
                        if (await this.SessionService.ShopInitialize(this.SessionService.Shop.ShopNumber, this.SessionService.Shop.IsPreview) == false)
                        {
                            // When the shop refresh fails, the user is told for 5000 ms and no
                            // line is added to the order.
                            NotificationService.Notify(new NotificationMessage()
                            {
                                Duration = 5000,
                                Severity = NotificationSeverity.Error,
                                Summary = Lng.ShopApp.ProductDetailsPage.Notification_ShopRefreshErrorTitle,
                                Detail = Lng.ShopApp.ProductDetailsPage.Notification_ShopRefreshErrorDetails,
                            });

                            return;
                        }
                    }

                    // The thumbnail uses the 128-size link of the main image.
                    var listItemProduct = new OrderProduct()
                    {
                        ProductId = Product.Id,
                        ProductVersion = Product.Version,
                        DownloadLocationUid = Product.DownloadLocationUid,
                        OptionCodes = tempProductOptionsCodes,
                        OptionKeywords = tempProductOptionKeywords,
                        OptionNames = tempProductOptionNames,
                        ProductName = Product.Name,
                        SetQuantity = ItemNonPhotoQuantity,
                        EditorType = Product.ProductTemplate.EditorType,
                        ThumbnailUrl = await this.SessionService.GetLinkAsync(Product.Image, ResourceSize.File128, false)
                    };

                    // PRODUCT STARTING PRICE FOR QUANTITY=1 + Options
                    var availablePrice = Product.ActivePrices.LastOrDefault(x => x.StartQuantity <= ItemNonPhotoQuantity);
                    // LastOrDefault takes the last entry in list order whose StartQuantity is at
                    // or below the quantity. With tiers listed as 1, 10 and 50 and a quantity of
                    // 12, that is the tier starting at 10. The promotional price applies only when
                    // the product is promoted and that tier has one. With no matching tier the
                    // base price is 0.
                    decimal price = availablePrice != null ? (Product.PromotedProduct && availablePrice.PromotionalPrice != null ? availablePrice.PromotionalPrice.Value : availablePrice.Price) : 0;

                    // Check that some options selected and calculate min price
                    decimal optionsPrice = 0;
                    // Product.OptionsCodes is read here, not the joined selection codes built
                    // above. Every item across all options whose Code appears in the list is
                    // summed. For example, "A1,B2" with item prices 2 and 3 gives 5.
                    if (!string.IsNullOrEmpty(Product.OptionsCodes))
                    {
                        string[] optionsList = Product.OptionsCodes.Split(",");
                        optionsPrice = Product.Options.SelectMany(x => x.Items).Where(x => optionsList.Contains(x.Code)).Sum(x => x.Price);
                    }

                    listItemProduct.BasePrice = price;
                    listItemProduct.OptionsPrice = optionsPrice;
                    // Totals are recomputed only after both price parts are set.
                    listItemProduct.UpdateStatsAndTotals();

                    // The line is added to the local order before saving, and it stays in that
                    // list even if the save below fails.
                    this.SessionService.Order.Products.Add(listItemProduct);

                    // Only a successful save moves the user to the basket.
                    if (await this.SessionService.OrderUpdate(false, "OpenProductEditor"))
                    {
                        await this.RedirectToBasket("ProductDetailsPage.OpenProductEditor3_7", false, false);
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage()
                        {
                            Duration = AppEnvironment.NotificationDefaultTime,
                            Severity = NotificationSeverity.Error,
                            Summary = Lng.ShopApp.ProductDetailsPage.Notification_OrderRefreshErrorTitle,
                            Detail = Lng.ShopApp.ProductDetailsPage.Notification_OrderRefreshErrorDetails,
                        });

                        // The wait of half the notification time gives the error message time to
                        // show before the order is reloaded. If the order no longer exists on the
                        // server, the user is sent to the home page.
                        await Task.Delay(AppEnvironment.NotificationDefaultTime / 2);

                        if (await this.SessionService.OrderExistsInitialize(this.SessionService.Shop.ShopNumber, this.SessionService.Order.Uid) == false)
                        {
                            await RedirectToHomePage("ProductDetailsPage.OpenProductEditor3_8");
                        }
                    }
                }
                else
                {
                    throw new NotSupportedException("This EditorType is not implemented!");
                }
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("ProductDetailsPage.OpenProductEditor -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// The base class is disposed first, then the page's own token source.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            cancellationTokenSource.Dispose();
        }

        /// <summary>
        /// Makes the clicked item the option's selection and updates the main preview. On desktop,
        /// or when the device type is unknown, the item's 512-size preview replaces the main image
        /// and is remembered in LastSelectedOptionPreview. On mobile, and for items without a
        /// preview image, the quick preview is cleared. As an async void handler it is launched
        /// from the options presenter's callback without being awaited.
        /// </summary>
        private async void OptionItemClick(OptionItem item, Option option)
        {
            try
            {
                option.SelectedItem = item;

                //Set preview
                if (ProductPreview != null)
                {
                    if (item.PreviewImage is not null)
                    {
                        // The option's PreviewUrl takes the preview component's current URI, which
                        // is the value before the new link below is fetched.
                        option.PreviewUrl = ProductPreview.QuickPreviewImageUri;
                        option.ShowPreview = true;

                        // Only an explicit true value counts as mobile; a null device flag is
                        // handled like desktop.
                        if (AppEnvironment.UserAgent.IsMobileDevice is null || AppEnvironment.UserAgent.IsMobileDevice.Value==false)
                        {
                            ProductPreview.QuickPreviewImageUri = await this.SessionService.GetLinkAsync(item.PreviewImage, ResourceSize.File512);
                            ProductPreview.ShowQuickPreview = true;
                            LastSelectedOptionPreview = item.PreviewImage;
                            ProductPreview.Refresh();
                        }
                        else
                        {
                            LastSelectedOptionPreview = null;
                            ProductPreview.QuickPreviewImageUri = string.Empty;
                            ProductPreview.ShowQuickPreview = false;
                            ProductPreview.Refresh();
                        }
                    }
                    else
                    {
                        // An item without a preview image also clears any remembered selection, so
                        // hover-out afterwards shows the plain product image.
                        LastSelectedOptionPreview = null;
                        ProductPreview.QuickPreviewImageUri = string.Empty;
                        ProductPreview.ShowQuickPreview = false;
                        ProductPreview.Refresh();

                        option.PreviewUrl = ProductPreview.QuickPreviewImageUri;
                        option.ShowPreview = false;
                    }

                    this.StateHasChanged();
                }

                this.StateHasChanged();
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("ProductDetailsPage.OpenProductEditor -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Gives a temporary hover preview on the main image and restores the chosen state on
        /// hover-out. Hovering an item with a preview shows that preview. Hovering an item without
        /// one shows the quick preview only if a clicked selection is remembered, and keeps
        /// whatever URI is already set.
        /// </summary>
        private async Task OptionItemMouseAction(OptionItem item, Option option, bool hover)
        {
            try
            {
                //Set preview
                if (ProductPreview != null)
                {
                    if (hover)
                    {
                        if (item.PreviewImage != null)
                        {
                            ProductPreview.QuickPreviewImageUri = await this.SessionService.GetLinkAsync(item.PreviewImage, ResourceSize.File512);
                            ProductPreview.ShowQuickPreview = true;
                            ProductPreview.Refresh();
                        }
                        else
                        {
                            ProductPreview.ShowQuickPreview = LastSelectedOptionPreview != null;
                            ProductPreview.Refresh();
                        }
                    }
                    else
                    {
                        if (item.PreviewImage != null)
                        {
                            // On leaving an item that has a preview, the remembered selection's
                            // link is restored, or the URI is emptied and the quick preview hidden
                            // when nothing was selected.
                            ProductPreview.QuickPreviewImageUri = LastSelectedOptionPreview != null ? await this.SessionService.GetLinkAsync(LastSelectedOptionPreview, ResourceSize.File512) : string.Empty;
                            ProductPreview.ShowQuickPreview = LastSelectedOptionPreview != null;
                            ProductPreview.Refresh();
                        }
                        else
                        {
                            ProductPreview.ShowQuickPreview = LastSelectedOptionPreview != null;
                            ProductPreview.Refresh();
                        }
                    }
                }

                this.StateHasChanged();
            }
            catch (Exception ex)
            {
                this.SessionService.SendLogError("ProductDetailsPage.OptionItemMouseAction -> throw an unexpected exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the markup by hand. The numeric sequence arguments identify each frame's position
        /// for Blazor's diffing, so they must stay unique constants tied to their source position.
        /// The page has three states: full content once initialized and not refreshing, a full-page
        /// spinner while the shop is not loaded, and a centered spinner otherwise.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Passed as the Min of the quantity input in the footer.
            decimal minQuantity = 1;

            if (!IsRefreshing && IsInitialized)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "d-flex flex-column ptl-product");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "d-flex flex-column flex-fill ptl-container");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "ptg-page-container ptl-content");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "container p-0 m-0 m-sm-auto");

                // The breadcrumb is skipped inside the MAUI mobile app and when no shop product
                // was found.
                if (!SessionService.IsMauiMobileApp && ProductShop != null)
                {
                    builder.OpenElement(8, "div");
                    builder.AddAttribute(9, "class", "row m-0");
                    builder.OpenElement(10, "div");
                    builder.AddAttribute(11, "class", "col-12");
                    builder.OpenComponent<BreadCrumbPresenter>(12);
                    builder.AddComponentParameter(13, "Product", ProductShop);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                if (Product != null)
                {
                    builder.OpenElement(14, "div");
                    builder.AddAttribute(15, "class", "row m-0 ptg-xs-extra-padding");
                    builder.AddAttribute(16, "style", "height: 100%");

                    builder.OpenElement(17, "div");
                    builder.AddAttribute(18, "class", "col-lg-6 ptl-product-left");

                    // The thumbnail strip appears when there are additional images or a remembered
                    // option preview. The main preview is then padded 40px on the left to leave
                    // room for it.
                    bool showThumbnails = Product.AdditionalImages?.Count > 0 || LastSelectedOptionPreview != null;
                    string leftPartStyle = "";
                    if (showThumbnails)
                    {
                        leftPartStyle = "padding-left: 40px";
                    }

                    builder.OpenElement(19, "div");
                    builder.AddAttribute(20, "class", "w-100 m-0");
                    builder.AddAttribute(21, "style", leftPartStyle);
                    builder.OpenComponent<ProductSvgPrezenter>(22);
                    builder.AddComponentParameter(23, "Product", (MelnoLia.CosmosDb.Model.Mpk.Product)Product);
                    builder.AddComponentParameter(24, "CurrencySymbol", SessionService.Shop.CurrencySymbol);
                    builder.AddComponentParameter(25, "HideDescriptionPart", true);
                    builder.AddComponentParameter(26, "IgnoreSizeReduced", true);
                    // A click on the main preview asks for index 0. OnModalPreviewImage
                    // substitutes another index when a quick preview is showing.
                    builder.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create(this, () => OnModalPreviewImage(0)));
                    // This capture is how ProductPreview gets set; the option handlers depend on
                    // it after the first render.
                    builder.AddComponentReferenceCapture(28, value => ProductPreview = (ProductSvgPrezenter)value);
                    builder.CloseComponent();

                    if (showThumbnails)
                    {
                        builder.OpenElement(29, "div");
                        builder.AddAttribute(30, "class", "d-flex flex-column mb-2");
                        builder.OpenElement(31, "div");
                        builder.AddAttribute(32, "class", "ptl-product-left-add");

                        int indexOffset = 0;
                        // While an option preview replaces the main image, the original main image
                        // becomes the first tile and opens the modal at index 0. Every later tile
                        // index shifts by one.
                        if (LastSelectedOptionPreview != null)
                        {
                            indexOffset = 1;
                            builder.OpenElement(33, "div");
                            builder.AddAttribute(34, "class", "ptl-product-left-add-Photo");
                            builder.AddAttribute(35, "style", "border-right-style: solid; border-right-width: 1px; border-color: lightgray;");
                            builder.OpenComponent<ResourceImage>(36);
                            builder.AddComponentParameter(37, "ResourceLink", Product.Image);
                            builder.AddComponentParameter(38, "CenterImage", true);
                            builder.AddComponentParameter(39, "ResourceSize", ResourceSize.File1024);
                            builder.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create(this, () => OnModalPreviewImage(0)));
                            builder.CloseComponent();
                            builder.CloseElement();
                        }

                        if (Product.AdditionalImages?.Count > 0)
                        {
                            // The strip holds at most 4 tiles. For example, 5 additional images
                            // with no option preview show images 1 to 4, and with an option
                            // preview show 3 images at indices 2 to 4.
                            for (int imageIndex = 0; imageIndex < Math.Min(Product.AdditionalImages.Count, 4 - indexOffset); imageIndex++)
                            {
                                var additionalImage = Product.AdditionalImages[imageIndex];
                                // Declared inside the loop, so each OnClick lambda captures its
                                // own index rather than the final loop value.
                                int index = imageIndex + 1 + indexOffset;
                                string photoStyle = string.Empty;
                                // Tiles whose index is below the additional image count get a
                                // right border. For example, with 3 images and no offset, the
                                // tiles at indices 1 and 2 are bordered and the tile at 3 is not.
                                if (index < Product.AdditionalImages.Count)
                                {
                                    photoStyle += "border-right-style: solid; border-right-width: 1px; border-color: lightgray;";
                                }

                                builder.OpenElement(41, "div");
                                builder.AddAttribute(42, "class", "ptl-product-left-add-Photo");
                                builder.AddAttribute(43, "style", photoStyle);
                                builder.OpenComponent<ResourceImage>(44);
                                builder.AddComponentParameter(45, "ResourceLink", additionalImage);
                                builder.AddComponentParameter(46, "CenterImage", true);
                                builder.AddComponentParameter(47, "ResourceSize", ResourceSize.File1024);
                                builder.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create(this, () => OnModalPreviewImage(index)));
                                builder.CloseComponent();
                                builder.CloseElement();
                            }
                        }

                        builder.CloseElement();
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(49, "div");
                    builder.AddAttribute(50, "class", "col-lg-5 offset-lg-1 ptl-product-right");
                    builder.OpenElement(51, "div");
                    builder.AddAttribute(52, "style", "width: 100%;");

                    builder.OpenElement(53, "div");
                    builder.AddAttribute(54, "class", "ptl-product-right d-flex flex-column order-1 order-sm-0");
                    // The inline style is either "margin-top: 50px;" or just ";".
                    builder.AddAttribute(55, "style", (AddTopMarginForOptionPart ? "margin-top: 50px" : "") + ";");
                    builder.OpenElement(56, "div");
                    builder.AddAttribute(57, "class", "ptl-product-right-name");
                    builder.OpenElement(58, "span");
                    builder.AddAttribute(59, "class", "ptl-product-right-name-text");
                    builder.AddContent(60, Product.Name);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.OpenElement(61, "div");
                    builder.AddAttribute(62, "class", "ptl-product-right-description");
                    builder.OpenElement(63, "span");
                    builder.AddAttribute(64, "class", "ptl-product-right-description-text");
                    // MarkupString writes ExtendedDescriptionHtml into the page as raw HTML
                    // without encoding.
                    builder.AddContent(65, new MarkupString(Product.ExtendedDescriptionHtml));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(66, "div");
                    builder.AddAttribute(67, "class", "ptl-product-right-similar");
                    // The variant picker appears only when there is more than one variant to
                    // choose from.
                    if (Variants?.Count > 1)
                    {
                        builder.OpenElement(68, "div");
                        builder.OpenElement(69, "div");
                        builder.AddAttribute(70, "class", "w-100 ptl-product-right-similar-title");
                        builder.OpenElement(71, "span");
                        builder.AddAttribute(72, "class", "ptl-product-right-similar-text");
                        builder.AddContent(73, Lng.ShopApp.ProductDetailsPage.SectionVariants);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.OpenElement(74, "div");
                        builder.AddAttribute(75, "class", "d-flex flex-column");
                        builder.AddAttribute(76, "style", "overflow-x: auto;");
                        builder.OpenElement(77, "div");
                        builder.AddAttribute(78, "class", "ptl-product-right-similar-variant");

                        // This check also passes the sales channel Uid, so the list drawn can be
                        // shorter than the list kept in Variants.
                        foreach (var variant in Variants.Where(x => x.Availability.IsAvailable(SessionService.SalesChannel.Uid, AppEnvironment.GetPtPlatform())))
                        {
                            bool isSelected = variant.Id == Product.Id;
                            builder.OpenElement(79, "div");
                            builder.AddAttribute(80, "class", "ptl-product-right-similar-variant-Photo ptl-product-right-similar-variant-Photo-" + (isSelected ? "selected" : "unselected"));
                            builder.OpenComponent<ProductSvgPrezenter>(81);
                            builder.AddComponentParameter(82, "Product", variant);
                            builder.AddComponentParameter(83, "HidePricePart", false);
                            builder.AddComponentParameter(84, "IsVariantView", true);
                            builder.AddComponentParameter(85, "CurrencySymbol", SessionService.Shop.CurrencySymbol);
                            // Every variant tile receives the same sum: the prices of the selected
                            // items of the current product's enabled options.
                            builder.AddComponentParameter(86, "OptionsPriceSum", Product.Options.Where(x => x.Enabled).Select(x => x.SelectedItem).Sum(x => x.Price));
                            builder.AddComponentParameter(87, "OnClick", EventCallback.Factory.Create(this, () => ChangeProductByVariant(variant)));
                            builder.CloseComponent();
                            builder.CloseElement();
                        }

                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();

                    // The options block is drawn only when at least one option is enabled. Its
                    // three callbacks pass the item and its option as a tuple to the handlers
                    // above.
                    if (Product.Options.Any(o => o.Enabled))
                    {
                        builder.OpenComponent<ProductOptionsPresenter>(88);
                        builder.AddComponentParameter(89, "Title", Lng.ShopApp.ProductDetailsPage.SectionCustomize);
                        builder.AddComponentParameter(90, "ShowPriceOnItem", true);
                        builder.AddComponentParameter(91, "Options", Product.Options);
                        builder.AddComponentParameter(92, "OnOptionItemClick", EventCallback.Factory.Create<(OptionItem, Option)>(this, args => OptionItemClick(args.Item1, args.Item2)));
                        builder.AddComponentParameter(93, "OnOptionItemMouseOver", EventCallback.Factory.Create<(OptionItem, Option)>(this, args => OptionItemMouseAction(args.Item1, args.Item2, true)));
                        builder.AddComponentParameter(94, "OnOptionItemMouseOut", EventCallback.Factory.Create<(OptionItem, Option)>(this, args => OptionItemMouseAction(args.Item1, args.Item2, false)));
                        builder.CloseComponent();
                    }

                    builder.OpenComponent<ProductPricesPresenter>(95);
                    builder.AddComponentParameter(96, "Title", Lng.ShopApp.ProductDetailsPage.SectionPrices);
                    builder.AddComponentParameter(97, "TabQuantity", Lng.ShopApp.ProductDetailsPage.TabHeaderProductsQuantity);
                    builder.AddComponentParameter(98, "TabPrice", Lng.ShopApp.ProductDetailsPage.TabHeaderProductsPrice);
                    builder.AddComponentParameter(99, "AdditionalBottomInfo", Lng.ShopApp.ProductDetailsPage.SectionPricesBottomInfo);
                    builder.AddComponentParameter(100, "PricePerPiece", Lng.ShopApp.ProductDetailsPage.PricePerPiece);
                    builder.AddComponentParameter(101, "PricePieces", Lng.ShopApp.ProductDetailsPage.PricePieces);
                    builder.AddComponentParameter(102, "PriceMore", Lng.ShopApp.ProductDetailsPage.PriceMore);
                    builder.AddComponentParameter(103, "Product", Product);
                    builder.CloseComponent();

                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();

                if (Product != null)
                {
                    builder.OpenElement(104, "div");
                    builder.AddAttribute(105, "class", "ptg-footer ");
                    builder.OpenElement(106, "div");
                    builder.AddAttribute(107, "class", "container-fluid container-md");
                    builder.AddAttribute(108, "style");
                    builder.OpenElement(109, "div");
                    builder.AddAttribute(110, "class", "row");
                    builder.OpenElement(111, "div");
                    builder.AddAttribute(112, "class", "col-12");
                    builder.OpenElement(113, "div");
                    builder.AddAttribute(114, "class", "d-flex justify-content-center");

                    // Products with no template or a photo-based editor get a single choose-photos
                    // button. NonPhotoEditor products get a quantity input with an add-to-basket
                    // button. Both buttons run OpenProductEditor, which branches by editor type.
                    if (Product.ProductTemplate == null || Product.ProductTemplate.EditorType != EditorTypes.NonPhotoEditor)
                    {
                        builder.OpenComponent<MpkButton>(115);
                        builder.AddComponentParameter(116, "Text", Lng.ShopApp.ProductDetailsPage.Button_ChoosePhotos ?? "");
                        builder.AddComponentParameter(117, "Class", "mx-1 mx-sm-3 mx-md-4 mx-xl-5");
                        builder.AddComponentParameter(118, "ButtonType", MpkButtonType.Primary);
                        builder.AddComponentParameter(119, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OpenProductEditor));
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenElement(120, "div");
                        builder.AddAttribute(121, "class", "d-flex flex-row mx-1 mx-sm-3 mx-md-4 mx-xl-5");
                        builder.OpenComponent<PtNumeric<int>>(122);
                        builder.AddComponentParameter(123, "Min", minQuantity);
                        builder.AddComponentParameter(124, "Value", ItemNonPhotoQuantity);
                        // Writes the input's value back into the field that OpenProductEditor
                        // reads for pricing and quantity.
                        builder.AddComponentParameter(125, "ValueChanged", EventCallback.Factory.Create<int>(this, value => ItemNonPhotoQuantity = value));
                        builder.CloseComponent();
                        builder.OpenComponent<MpkButton>(126);
                        builder.AddComponentParameter(127, "Text", Lng.ShopApp.ProductDetailsPage.Button_AddToBasket);
                        builder.AddComponentParameter(128, "Class", "d-flex align-items-center mx-1 mx-xl-3 ");
                        builder.AddComponentParameter(129, "ButtonType", MpkButtonType.Primary);
                        builder.AddComponentParameter(130, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OpenProductEditor));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();

                // Shown over the content while navigation to another page is underway.
                if (IsRedirecting)
                {
                    builder.OpenComponent<MpkSpinner>(131);
                    builder.AddComponentParameter(132, "Mode", MpkSpinner.Modes.Center);
                    builder.CloseComponent();
                }

                // The modal is always part of the content branch; whether it shows is controlled
                // by the two-way bound IsActive value.
                builder.OpenComponent<ProductPhotoPreviewModal>(133);
                builder.AddComponentParameter(134, "Product", Product);
                builder.AddComponentParameter(135, "AdditionalPreview", LastSelectedOptionPreview);
                builder.AddComponentParameter(136, "Index", ModalProductImagePreviewIndex);
                builder.AddComponentParameter(137, "OnClose", EventCallback.Factory.Create(this, OnModalPreviewImageClose));
                builder.AddComponentParameter(138, "IsActive", IsModalProductImagePreviewActive);
                builder.AddComponentParameter(139, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => IsModalProductImagePreviewActive = value));
                builder.CloseComponent();
                return;
            }

            // Without shop data nothing else can render, so a full-page spinner is shown.
            if (SessionService.Shop == null)
            {
                builder.OpenComponent<MpkSpinner>(140);
                builder.AddComponentParameter(141, "Mode", MpkSpinner.Modes.Full);
                builder.CloseComponent();
                return;
            }

            // The shop is loaded but the product is still refreshing or not yet initialized, so a
            // centered spinner is shown.
            builder.OpenComponent<MpkSpinner>(142);
            builder.AddComponentParameter(143, "Mode", MpkSpinner.Modes.Center);
            builder.CloseComponent();
        }
    }
}
