/*
 * Holds one LngEnum per enum display need, each pairing enum values with English display strings.
 * Most members are built from a tuple array of (value, text) pairs. A few use the parameterless
 * constructor, so this class supplies no default text for them. One enum can back several members
 * with different wording, as OrderStatus and DurationMonthsUpToEnum do here. Members share no
 * state and need no call order; all are set by their initializers when an EnumSection is
 * constructed, and public setters let any member be replaced as a whole afterwards.
 */
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using static MelnoLia.CosmosDb.Model.MelnoLia.Enums;

namespace MelnoLia.CosmosDb.Model.Texts;

/// <summary>
/// Enums display section
/// This is Translation language class, do not put LngIgnore on this class nor on member that we need to translate  to other languages
/// </summary>
public class EnumSection
{
    /// <summary>
    /// Unlike every other member, this is a public field rather than a property. Each text is a
    /// composite format string with two placeholders, {0} and {1}, filled by whoever formats it.
    /// Replacement texts must keep to indexes 0 and 1: a {2} makes string.Format throw
    /// FormatException when only two arguments are passed, and a dropped placeholder silently loses
    /// that value. Standard and OneTimeUser share the same wording; the other two types add their
    /// own prefix before the same placeholders.
    /// </summary>
    public LngEnum<MpkCoupon.CouponTypes> CouponTypeDiscounts = new(new (MpkCoupon.CouponTypes, string)[]
    {
        (MpkCoupon.CouponTypes.Standard, "Coupon -{0} {1}"),
        (MpkCoupon.CouponTypes.Sticky, "Your permanent discount! -{0} {1}"),
        (MpkCoupon.CouponTypes.FirstOrder, "Welcome coupon! -{0} {1}"),
        (MpkCoupon.CouponTypes.OneTimeUser, "Coupon -{0} {1}")
    });

    /// <summary>
    /// Only V2 and V3_0 are paired. V3_0 is shown simply as "v3", so the text does not mirror the
    /// member name.
    /// </summary>
    public LngEnum<NotificationsVersion> EmailShopNotificationVersion { get; set; } = new(new (NotificationsVersion, string)[]
    {
        (NotificationsVersion.V2, "v2"),
        (NotificationsVersion.V3_0, "v3"),
    });

    /// <summary>
    /// Built with no pairs, so EmailStatus values get no default wording from this section.
    /// </summary>
    public LngEnum<EmailStatus> EmailStatuses { get; set; } = new LngEnum<EmailStatus>();

    /// <summary>
    /// The tuple element names (type, value) are labels only. The array has the same
    /// (PaymentMethod, string)[] shape as the unnamed tuples used by the other members.
    /// </summary>
    public LngEnum<PaymentMethod> PaymentMethods { get; set; } = new LngEnum<PaymentMethod>(new (PaymentMethod type, string value)[]
    {
        (PaymentMethod.CollectOnDelivery, "Cash on delivery"),
        (PaymentMethod.Online, "Online Payment"),
        (PaymentMethod.PayOnPickup, "Pay on Pickup")
    });

    /// <summary>
    /// Empty like EmailStatuses; no PaymentStatus text is defined here.
    /// </summary>
    public LngEnum<PaymentStatus> PaymentStatuses { get; set; } = new LngEnum<PaymentStatus>();

    /// <summary>
    /// Six delivery methods, each with a customer-facing phrase. ElectronicDelivery is shortened to
    /// "eDelivery".
    /// </summary>
    public LngEnum<DeliveryMethod> DeliveryMethods { get; set; } = new LngEnum<DeliveryMethod>(new (DeliveryMethod, string)[]
    {
        (DeliveryMethod.Shipping, "Delivery to address"),
        (DeliveryMethod.InStorePickup, "In-Store Pickup"),
        (DeliveryMethod.ParcelPoint, "Pickup at parcel point"),
        (DeliveryMethod.RegionalDelivery, "Regional delivery"),
        (DeliveryMethod.ElectronicDelivery, "eDelivery"),
        (DeliveryMethod.InstantPrinting, "Instant printing")
    });

    /// <summary>
    /// NotDisplay reads as "Do not display", matching the Required/Optional wording of a form
    /// setting.
    /// </summary>
    public LngEnum<DeliveryOrderAccessibility> DeliveryOrderAccessibilities { get; set; } = new LngEnum<DeliveryOrderAccessibility>(new (DeliveryOrderAccessibility, string)[]
    {
        (DeliveryOrderAccessibility.Required, "Required"),
        (DeliveryOrderAccessibility.Optional, "Optional"),
        (DeliveryOrderAccessibility.NotDisplay, "Do not display"),
    });

    /// <summary>
    /// TransferStatus.Deleted is worded "Cleaned up", while StorageStatus.Deleted below reads
    /// "Files deleted". They are separate enums, so changing one text does not change the other.
    /// </summary>
    public LngEnum<TransferStatus> TransferStatuses { get; set; } = new LngEnum<TransferStatus>(new (TransferStatus, string)[]
    {
        (TransferStatus.Uploaded, "On server"),
        (TransferStatus.Deleted, "Cleaned up")
    });

