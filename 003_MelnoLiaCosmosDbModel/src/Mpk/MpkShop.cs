/*
 * Shop document stored in the CosmosDb Shops collection and partitioned by ShopNumber. It holds
 * shop settings, notification and delivery configuration, the category and product tree, and the
 * list of sales channels. After loading, RefreshLocalValues walks the tree to set parent links,
 * full links and directories, and points each channel back to the shop. SetFriendlyIds numbers
 * channels, products and categories once, keeping the next number in ProductsIdCounter. Lookup
 * helpers search the tree depth first, per-channel getters fall back to shop-level values when a
 * channel has no override, and RefreshProFeatures resets paid options for the standard edition.
 */
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Alvarix;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class MpkShop : CosmosDocument
{
    public bool PermissionDealerManageShop { get; set; } = true;

    /// <summary>
    /// This is primary key in CosmosDb Shops collection, therefore could not be changed once created (during migration)
    /// </summary>
    [JsonProperty(Order = -2)]
    public string ShopNumber { get; set; }

    public Guid PtAccountUId { get; set; }
    public string PtAccountNumber { get; set; }

    public string BaseShopNumber { get; set; }

    public Guid BaseShopUid { get; set; }

    public string StorageName { get; set; }

    public string Tag { get; set; }

    /// <summary>
    /// Next friendly id to hand out to a product or category. Zero means no ids have been assigned
    /// yet, which is the condition SetFriendlyIds checks before numbering.
    /// </summary>
    public int ProductsIdCounter { get; set; }

    public override string PartitionKey => ShopNumber;

    /// <summary>
    /// 2023.12.06 -> Używane w v2. Obecnie przechodzimy na Brand
    /// </summary>
    [Obsolete("2023.12.06 -> Używane w v2. Obecnie przechodzimy na Brand")]
    public int BrandID { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public MpkBrand Brand { get; set; }

    public bool PermissionDealerManageOrder { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public ShopVisibility ShopVisibility { get; set; }
    public Guid SubscriptionId { get; set; }

    [JsonProperty(Order = -1)]
    public bool IsPreview { get; set; }

    /// <summary>
    /// Preview mode overrides visibility: a previewed shop is never reported as under construction,
    /// even when its visibility is UnderConstruction.
    /// </summary>
    [JsonIgnore]
    public bool IsUnderConstruction => !IsPreview && ShopVisibility == ShopVisibility.UnderConstruction;

    public bool HasOwnerFullAccess { get; set; }
    public bool IsCustomerFromV2 { get; set; }

    public bool SubscriptionTransferred { get; set; }
    public ShopEmailNotifications NotificationShop { get; set; } = new();
    public CustomerEmailNotifications NotificationCustomer { get; set; } = new();
    public MpkOrderSmsNotificationShop NotificationSmsShop { get; set; } = new();
    public MpkOrderSmsNotificationCustomer NotificationSmsCustomer { get; set; } = new();
    public OrderRules OrderRules { get; set; } = new();
    public string OrderPattern { get; set; } = @"\<OrderNo>";
    public string DirectoryForOriginal { get; set; } = "Original";
    public string DirectoryForCropped { get; set; } = "Cropped";
    public string DirectoryForBordered { get; set; } = "Bordered";
    public string DirectoryForFullFrame { get; set; } = "FullFrame";
    public string DirectoryForLaboCrop { get; set; } = "ToCrop";
    public string ShopName { get; set; }
    public CompanyData Company { get; set; }
    public string InternalComments { get; set; }
    public string PromoMaterialsUrl { get; set; }
    public string CurrencySymbol { get; set; }
    public string CurrencyCode { get; set; }
    public string CurrencyFormat { get; set; }
    public string PercentFormat { get; set; }
    public string LanguageCode { get; set; }
    public decimal? VatRate { get; set; }
    public string ShopTermsAndConditionsUrl { get; set; }
    public string ShopTermsAndCondition { get; set; }
    public string ShopPrivacyPolicy { get; set; }
    public string InPostGeoWidgetAuthToken { get; set; }
    public bool WhiteLabeling { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public EnterProcessingStatus EnterProcessingStatus { get; set; }
    public EmailTemplate EmailTemplate { get; set; } = new();
    public bool UseCustomEmailServer { get; set; }
    public SmtpSettings CustomEmailSettings { get; set; } = new();
    public bool UseLogoInEmails { get; set; }
    public bool UseCustomDomain { get; set; }
    public string CustomDomainUrl { get; set; }

    [System.Obsolete]
    public int DaysKeptBeforeDownload { get; set; } = 7;

    [System.Obsolete]
    public int DaysKeptAfterDownload { get; set; } = 7;

    public int OrderStorageLifetimeInDays { get; set; } = 7;
    public bool EnableOrderStateManagement { get; set; }
    public bool EnableRecoveryNonFinalizedOrders { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public SingleFileSizeLimits SingleFileSizeLimit { get; set; }
    public ResourceLink Logo { get; set; }
    public ResourceLink LogoBackground { get; set; }
    public string LogoFirstLineText { get; set; }
    public string LogoSecondLineText { get; set; }
    public ResourceLink ShopBanner { get; set; }
    public ResourceLinks Banner { get; set; }
    public Link LinkWww { get; set; } = new();
    public Link LinkFacebook { get; set; } = new();
    public Link LinkYouTube { get; set; } = new();
    public Link LinkInstagram { get; set; } = new();
    public Link LinkTwitter { get; set; } = new();
    public Link LinkPinterest { get; set; } = new();
    public string LinkIconColor { get; set; } = "rgb(64, 64, 64)";
    public int LogoBackgroundBrightness { get; set; } = 100;
    public int LogoFirstLineSize { get; set; } = 60;
    public int LogoSecondLineSize { get; set; } = 40;
    private BanerText promoHeaderText;
    /// <summary>
    /// Created lazily with white text of size 20 when missing, so a document stored without this
    /// field still yields a usable header text.
    /// </summary>
    public BanerText PromoHeaderText { get => promoHeaderText ??= new BanerText { Color = "rgb(255, 255, 255)", Size = 20 }; set => promoHeaderText = value; }
    public ResourceLink PromoHeaderImage { get; set; }

    public string PromoHeaderBackgroundColor { get; set; } = "rgb(100, 149, 237)";

    public PaymentProviders PaymentProviders { get; set; } = new();

    public List<Delivery> DeliveryMethods { get; set; } = new();
    public ShopParcelSizes ShopParcelSizes { get; set; } = new();

    public List<Category> Categories { get; set; } = new();

    public List<Product> Products { get; set; } = new();

    public List<MpkProduct> PretendedToDelete { get; set; } = new();

    public List<SalesChannel> Channels { get; set; } = new();

    public bool PromoHeaderExist { get; set; }

    public string QrCodeValue { get; set; }

    public string QrCodeUrl { get; set; }

    /// <summary>
    /// Builds a new list on each read from the top-level categories and products only, sorted by
    /// OrderIndex. Nested items are not included. The sort is stable, so on equal indexes
    /// categories stay ahead of products.
    /// </summary>
    [JsonIgnore]
    [System.Xml.Serialization.XmlIgnore]
    public List<Item> CategoriesAndProducts
    {
        get
        {
            var items = new List<Item>();
            items.AddRange(Categories);
            items.AddRange(Products);
            return items.OrderBy(i => i.OrderIndex).ToList();
        }
    }

    /// <summary>
    /// A shop counts as multi-location when it has more than one channel, or when its single
    /// channel overrides any shop setting through one of its UseCustom flags. With no channels the
    /// result is false.
    /// </summary>
    [JsonIgnore] [XmlIgnore] 
    public bool IsMultiLocation
    {
        get
        {
            if (Channels.Count > 1)
                return true;

            var salesChannel = Channels.FirstOrDefault();
            if (salesChannel == null)
                return false;

            if (salesChannel.UseCustomEmailTemplate || salesChannel.UseCustomNotificationSmsToCustomer || salesChannel.UseCustomNotificationSmsToShop || salesChannel.UseCustomNotificationToCustomer ||
                salesChannel.UseCustomNotificationToShop || salesChannel.UseCustomOrderRules || salesChannel.UseCustomPaymentProviders || salesChannel.UseCustomSeller)
                return true;
            
            return false;
        }
    }

    /// <summary>
    /// Public instance properties of the shop, read once by reflection and reused by
    /// Link.GetActiveLinks and Link.GetShopLinks.
    /// </summary>
    [JsonIgnore]
    public static readonly System.Reflection.PropertyInfo[] ShopPropertyInfos = typeof(MpkShop).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

    /// <summary>
    /// Numbers a category's own products first, then gives each subcategory an id followed at once
    /// by its whole subtree, drawing every number from ProductsIdCounter.
    /// </summary>
    private void SetProductsIds(Category cat)
    {
        foreach (var product in cat.Products)
            product.FriendlyId = ProductsIdCounter++;

        foreach (var category in cat.Categories)
        {
            category.FriendlyId = ProductsIdCounter++;
            SetProductsIds(category);
        }
    }
    /// <summary>
    /// Assigns friendly ids only when ProductsIdCounter is still zero, and returns whether it did.
    /// Channels get 1, 2, 3 and so on in list order. Products and categories share one sequence
    /// starting at 1000: top-level products first, then each category and its subtree depth first.
    /// Example: two top-level products get 1000 and 1001, then a category with one product gets
    /// 1002 and its product gets 1003, leaving the counter at 1004.
    /// </summary>
    public bool SetFriendlyIds()
    {
        if (ProductsIdCounter == 0)
        {
            ProductsIdCounter = 1000;

            var i = 0;
            foreach (var ch in Channels)
                ch.FriendlyId = ++i;

            foreach (var product in Products)
                product.FriendlyId = ProductsIdCounter++;

            foreach (var category in Categories)
            {
                category.FriendlyId = ProductsIdCounter++;
                SetProductsIds(category);
            }

            return true;
        }
        return false;
    }
    /// <summary>
    /// Called with no argument for the root, then recursively with each category as src. It sets
    /// Parent on products and categories, which is null at top level, derives their full links and
    /// ParentDir from src, and asks categories to recompute presenter size modifiers. The channel
    /// country fill runs at every level, while the working hours default and the channel Parent
    /// link run only at the root.
    /// </summary>
    public void RefreshLocalValues(Category src = null)
    {
        foreach (var channel in Channels)
        {
            // Channels without countries take the seller's country, else the company's. The entry
            // itself is null when the chosen object has no country.
            if (channel.CountriesIsoCodes == null && (channel.Seller != null || Company != null))
            {
                channel.CountriesIsoCodes = new List<string>
                {
                    channel.Seller?.CountryIsoCode ?? Company?.CountryIsoCode // aktualnie nie ma pola kraj w salonie wiec trzeba sobie ustawić
                };
            }
        }

        foreach (var product in src == null ? Products : src.Products)
        {
            product.Parent = src;
            if (src != null)
            {
                product.NormalizedFullLink += ("/" + src.NormalizedLink + "/" + product.NormalizedLink).TextToUrl();
                // ParentDir is the parent's own ParentDir plus its name, with the leading slash
                // trimmed. For example, items under a top-level category "Prints" whose ParentDir
                // is empty or null get "Prints", and items one level deeper under "Matte" get
                // "Prints/Matte".
                product.ParentDir = (src?.ParentDir + "/" + src?.Name).TrimStart('/');
            }
        }

        foreach (var category in src == null ? Categories : src.Categories)
        {
            category.Parent = src;
            category.CalculatePresenterSizeModifiers();
            if (src != null)
            {
                category.NormalizedFullLink += ("/" + src.NormalizedLink + "/" + category.NormalizedLink).TextToUrl();
                category.ParentDir = (src?.ParentDir + "/" + src?.Name).TrimStart('/');
            }
            // Recursion happens after this category's ParentDir is set, because its children build
            // their own ParentDir from it.
            RefreshLocalValues(category);
            // Only top-level categories recompute the minimal price, and they do so after their
            // whole subtree has been refreshed.
            if (src == null)
                category.RefreshMinimalPrice();
        }


        if (src == null)
        {
            foreach (var channel in Channels)
            {
                // Channels stored without working hours get the default week from
                // WorkHours.CreateAllDays.
                if (channel.WorkingHours == null)
                    channel.WorkingHours = WorkHours.CreateAllDays();
                // Back-reference used by SalesChannel.ExternalName and InternalName. It is not
                // serialized, so this method must run after each load to restore it.
                channel.Parent = this;
            }
        }

    }
    /// <summary>
    /// Returns null, not an empty list, when no channel id is given. Methods without Availability
    /// are offered on every channel and platform; all others are filtered by their own IsAvailable
    /// check.
    /// </summary>
    public List<Delivery> GetAvailableDeliveryMethods(Guid? salesChanelId, Availability.Platform platform)
    {
        if (salesChanelId == null)
            return null;
        return DeliveryMethods.Where(d => d.Availability == null || d.Availability.IsAvailable(salesChanelId.Value, platform, false)).ToList();
    }
    /// <summary>
    /// Collects products that have a PreviewVersion, walking the tree depth first. Products at the
    /// given level come before those of its subcategories, and with no argument the walk starts at
    /// the shop root.
    /// </summary>
    public List<Product> GetProductsWithPreview(Category cat = null)
    {
        var products = new List<Product>();
        if (cat == null)
        {
            products.AddRange(Products.Where(p => p.PreviewVersion != null));
            foreach (var child in Categories)
                products.AddRange(GetProductsWithPreview(child));
        }
        else
        {
            products.AddRange(cat.Products.Where(p => p.PreviewVersion != null));
            foreach (var child in cat.Categories)
                products.AddRange(GetProductsWithPreview(child));
        }
        return products;
    }

    /// <summary>
    /// Depth-first search starting from the root or from the given category. It returns the first
    /// product with the id, or null when none matches.
    /// </summary>
    public Product GetProductById(Guid id, Category cat = null)
    {
        if (cat == null)
        {
            var res = Products.FirstOrDefault(p => p.Id == id);
            if (res != null)
                return res;
            foreach (var child in Categories)
            {
                res = GetProductById(id, child);
                if (res != null)
                    return res;
            }
        }
        else
        {
            var res = cat.Products.FirstOrDefault(p => p.Id == id);
            if (res != null)
                return res;
            foreach (var child in cat.Categories)
            {
                res = GetProductById(id, child);
                if (res != null)
                    return res;
            }
        }
        return null;
    }

    /// <summary>
    /// Without a channel id, or when the shop has at most one channel, this uses the shop's
    /// QrCodeUrl, or a default path built from ShopNumber when that is empty. With several channels
    /// and a matching FriendlyId, the channel's own QrCodeUrl wins; otherwise a default path that
    /// adds the channel's FriendlyId is used. An unknown id falls back to the shop.
    /// </summary>
    public string GetQrCodeUrl(int? salesChannelFriendlyId = null)
    {
        if (salesChannelFriendlyId == null)
        {
            if (!string.IsNullOrEmpty(QrCodeUrl))
                return QrCodeUrl;
            return $"https://shop-resources.example/{ShopNumber}-res/QrCode-{ShopNumber}.png";
        }

        if (Channels.Count > 1)
        {
            var channel = Channels.FirstOrDefault(x => x.FriendlyId == salesChannelFriendlyId);
            if (channel != null && Channels.Count > 1)
            {
                if (!string.IsNullOrEmpty(channel.QrCodeUrl))
                    return channel.QrCodeUrl;
                return $"https://shop-resources.example/{ShopNumber}-res/QrCode-{ShopNumber}-{channel.FriendlyId}.png";
            }

            if (!string.IsNullOrEmpty(QrCodeUrl))
                return QrCodeUrl;
            return $"https://shop-resources.example/{ShopNumber}-res/QrCode-{ShopNumber}.png";
        }

        if (!string.IsNullOrEmpty(QrCodeUrl))
            return QrCodeUrl;
        return $"https://shop-resources.example/{ShopNumber}-res/QrCode-{ShopNumber}.png";
    }

    /// <summary>
    /// The channel's default coupon is used only when the channel is found, has UseCustomOrderRules
    /// set and carries OrderRules. In every other case the shop-level OrderRules answers.
    /// </summary>
    public string GetDefaultCouponCode(Guid? channelUId)
    {
        if (channelUId.HasValue)
        {
            var saleChannel = Channels.FirstOrDefault(x => x.Uid == channelUId.Value);
            if(saleChannel != null && saleChannel.UseCustomOrderRules && saleChannel.OrderRules != null)
                return saleChannel.OrderRules.DefaultCouponCode;
        }
        
        return OrderRules.DefaultCouponCode;
    }

    /// <summary>
    /// Only the standard edition triggers DisableProFeatures; other editions leave the settings
    /// unchanged.
    /// </summary>
    public void RefreshProFeatures(PtSubscriptionTypeMpk subscription)
    {
        if (subscription == null) return; //W takim wypadku musimy poczekać na kasę żeby odświeżyć
        
        if (subscription.Edition == MpkEdition.Std)
            DisableProFeatures();
    }

    /// <summary>
    /// Resets paid options to standard values: a 50 MB file limit, no white labeling, no custom
    /// domain or custom email server, automatic move to processing, 7-day storage, and several
    /// order notifications switched off. Every parcel size of every delivery method is disabled
    /// with its price cleared, and parcel tier summing is turned off throughout the category tree.
    /// </summary>
    public void DisableProFeatures()
    {
        SingleFileSizeLimit = SingleFileSizeLimits.UpTo50Mb;
        WhiteLabeling = false;
        UseCustomDomain = false;
        EnterProcessingStatus = EnterProcessingStatus.AutoToProcessing;
        OrderStorageLifetimeInDays = 7;
        UseCustomEmailServer = false;
        NotificationShop.OrderDownloaded.Enabled = false;
        NotificationCustomer.OrderInProgress.Enabled = false;
        NotificationCustomer.OrderCompleted.Enabled = false;
        NotificationCustomer.OrderCancelled.Enabled = false;
        foreach (Delivery deliveryMethod in this.DeliveryMethods)
        {
            foreach (DeliveryParcelSize parcelSize in deliveryMethod.ParcelSizes.GetAsList())
            {
                parcelSize.Enabled = false;
                parcelSize.Price = null;    
            }
        }

        DisableCategoryProFeatures(Categories);
    }

    /// <summary>
    /// Recurses through subcategories; a null list ends that branch.
    /// </summary>
    public void DisableCategoryProFeatures(List<Category> categories)
    {
        if(categories == null)
            return;
        foreach (Category category in categories)
        {
            category.SummedQuantityParcelSizeTiers = false;
            DisableCategoryProFeatures(category.Categories);
        }
    }
}