    /// <summary>
    /// Six download states. The two partial states are told apart only by wording: "Partial
    /// failure" versus "Partially downloaded".
    /// </summary>
    public LngEnum<DownloadStatus> DownloadStatuses { get; set; } = new LngEnum<DownloadStatus>(new (DownloadStatus, string)[]
    {
        (DownloadStatus.Downloaded, "Downloaded"),
        (DownloadStatus.DownloadFailed, "Download Failed"),
        (DownloadStatus.NotDownloaded, "Not Downloaded"),
        (DownloadStatus.Downloading, "Downloading"),
        (DownloadStatus.PartiallyDownloadFailed, "Partial failure"),
        (DownloadStatus.PartiallyDownloaded, "Partially downloaded")
    });

    /// <summary>
    /// StorageStatus has two entries, both prefixed with "Files" to say what is on or off the
    /// server.
    /// </summary>
    public LngEnum<StorageStatus> StorageStatuses { get; set; } = new LngEnum<StorageStatus>(new (StorageStatus, string)[]
    {
        (StorageStatus.OnServer, "Files on server"),
        (StorageStatus.Deleted, "Files deleted")
    });

    /// <summary>
    /// Long labels for OrderStatus. Compare OrderStatusTabs below, which maps the same eight values
    /// with shorter or different words.
    /// </summary>
    public LngEnum<OrderStatus> OrderStatuses { get; set; } = new LngEnum<OrderStatus>(new (OrderStatus, string)[]
    {
        (OrderStatus.PendingPayment, "Pending payment"),
        (OrderStatus.Cancelled, "Cancelled"),
        (OrderStatus.Failed, "Failed"),
        (OrderStatus.Completed, "Completed"),
        (OrderStatus.Placed, "Placed"),
        (OrderStatus.Prepare, "Preparing"),
        (OrderStatus.Processing, "In Process"),
        (OrderStatus.RefundRequest, "Refund requested"),
    });

    /// <summary>
    /// Same OrderStatus values as OrderStatuses but with tab wording: PendingPayment becomes "Not
    /// paid" and Prepare becomes "Prepared" instead of "Preparing". Any new OrderStatus value needs
    /// an entry in both members.
    /// </summary>
    public LngEnum<OrderStatus> OrderStatusTabs { get; set; } = new LngEnum<OrderStatus>(new (OrderStatus, string)[]
    {
        (OrderStatus.PendingPayment, "Not paid"),
        (OrderStatus.Cancelled, "Cancelled"),
        (OrderStatus.Failed, "Failed"),
        (OrderStatus.Completed, "Completed"),
        (OrderStatus.Placed, "Placed"),
        (OrderStatus.Prepare, "Prepared"),
        (OrderStatus.Processing, "In Process"),
        (OrderStatus.RefundRequest, "Refund requested"),
    });

    /// <summary>
    /// Holds a single pair, so AccountType.MelnoLia is the only value with text here.
    /// </summary>
    public LngEnum<AccountType> AccountTypes { get; set; } = new LngEnum<AccountType>(new (AccountType, string)[]
    {
        (AccountType.MelnoLia, "MelnoLia")
    });

    /// <summary>
    /// Role names are shown unchanged. SuperAdmin keeps its compact spelling.
    /// </summary>
    public LngEnum<PtUserRole> PtUserRoles { get; set; } = new LngEnum<PtUserRole>(new (PtUserRole, string)[]
    {
        (PtUserRole.Owner, "Owner"),
        (PtUserRole.Administrator, "Administrator"),
        (PtUserRole.User, "User"),
        (PtUserRole.SuperAdmin, "SuperAdmin"),
    });

    /// <summary>
    /// Coupon states. FileExpired and TimeExpired share the word "Expired" and differ only by the
    /// note in parentheses, "usage" versus "time".
    /// </summary>
    public LngEnum<MpkCoupon.States> CouponStatesDisplay { get; set; } = new LngEnum<MpkCoupon.States>(new (MpkCoupon.States, string)[]
    {
        (MpkCoupon.States.Pending, "Pending"),
        (MpkCoupon.States.Active, "Active"),
        (MpkCoupon.States.FileExpired, "Expired (usage)"),
        (MpkCoupon.States.TimeExpired, "Expired (time)")
    });

    /// <summary>
    /// Four crop modes. Crop is the permissive option; the two Central… values are worded as forced
    /// cropping.
    /// </summary>
    public LngEnum<CropOptions> CropOptionsDisplay { get; set; } = new LngEnum<CropOptions>(new (CropOptions, string)[]
    {
        (CropOptions.Crop, "Allow cropping"),
        (CropOptions.CentralFixedCrop, "Forced central cropping"),
        (CropOptions.NoCrop, "No cropping"),
        (CropOptions.CentralLaboCrop, "Forced laboratory cropping"),
    });

    /// <summary>
    /// ReadyTimeMinutes.None is shown as "In stock" rather than as a duration. Every other value is
    /// a hand-written duration from 15 minutes up to 30 days, so these labels must be kept in step
    /// with the enum members by hand.
    /// </summary>
    public LngEnum<ReadyTimeMinutes> ReadyTimeMinutesDisplay { get; set; } = new LngEnum<ReadyTimeMinutes>(new (ReadyTimeMinutes, string)[]
    {
        (ReadyTimeMinutes.None, "In stock"),
        (ReadyTimeMinutes.FifteenMinutes, "15 minutes"),
        (ReadyTimeMinutes.ThirtyMinutes, "30 minutes"),
        (ReadyTimeMinutes.OneHour, "1 hour"),
        (ReadyTimeMinutes.ThreeHours, "3 hours"),
        (ReadyTimeMinutes.SixHours, "6 hours"),
        (ReadyTimeMinutes.TwelveHours, "12 hours"),
        (ReadyTimeMinutes.OneDay, "1 day"),
        (ReadyTimeMinutes.TwoDays, "2 days"),
        (ReadyTimeMinutes.ThreeDays, "3 days"),
        (ReadyTimeMinutes.FourDays, "4 days"),
        (ReadyTimeMinutes.FiveDays, "5 days"),
        (ReadyTimeMinutes.TenDays, "10 days"),
        (ReadyTimeMinutes.FourteenDays, "14 days"),
        (ReadyTimeMinutes.ThirtyDays, "30 days"),
    });

    /// <summary>
    /// Each output type is shown by the name of its target system. OutputType.Mpk is labelled
    /// "Directory" rather than by its member name.
    /// </summary>
    public LngEnum<OutputType> OutputTypeDisplay { get; set; } = new LngEnum<OutputType>(new (OutputType, string)[]
    {
        (OutputType.Mpk, "Directory"),
        (OutputType.Dls, "DryLab System"),
        (OutputType.Ms, "Fuji MS"),
        (OutputType.Epson, "Epson SureLab OrderController"),
        (OutputType.Noritsu, "Noritsu QSSPrint Green DryLab"),
    });

    /// <summary>
    /// Parameterless, so no default text for DlsRealizationType values.
    /// </summary>
    public LngEnum<DlsRealizationType> DlsRealizationTypesDisplay { get; set; } = new LngEnum<DlsRealizationType>();

    /// <summary>
    /// Parameterless, so no default text for DlsColorType values.
    /// </summary>
    public LngEnum<DlsColorType> DlsColorTypesDisplay { get; set; } = new LngEnum<DlsColorType>();

    /// <summary>
    /// Three-level Disabled/Optional/Required switch. CustomTextOption further down is a different
    /// enum with similar levels, worded "Not allowed" instead of "Disabled".
    /// </summary>
    public LngEnum<CustomTextAvailability> CustomTextAvailabilityDisplay { get; set; } = new LngEnum<CustomTextAvailability>(new (CustomTextAvailability, string)[]
    {
        (CustomTextAvailability.Disabled, "Disabled"),
        (CustomTextAvailability.Optional, "Optional"),
        (CustomTextAvailability.Required, "Required")
    });

    /// <summary>
    /// ReportTemplate Detailed and Simple use the same strings as the matching ReceiptTemplate
    /// entries below.
    /// </summary>
    public LngEnum<ReportTemplate> ReportTemplates { get; set; } = new LngEnum<ReportTemplate>(new (ReportTemplate, string)[]
    {
        (ReportTemplate.Detailed, "Detailed summary template"),
        (ReportTemplate.Simple, "Simple summary template")
    });

    /// <summary>
    /// Adds NoDetails ("Without details") to the two summary templates shared with ReportTemplates.
    /// </summary>
    public LngEnum<ReceiptTemplate> ReceiptTemplates { get; set; } = new LngEnum<ReceiptTemplate>(new (ReceiptTemplate, string)[]
    {
        (ReceiptTemplate.NoDetails, "Without details"),
        (ReceiptTemplate.Detailed, "Detailed summary template"),
        (ReceiptTemplate.Simple, "Simple summary template")
    });

    /// <summary>
    /// PhysicalShopDba is told apart from PhysicalShop only by the "under a custom brand" suffix.
    /// </summary>
    public LngEnum<LocationType> LocationTypes { get; set; } = new LngEnum<LocationType>(new (LocationType, string)[]
    {
        (LocationType.Internet, "Online shop"),
        (LocationType.PhysicalShop, "Brick-and-mortar shop"),
        (LocationType.PhysicalShopDba, "Brick-and-mortar shop under a custom brand"),
        (LocationType.Kiosk, "Photo Kiosk"),
    });

    /// <summary>
    /// Parameterless, so PaymentProviderState values get no default text here.
    /// </summary>
    public LngEnum<PaymentProviderState> PaymentProviderStates { get; set; } = new LngEnum<PaymentProviderState>();

    /// <summary>
    /// Eighteen provider types. Nearly all are shown under the provider's own name as written, some
    /// with a product suffix. WireTransfer is the only entry given a plain description, "Wire
    /// transfer".
    /// </summary>
    public LngEnum<PaymentProviderType> PaymentProviderTypes { get; set; } = new LngEnum<PaymentProviderType>(new (PaymentProviderType, string)[]
    {
        (PaymentProviderType.Comgate, "Comgate"),
        (PaymentProviderType.DotPay, "DotPay"),
        (PaymentProviderType.Klarna, "Klarna Checkout"),
        (PaymentProviderType.Mollie, "Mollie"),
        (PaymentProviderType.MultiSafepay, "MultiSafepay"),
        (PaymentProviderType.PayPal, "PayPal"),
        (PaymentProviderType.Paytrail, "Paytrail"),
        (PaymentProviderType.Przelewy24, "Przelewy24"),
        (PaymentProviderType.PayU, "PayU GPO"),
        (PaymentProviderType.PayNow, "Paynow"),
        (PaymentProviderType.Klix, "Klix"),
        (PaymentProviderType.WireTransfer, "Wire transfer"),
        (PaymentProviderType.Adyen, "Adyen"),
        (PaymentProviderType.Stripe, "Stripe"),
        (PaymentProviderType.VivaWallet, "VivaWallet"),
        (PaymentProviderType.IfThenPay, "IfThenPay"),
        (PaymentProviderType.MyPos, "MyPos"),
        (PaymentProviderType.SystemPay, "systempay"),
    });

    /// <summary>
    /// The member is named GroupTypeDisplay but maps CategoryType; both values are worded as kinds
    /// of group.
    /// </summary>
    public LngEnum<CategoryType> GroupTypeDisplay { get; set; } = new LngEnum<CategoryType>(new (CategoryType, string)[]
    {
        (CategoryType.ProductGroup, "Products group"),
        (CategoryType.VariantGroup, "Variants group")
    });

    /// <summary>
    /// The member name speaks of price locations, but the values are general ContainerLocation
    /// corners.
    /// </summary>
    public LngEnum<ContainerLocation> PriceLocationsDisplay { get; set; } = new LngEnum<ContainerLocation>(new (ContainerLocation, string)[]
    {
        (ContainerLocation.TopLeft, "Top left"),
        (ContainerLocation.TopRight, "Top right"),
        (ContainerLocation.BottomLeft, "Bottom left"),
        (ContainerLocation.BottomRight, "Bottom right")
    });

    /// <summary>
    /// Default is described as switching between Regular and Promo on its own. The other eight
    /// values are fixed tag styles, including seasonal ones.
    /// </summary>
    public LngEnum<PriceTagIconType> PriceTagIconTypeDisplay { get; set; } = new LngEnum<PriceTagIconType>(new (PriceTagIconType, string)[]
    {
        (PriceTagIconType.Default, "Regular/Promo (auto switching)"),
        (PriceTagIconType.Promo, "Promo"),
        (PriceTagIconType.Regular, "Regular"),
        (PriceTagIconType.New, "New"),
        (PriceTagIconType.Xmas, "Christmas"),
        (PriceTagIconType.Eastern, "Easter"),
        (PriceTagIconType.Vday, "Valentine's day"),
        (PriceTagIconType.Hot, "Hot"),
        (PriceTagIconType.Bestseller, "Bestseller"),
    });

    /// <summary>
    /// This property has the same name as System.DayOfWeek. Inside this class the bare name
    /// DayOfWeek in an expression therefore binds to the property, not the enum. Built with no
    /// pairs, so full day names get no default text here.
    /// </summary>
    public LngEnum<DayOfWeek> DayOfWeek { get; set; } = new LngEnum<DayOfWeek>();
    /// <summary>
    /// Values are written as System.DayOfWeek.X because plain DayOfWeek.X would resolve to the
    /// property above, and an instance member cannot be used in a field initializer. Entries start
    /// with Monday, while System.DayOfWeek numbers Sunday as 0.
    /// </summary>
    public LngEnum<DayOfWeek> ShortDayOfWeek { get; set; } = new LngEnum<DayOfWeek>(new (DayOfWeek, string)[]
    {
        (System.DayOfWeek.Monday, "Mon"),
        (System.DayOfWeek.Tuesday, "Tue"),
        (System.DayOfWeek.Wednesday, "Wen"),
        (System.DayOfWeek.Thursday, "Thu"),
        (System.DayOfWeek.Friday, "Fri"),
        (System.DayOfWeek.Saturday, "Sat"),
        (System.DayOfWeek.Sunday, "Sun")
    });

    /// <summary>
    /// The property EditorTypes hides the enum of the same name in expressions. Its values are
    /// therefore reached through the Mpk namespace, which resolves from this namespace to
    /// MelnoLia.CosmosDb.Model.Mpk.
    /// </summary>
    public LngEnum<EditorTypes> EditorTypes { get; set; } = new LngEnum<EditorTypes>(new (EditorTypes, string)[]
    {
        (Mpk.EditorTypes.PrintsEditor, "Multi-Photo selector"),
        (Mpk.EditorTypes.AdvanceEditor, "Visual editor"),
        (Mpk.EditorTypes.PrintPackEditor, "Pack-Photo selector"),
        (Mpk.EditorTypes.NonPhotoEditor, "Non-Photo")
    });

    /// <summary>
    /// Same naming clash as EditorTypes, hence Mpk.ItemModes. FixedQuantity is shown as
    /// "Predefined" and Free as "Customizable".
    /// </summary>
    public LngEnum<ItemModes> ItemModes { get; set; } = new LngEnum<ItemModes>(new (ItemModes, string)[]
    {
        (Mpk.ItemModes.FixedQuantity, "Predefined"),
        (Mpk.ItemModes.Free, "Customizable")
    });

    /// <summary>
    /// Qualified with Mpk for the same reason as the two members above, because the property shares
    /// its type's name.
    /// </summary>
    public LngEnum<CustomTextOption> CustomTextOption { get; set; } = new LngEnum<CustomTextOption>(new (CustomTextOption, string)[]
    {
        (Mpk.CustomTextOption.NotAllowed, "Not allowed"),
        (Mpk.CustomTextOption.Optional, "Optional"),
        (Mpk.CustomTextOption.Required, "Required")
    });

    /// <summary>
    /// Entries are grouped: a top-level kind such as Prints or Calendars comes first, followed by
    /// its underscore-named sub-kinds, and blank lines separate the groups. ProductKind.Select is
    /// shown as "(Select)", which reads as a prompt rather than a product. Within each group, an
    /// …Other sub-kind catches what the named sub-kinds do not cover.
    /// </summary>
    public LngEnum<ProductKind> ProductKindDisplay { get; set; } = new LngEnum<ProductKind>(new (ProductKind, string)[]
    {
        (ProductKind.Select, "(Select)"),
        (ProductKind.Prints, "Prints"),
        (ProductKind.Prints_Standard, "Standard Prints"),
        (ProductKind.Prints_LargeFormat, "Large Format Prints"),
        (ProductKind.Prints_Panorama, "Panorama Prints"),
        (ProductKind.Prints_Package, "Package Prints"),
        (ProductKind.Prints_InstaxPolaroidRetro, "Instax, Polaroid and Retro Prints"),
        (ProductKind.Prints_Other, "Other Prints"),

        (ProductKind.WallPrints, "Wall Prints"),
        (ProductKind.WallPrints_OnCanvas, "Photo Canvas"),
        (ProductKind.WallPrints_OnWood, "Photo on Wood"),
        (ProductKind.WallPrints_OnMetal, "Photo on Metal"),
        (ProductKind.WallPrints_OnAcrylic, "Photo on Acrylic"),
        (ProductKind.WallPrints_OnPCV, "Photo on PCV"),
        (ProductKind.WallPrints_PhotoBlock, "Photo Block"),
        (ProductKind.WallPrints_Other, "Other Wall Prints"),

        (ProductKind.Calendars, "Calendars"),
        (ProductKind.Calendars_WallCalendar, "Wall Calendar"),
        (ProductKind.Calendars_WallCalendar, "Wall Calendar"),
        (ProductKind.Calendars_DeskCalendar, "Desk Calendar"),
        (ProductKind.Calendars_AdventCalendar, "Advent Calendar"),
        (ProductKind.Calendars_Other, "Other Calendars"),

        (ProductKind.PhotoMugs, "Photo Mug"),
        (ProductKind.PhotoMugs_Ceramic, "Ceramic Mug"),
        (ProductKind.PhotoMugs_CeramicWithSpoon, "Ceramic Mug with Spoon"),
        (ProductKind.PhotoMugs_Magic, "Magic Mug"),
        (ProductKind.PhotoMugs_Thermal, "Thermal Mug"),
        (ProductKind.PhotoMugs_ChristmasThemed, "Christmas Themed Mug"),
        (ProductKind.PhotoMugs_Other, "Other Mugs"),

        (ProductKind.PhotoGifts, "Photo Gifts"),
        (ProductKind.PhotoGifts_Magnet, "Magnet"),
        (ProductKind.PhotoGifts_Cushion, "Cushion"),
        (ProductKind.PhotoGifts_Puzzle, "Puzzle"),
        (ProductKind.PhotoGifts_MousePad, "Mouse Pad"),
        (ProductKind.PhotoGifts_Coaster, "Coaster"),
        (ProductKind.PhotoGifts_StuffedAnimal, "Plush Toy"),
        (ProductKind.PhotoGifts_BagsAndWallet, "Bags and Wallets"),
        (ProductKind.PhotoGifts_PencilCase, "Pencil Case"),
        (ProductKind.PhotoGifts_PhoneCase, "Phone Case"),
        (ProductKind.PhotoGifts_KeyRing, "Key Rings"),
        (ProductKind.PhotoGifts_SnowGlobe, "Snow Globe"),
        (ProductKind.PhotoGifts_ChristmasThemed, "Christmas Themed Gifts"),
        (ProductKind.PhotoGifts_Other, "Other Gifts"),

        (ProductKind.Clothes, "Clothes"),
        (ProductKind.Clothes_T_Shirt, "T-Shirt"),
        (ProductKind.Clothes_Polo_Shirt, "Polo Shirt"),
        (ProductKind.Clothes_Sport_Shirt, "Sport Shirt"),
        (ProductKind.Clothes_BabyStuff, "Baby Stuff"),
        (ProductKind.Clothes_Apron, "Apron"),
        (ProductKind.Clothes_Other, "Other Clothes"),

        (ProductKind.PhotoBooks, "Photo Books"),
        (ProductKind.PhotoBooks_Classic, "Simple Photo Book"),
        (ProductKind.PhotoBooks_BindedPrints, "Binded Photos as Book"),

        (ProductKind.Others, "Others"),
        (ProductKind.Others_PhotoProduct, "Other Photo Products"),
        (ProductKind.Others_NonPhotoProduct, "Other Non-photo Products")
    });

    /// <summary>
    /// PhotoProcessing.Downloader is presented as "Automatic", the counterpart of Manual.
    /// </summary>
    public LngEnum<PhotoProcessing> PhotoProcessingDisplay { get; set; } = new LngEnum<PhotoProcessing>(new (PhotoProcessing, string)[]
    {
        (PhotoProcessing.Downloader, "Automatic"),
        (PhotoProcessing.Manual, "Manual")
    });

    /// <summary>
    /// Three border modes. WithBorder is explained as fixed, meaning the user cannot turn it off,
    /// and UserChoice as optional.
    /// </summary>
    public LngEnum<BorderMode> BorderModeDisplay { get; set; } = new LngEnum<BorderMode>(new (BorderMode, string)[]
    {
        (BorderMode.NoBorder, "Border is not allowed"),
        (BorderMode.WithBorder, "Fixed border (user cannot turn it off)"),
        (BorderMode.UserChoice, "Allow border (user's choice)")
    });

    /// <summary>
    /// Parameterless, so no default PresenterMode text.
    /// </summary>
    public LngEnum<PresenterMode> PresenterModesDisplay { get; set; } = new LngEnum<PresenterMode>();

    /// <summary>
    /// Both disabled states begin with "Disabled - " and then give the reason: an expired
    /// subscription or an unpaid bill.
    /// </summary>
    public LngEnum<ShopState> ShopStateDisplay { get; set; } = new LngEnum<ShopState>(new (ShopState, string)[]
    {
        (ShopState.Active, "Active"),
        (ShopState.Disabled_DueSubsExpiration, "Disabled - Subscription expired"),
        (ShopState.Disabled_DueUnpaidBills, "Disabled - Unpaid bill")
    });

    /// <summary>
    /// ShopVisibility.NonPublic is shown as "Private".
    /// </summary>
    public LngEnum<ShopVisibility> ShopVisibilityDisplay { get; set; } = new LngEnum<ShopVisibility>(new (ShopVisibility, string)[]
    {
        (ShopVisibility.UnderConstruction, "Under construction"),
        (ShopVisibility.NonPublic, "Private"),
        (ShopVisibility.Public, "Public")
    });

    /// <summary>
    /// Parameterless, so no default ShopEdition text.
    /// </summary>
    public LngEnum<ShopEdition> ShopEditionsDisplay { get; set; } = new LngEnum<ShopEdition>();

    /// <summary>
    /// Each option says when an order moves to the "In Process" status. That phrase matches the
    /// OrderStatus.Processing label in OrderStatuses and OrderStatusTabs, so renaming it in one
    /// place makes screens disagree.
    /// </summary>
    public LngEnum<EnterProcessingStatus> EnterProcessingStatusDisplay { get; set; } = new LngEnum<EnterProcessingStatus>(new (EnterProcessingStatus, string)[]
    {
        (EnterProcessingStatus.AutoToProcessing, "Switch to the In Process status automatically"),
        (EnterProcessingStatus.DownloadAsProcessingTrigger, "Switch to the In Process status after downloading files"),
        (EnterProcessingStatus.ManualTriggering, "Switch to the In Process status manually (via an order management)")
    });

    /// <summary>
    /// Labels use the usual names for SMTP transport security: none, STARTTLS upgrade, or SSL/TLS
    /// from the start.
    /// </summary>
    public LngEnum<SmtpConnectionSecurity> SmtpConnectionSecurityDisplay { get; set; } = new LngEnum<SmtpConnectionSecurity>(new (SmtpConnectionSecurity, string)[]
    {
        (SmtpConnectionSecurity.None, "None"),
        (SmtpConnectionSecurity.StartTls, "STARTTLS"),
        (SmtpConnectionSecurity.SslTls, "SSL/TLS")
    });

    /// <summary>
    /// Three SMTP authentication choices. The Ntml member is shown in upper case, as written in the
    /// enum.
    /// </summary>
    public LngEnum<SmtpAuthenticationMethod> SmtpAuthenticationMethodDisplay { get; set; } = new LngEnum<SmtpAuthenticationMethod>(new (SmtpAuthenticationMethod, string)[]
    {
        (SmtpAuthenticationMethod.NormalPassword, "Normal password"),
        (SmtpAuthenticationMethod.EncryptedPassword, "Encrypted password"),
        (SmtpAuthenticationMethod.Ntml, "NTML")
    });

    /// <summary>
    /// Nested enum of MpkCounter, built with no pairs.
    /// </summary>
    public LngEnum<MpkCounter.CounterOwner> CounterOwnersDisplay { get; set; } = new LngEnum<MpkCounter.CounterOwner>();

    /// <summary>
    /// Nested enum of MpkCounter, also built with no pairs.
    /// </summary>
    public LngEnum<MpkCounter.CounterKind> CounterKindsDisplay { get; set; } = new LngEnum<MpkCounter.CounterKind>();

    /// <summary>
    /// FullFrameAsDefault both allows full frame and preselects it; FullFrame only allows it.
    /// </summary>
    public LngEnum<FullFrameOptions> FullFrameOptionsDisplay { get; set; } = new LngEnum<FullFrameOptions>(new (FullFrameOptions, string)[]
    {
        (FullFrameOptions.FullFrame, "Allow Full frame (user's choice)"),
        (FullFrameOptions.FullFrameAsDefault, "Allow Full frame and set it as default"),
        (FullFrameOptions.NotAllowed, "Full frame not allowed"),
    });

    /// <summary>
    /// The only member in this class marked LngIgnore, so it is the exception to the translation
    /// rule in the class summary. Its two texts are solution names.
    /// </summary>
    [LngIgnore]
    public LngEnum<SolutionCodes> SolutionCodesDisplay { get; set; } = new LngEnum<SolutionCodes>(new (SolutionCodes, string)[]
    {
        (SolutionCodes.MPK, "Mpk"),
        (SolutionCodes.Lanralin, "Lanralin"),
    });

    /// <summary>
    /// ExpiredDuDate and ExpiredDuFile are told apart by the cause of expiry: a date, or billing
    /// files.
    /// </summary>
    public LngEnum<PtSubscriptionState> SubscriptionStateDisplay { get; set; } = new LngEnum<PtSubscriptionState>(new (PtSubscriptionState, string)[]
    {
            (PtSubscriptionState.Active, "Active"),
            (PtSubscriptionState.Locked, "Locked"),
            (PtSubscriptionState.ExpiredDuDate, "Expired Due to Date"),
            (PtSubscriptionState.ExpiredDuFile, "Expired Due to Billing Files"),
    });

    /// <summary>
    /// Two editions, each labelled as a feature set.
    /// </summary>
    public LngEnum<MpkEdition> MpkEditionDisplay { get; set; } = new LngEnum<MpkEdition>(new (MpkEdition, string)[]
    {
            (MpkEdition.Std, "Std features"),
            (MpkEdition.Pro, "Pro features")
    });

    /// <summary>
    /// Four billing payment states, shown with their plain names.
    /// </summary>
    public LngEnum<BillingPaymentStatus> BillingPaymentStatusDisplay { get; set; } = new LngEnum<BillingPaymentStatus>(new (BillingPaymentStatus, string)[]
    {
            (BillingPaymentStatus.Paid, "Paid"),
            (BillingPaymentStatus.Cancelled, "Cancelled"),
            (BillingPaymentStatus.NotPaid, "Not paid"),
            (BillingPaymentStatus.Overdue, "Overdue"),
    });

    /// <summary>
    /// Paired with DurationMonthsEnumDisplay below. Both map the same six DurationMonthsUpToEnum
    /// values, and this one adds the "Up to" prefix.
    /// </summary>
    public LngEnum<DurationMonthsUpToEnum> DurationMonthsUpToEnumDisplay { get; set; } = new LngEnum<DurationMonthsUpToEnum>(new (DurationMonthsUpToEnum, string)[]
    {
        (DurationMonthsUpToEnum.upToOneMonth, "Up to 1 month"),
        (DurationMonthsUpToEnum.upToThreeMonths, "Up to 3 months"),
        (DurationMonthsUpToEnum.upToSixMonths, "Up to 6 months"),
        (DurationMonthsUpToEnum.upToTwelveMonths, "Up to 12 months"),
        (DurationMonthsUpToEnum.upToTwentyFourMonths, "Up to 24 months"),
        (DurationMonthsUpToEnum.upToThirtySixMonths, "Up to 36 months")

    });

    /// <summary>
    /// Same enum as the member above but without "Up to". A new DurationMonthsUpToEnum value needs
    /// a pair in both members.
    /// </summary>
    public LngEnum<DurationMonthsUpToEnum> DurationMonthsEnumDisplay { get; set; } = new LngEnum<DurationMonthsUpToEnum>(new (DurationMonthsUpToEnum, string)[]
    {
        (DurationMonthsUpToEnum.upToOneMonth, "1 month"),
        (DurationMonthsUpToEnum.upToThreeMonths, "3 months"),
        (DurationMonthsUpToEnum.upToSixMonths, "6 months"),
        (DurationMonthsUpToEnum.upToTwelveMonths, "12 months"),
        (DurationMonthsUpToEnum.upToTwentyFourMonths, "24 months"),
        (DurationMonthsUpToEnum.upToThirtySixMonths, "36 months")
    });

    /// <summary>
    /// Counts from 1 to 10 locations are spelled out one by one. More covers anything above ten.
    /// </summary>
    public LngEnum<LocationQuantityEnum> LocationQuantityEnumDisplay { get; set; } = new LngEnum<LocationQuantityEnum>(new (LocationQuantityEnum, string)[]
    {
        (LocationQuantityEnum.OneLocation, "1 location"),
        (LocationQuantityEnum.TwoLocations, "2 locations"),
        (LocationQuantityEnum.ThreeLocations, "3 locations"),
        (LocationQuantityEnum.FourLocations, "4 locations"),
        (LocationQuantityEnum.FiveLocations, "5 locations"),
        (LocationQuantityEnum.SixLocations, "6 locations"),
        (LocationQuantityEnum.SevenLocations, "7 locations"),
        (LocationQuantityEnum.EightLocations, "8 locations"),
        (LocationQuantityEnum.NineLocations, "9 locations"),
        (LocationQuantityEnum.TenLocations, "10 locations"),
        (LocationQuantityEnum.More, "More than 10 locations"),
    });

    /// <summary>
    /// Demo and Test are shown in upper case. Trial is shown as "Free Trial".
    /// </summary>
    public LngEnum<PtSubscriptionKind> PtSubscriptionKindDisplay { get; set; } = new LngEnum<PtSubscriptionKind>(new (PtSubscriptionKind, string)[]
    {
        (PtSubscriptionKind.Trial, "Free Trial"),
        (PtSubscriptionKind.Demo, "DEMO"),
        (PtSubscriptionKind.Test, "TEST"),
        (PtSubscriptionKind.Commercial, "Commercial"),
    });

    /// <summary>
    /// Two address kinds, private and company.
    /// </summary>
    public LngEnum<AddressType> AddressTypes { get; set; } = new LngEnum<AddressType>(new (AddressType, string)[]
    {
        (AddressType.Private, "Private"),
        (AddressType.Company, "Company")
    });

    /// <summary>
    /// The property shares its type's name. It holds no pairs, so no qualified enum values are
    /// needed.
    /// </summary>
    public LngEnum<ChannelSortingTypes> ChannelSortingTypes { get; set; } = new LngEnum<ChannelSortingTypes>();

    /// <summary>
    /// Qualified with Mpk because the property hides the enum name. The names map to quality
    /// levels: ToLowRes is "Low", Warning is "Medium" and OK is "High".
    /// </summary>
    public LngEnum<PhotoDpiQuality> PhotoDpiQuality { get; set; } = new LngEnum<PhotoDpiQuality>(new (PhotoDpiQuality, string)[]
    {
        (Mpk.PhotoDpiQuality.ToLowRes, "Low quality"),
        (Mpk.PhotoDpiQuality.Warning, "Medium quality"),
        (Mpk.PhotoDpiQuality.OK, "High quality"),
    });
    /// <summary>
    /// EUDynamicVAT_OSS is shown as "EU Dynamic VAT (OSS)".
    /// </summary>
    public LngEnum<VatTypes> VatTypesDisplay { get; set; } = new LngEnum<VatTypes>(new (VatTypes, string)[]
    {
        (VatTypes.VAT, "VAT"),
        (VatTypes.EUDynamicVAT_OSS, "EU Dynamic VAT (OSS)"),
        (VatTypes.NoVAT, "No VAT")
    });

    /// <summary>
    /// Promo audience. NewAndComeback is worded as the union of New and Comeback, and All as
    /// "Everyone".
    /// </summary>
    public LngEnum<PromoTypes> PromoTypesDisplay { get; set; } = new LngEnum<PromoTypes>(new (PromoTypes, string)[]
    {
        (PromoTypes.None, "None"),
        (PromoTypes.New, "New Subscription"),
        (PromoTypes.Comeback, "Expired Subscription"),
        (PromoTypes.NewAndComeback, "New or Expired Subscription"),
        (PromoTypes.All, "Everyone")
    });

    /// <summary>
    /// Expiry thresholds from one month up. twentyFourMonthOrMore is worded in years, "Two years or
    /// later", unlike the others.
    /// </summary>
    public LngEnum<ExpiredMonthOrMoreEnum> ExpiredMonthOrMoreDisplay { get; set; } = new LngEnum<ExpiredMonthOrMoreEnum>(new (ExpiredMonthOrMoreEnum, string)[]
    {
        (ExpiredMonthOrMoreEnum.oneMonthOrMore, "One month or later"),
        (ExpiredMonthOrMoreEnum.twoMonthOrMore, "Two months or later"),
        (ExpiredMonthOrMoreEnum.threeMonthOrMore, "Three months or later"),
        (ExpiredMonthOrMoreEnum.sixMonthOrMore, "Six months or later"),
        (ExpiredMonthOrMoreEnum.twelveMonthOrMore, "Twelve months or later"),
        (ExpiredMonthOrMoreEnum.twentyFourMonthOrMore, "Two years or later"),
    });

    /// <summary>
    /// Five per-file upload caps from 50 to 150 MB, each worded "N MB/file".
    /// </summary>
    public LngEnum<SingleFileSizeLimits> SingleFileSizeLimitsDisplay { get; set; } = new LngEnum<SingleFileSizeLimits>(new (SingleFileSizeLimits, string)[]
    {
        (SingleFileSizeLimits.UpTo50Mb, "50 MB/file"),
        (SingleFileSizeLimits.UpTo75Mb, "75 MB/file"),
        (SingleFileSizeLimits.UpTo100Mb, "100 MB/file"),
        (SingleFileSizeLimits.UpTo125Mb, "125 MB/file"),
        (SingleFileSizeLimits.UpTo150Mb, "150 MB/file"),
    });

    /// <summary>
    /// Parameterless, so no default ThemeColors text.
    /// </summary>
    public LngEnum<ThemeColors> ThemeColorsDisplay { get; set; } = new LngEnum<ThemeColors>();


    /// <summary>
    /// Parameterless, so no default PtPlanMode text.
    /// </summary>
    public LngEnum<PtPlanMode> PtPlanModeDisplay { get; set; } = new LngEnum<PtPlanMode>();
}
