/*
 * Enums for the photo-kiosk domain: printers, products, orders, payments, delivery, resources,
 * cropping, colour handling, shops and messaging. Many are spaced by 10 or grouped by thousand so
 * that values can be inserted without renumbering. Obsolete members keep their numbers so that
 * stored values still read. Some enums have no explicit values, so their numbers depend on member
 * order.
 */
using System;
using System.Dynamic;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public enum Crop
    {
        None = 0,
        Crop = 1,
        FullFrame = 2
    }

    public enum EnterProcessingStatus
    {
        AutoToProcessing = 00,                  // Automatyczne przejście do przetwarzania komputerowego
        DownloadAsProcessingTrigger = 1,
        ManualTriggering = 2,                   // Ręczny trigger komputerowego przetwarzania
    }

    public enum RequestedAction
    {
        None = 0,
        Lock = 1,
        Unlock = 2,
        Restart = 3,
        ShutDown = 4,
        ClearStats = 5,
        ClearError = 6,
        CloseApp = 7,

    }

    /// <summary>
    /// Values step by 10. The obsolete members keep 20, 40, 70 and 80 so that stored records with
    /// those numbers still read.
    /// </summary>
    public enum TransferStatus
    {
        None = 10,

        [Obsolete] Uploading = 20,

        Uploaded = 30,

        [Obsolete] Downloading = 40,

        Downloaded = 50,

        Deleted = 60,

        [Obsolete] UploadCancelled = 70,

        [Obsolete] UploadFailed = 80,

        DownloadFailed = 90,
    }

    /// <summary>
    /// Local - Urządzenie podłączone lokalnie - umożliwia drukowanie i pobieranie,
    /// Network - Urządzenie podłaczone w sieci - umożliwia tylko pobieranie,
    /// LocalOrNetwork - Połaczenie lokalne lub w sieci
    /// </summary>
    [Flags]
    public enum ConnectionTypes
    {
        Local= 1, 
        Network = 2,
        LocalOrNetwork = Local | Network,
    }

    public enum EditorTypes
    {
        PrintsEditor = 0,
        PrintPackEditor = 1,
        AdvanceEditor = 2,
        NonPhotoEditor = 3,
    }

    /// <summary>
    /// PrinterModel prefixes such as Citizen_ and DNP_ correspond to these brands, but no code here
    /// links a model to its brand.
    /// </summary>
    public enum PrinterBrand
    {
        Other = 0,
        MelnoLia = 1,

        Citizen = 2,
        /// <summary>
        /// Dai Nippon Printing DNP
        /// </summary>
        DNP = 3,
        FUJIFILM = 4,
        EPSON = 5,
    }

    public enum PrinterModel
    {
        Other = 0,
        MelnoLia_Test = 1,

        Citizen_CX02 = 2,
        Citizen_CX02W = 3,
        Citizen_CX = 4,
        Citizen_CXW = 5,
        Citizen_CY = 6,
        Citizen_OP900II = 7,
        Citizen_CZ01 = 8,

        /// <summary>
        /// Dai Nippon Printing DNP
        /// </summary>
        DNP_DS40 = 9,
        DNP_DS80 = 10,
        DNP_DS620 = 11,
        DNP_DS820 = 12,
        DNP_RX1 = 13,
        /// <summary>
        /// DP_QW410 through DRYLAB continue the numbering without a brand prefix.
        /// </summary>
        DP_QW410 = 14, //High speed Wireless Printer QW410
        DE100 = 15,
        DX100 = 16,
        DX100EX = 17,
        SL700 = 18,
        SL700EX = 19,
        SLD800 = 20,
        VIRTUAL_GENERIC = 21,
        VIRTUAL_FILE = 22,
        FUJI_MS_FILE = 23,
        DRYLAB = 24,
    }

    public enum PlatformSource
    {
        MobileV2 = 00,
        Web = 1,
    }

    /// <summary>
    /// Advanced is 0, so an unset value reads as Advanced.
    /// </summary>
    public enum PresenterMode
    {
        Advanced = 00,                  // Normalny
        Simple = 1,                     // Scianka Wywołań
    }

    /// <summary>
    /// Values are spaced by 10; Any is 0 and is the default.
    /// </summary>
    public enum ProductDelivery
    {
        Any = 00,
        ParcelSize = 10,
        Electronic = 20,
        Terminal = 30,
        Thickness = 40,
    }

    /// <summary>
    /// Groups are multiples of 1000 up to PhotoBooks, and the subtypes of a group add steps of 10
    /// within the same thousand; for example, 2030 / 1000 * 1000 gives 2000, WallPrints. Each Other
    /// subtype ends in 999.
    /// </summary>
    public enum ProductKind
    {
        Select = 0,
        Prints = 1000, 
        Prints_Standard = 1010, 
        Prints_LargeFormat = 1020, 
        Prints_Panorama = 1030,
        Prints_Package = 1040,
        Prints_InstaxPolaroidRetro = 1050,
        Prints_Other = 1999,

        WallPrints = 2000, 
        WallPrints_OnCanvas = 2010, 
        WallPrints_OnWood = 2020,
        WallPrints_OnMetal = 2030,
        WallPrints_OnAcrylic = 2040,
        WallPrints_OnPCV = 2050,
        WallPrints_PhotoBlock = 2060,
        WallPrints_Other = 2999,
        
        Calendars = 3000, 
        Calendars_WallCalendar = 3010, 
        Calendars_DeskCalendar = 3020, 
        Calendars_AdventCalendar = 3030,
        Calendars_Other = 3999,
        
        PhotoMugs = 4000, 
        PhotoMugs_Ceramic = 4010,
        PhotoMugs_CeramicWithSpoon = 4020, 
        PhotoMugs_Magic = 4030, 
        PhotoMugs_Thermal = 4040,
        PhotoMugs_ChristmasThemed = 4050,
        PhotoMugs_Other = 4999,

        PhotoGifts = 5000, 
        PhotoGifts_Magnet = 5010, 
        PhotoGifts_Cushion = 5020,
        PhotoGifts_Puzzle = 5030, 
        PhotoGifts_MousePad = 5040, 
        PhotoGifts_Coaster = 5050,
        PhotoGifts_StuffedAnimal = 5060,
        PhotoGifts_BagsAndWallet = 5070,
        PhotoGifts_PencilCase = 5080,
        PhotoGifts_PhoneCase = 5090,
        PhotoGifts_KeyRing = 5100,
        PhotoGifts_SnowGlobe = 5110,
        PhotoGifts_ChristmasThemed = 5120,
        PhotoGifts_Other = 5999,

        /// <summary>
        /// 6050 is skipped; Clothes_Apron is 6060.
        /// </summary>
        Clothes = 6000,
        Clothes_T_Shirt = 6010, // Koszulki
        Clothes_Polo_Shirt = 6020,
        Clothes_Sport_Shirt = 6030,
        Clothes_BabyStuff = 6040,
        Clothes_Apron = 6060,
        Clothes_Other = 6999,
        
        PhotoBooks = 7000,
        PhotoBooks_Classic = 7010,
        PhotoBooks_BindedPrints = 7020,

        /// <summary>
        /// Others starts a group at 1000000, and Card, 1000030, falls inside that range.
        /// </summary>
        Others = 1000000,
        Others_PhotoProduct = 1000010,
        Others_NonPhotoProduct = 1000020,
        Card = 1000030,
    }

    /// <summary>
    /// Each value is a number of minutes, so casting to int feeds TimeSpan.FromMinutes directly;
    /// OneDay is 24 × 60 = 1440.
    /// </summary>
    public enum ReadyTimeMinutes
    {
        None = 0,
        FifteenMinutes = 15,
        ThirtyMinutes = 30,
        OneHour = 60,
        ThreeHours = 180,
        SixHours = 360,
        TwelveHours = 720,
        OneDay = 1440,
        TwoDays = 2880,
        ThreeDays = 4320,
        FourDays = 5760,
        FiveDays = 7200,
        TenDays = 14400,
        FourteenDays = 20160,
        ThirtyDays = 43200,
    }

    /// <summary>
    /// Simple and Detailed have different numbers here (1, 0) than in ReceiptTemplate (1, 2), so
    /// conversion must go by name.
    /// </summary>
    [Obsolete("2023.02.27 Przestajemy używać tego enum'a. Zostawiamy tylko dla kompatybilności z MPKv2. Obecnie stosujemy: 'ReceiptTemplate'")]
    public enum ReportTemplate
    {
        Detailed = 0,
        Simple = 1,
    }

    public enum ReceiptTemplate
    {
        NoDetails = 0,
        Simple = 1,
        Detailed = 2,
        Default = 3,
    }

    public enum ResourceAffiliation
    {
        Shared = 0,
        Custom = 1,
    }

    public enum ResourceType
    {
        Image = 0,
        Template = 1,
        Mask = 2,
    }

    public enum ResourceSharedVersion
    {
        V2 = 0,
        V3 = 1,
    }

    /// <summary>
    /// Each value except FileOriginal, which is 0, equals the number in its name.
    /// </summary>
    public enum ResourceSize
    {
        FileOriginal = 0,
        File128 = 128,
        File256 = 256,
        File512 = 512,
        File1024 = 1024,
        File2048 = 2048,
    };

    public enum StorageType
    {
        Cloud = 0,
        OwnFtp = 1,
        LocalFtp = 2,
        LOCAL = 3,
    };

    public enum StorageStatus
    {
        OnServer = 0,
        Deleted = 1
    };

    /// <summary>
    /// Values step by 10, except Placed, which is 25 and sits between PendingPayment and
    /// Processing.
    /// </summary>
    public enum OrderStatus
    {
        Prepare = 10,
        PendingPayment = 20,
        Placed = 25,
        Processing = 30,
        RefundRequest = 40,
        Completed = 50,
        Cancelled = 60,
        Failed = 80,
    }

    /// <summary>
    /// Values step by 10 from 10 to 130; none is 0, so an unset field holds a number outside the
    /// enum.
    /// </summary>
    public enum PaymentStatus
    {
        NotPaid = 10,
        Pending = 20,
        Paid = 30,
        Chargeback = 40,
        Failed = 50,
        Cancelled = 60,
        Error = 70,
        Refused = 80,
        Rejected = 90,
        Success = 100,
        WebOrigin = 110,
        Completed = 120,
        Refunded = 130,
    }

    public enum NotificationType
    {
        NoContent = 0,
        Simple = 1,
        Detailed = 2
    }

    public enum MediaType
    {
        BuildIn = 0,
        Custom = 1
    }

    public enum LayoutType
    {
        FitToPage = 0,
        Custom = 1             // procent wypełnienia papieru   
    }

    public enum LayoutLocationTypes
    {
        Center = 0,
        LeftTopCorner = 1,      // top-left corner
    }

    public enum ContainerLocation
    {
        None = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 3,
        BottomRight = 4,
    }

    /// <summary>
    /// Border's two values match the first two of BorderMode, so a cast from Border to BorderMode
    /// keeps its meaning.
    /// </summary>
    public enum Border
    {
        NoBorder = 0,
        WithBorder = 1,
    }

    public enum BorderMode
    {
        NoBorder = 0,
        WithBorder = 1,
        UserChoice = 2
    }

    /// <summary>
    /// The numbering matches DlsColorType: 0 for none or colour, 1 for black and white, 2 for
    /// sepia.
    /// </summary>
    public enum Effect
    {
        None = 0,
        BlackAndWhite = 1,
        Sepia = 2,
    };

    public enum MpkAppUserOperationType
    {
        Data = 0,
        Consent = 1,
        Anonymization = 2,
        Other = 3
    }

    /// <summary>
    /// States 2–6 describe upload steps and 7–11 their errors. States 12–15 follow after a blank
    /// line.
    /// </summary>
    public enum OrderResourcePhotoStates
    {
        OnServer = 0,
        OnStorage = 1,
        UploadPrepare = 2,
        UploadThumbnail = 3,
        UploadServerProcessing = 4,
        UploadStorage = 5,
        SuccessUploadThumbnail = 6,
        ErrorGeneral = 7,
        ErrorCropper = 8,
        ErrorUploadThumbnail = 9,
        ErrorUploadServerProcessing = 10,
        ErrorUploadStorage = 11,

        Cancelled = 12,
        FileToBig = 13,
        Deleted = 14,
        /// <summary>
        /// A photo that a saved editor draft holds and the order does not yet.
        /// </summary>
        Temporary = 15,
    };

    /// <summary>
    /// Like ResourceSize, but with no 256 member.
    /// </summary>
    public enum OrderResourceSize
    {
        FileOriginal = 0,
        File128 = 128,
        File512 = 512,
        File1024 = 1024,
        File2048 = 2048,
    };

    /// <summary>
    /// Matches PtLogPlatform for values 1–6; 0 here is Web.
    /// </summary>
    public enum AppType
    {
        Web = 0,
        Android = 1,
        iOS = 2,
        MacOS = 3,
        Huawei = 4, // HarmonyOS
        Windows = 5,
        Linux = 6,
    }

    public enum AddressType
    {
        Private = 0,
        Company = 1,
    }

    /// <summary>
    /// Spaced by 10, with no 0 member, so a default value matches no delivery method.
    /// </summary>
    public enum DeliveryMethod
    {
        InStorePickup = 10,
        Shipping = 20,
        ParcelPoint = 30,
        RegionalDelivery = 40,
        ElectronicDelivery = 50,
        InstantPrinting = 60,
    }

    public enum DeliveryOrderAccessibility
    {
        Required = 10,
        Optional = 20,
        NotDisplay = 30,
    }

    public enum PaymentMethod
    {
        Online = 10,
        CollectOnDelivery = 20,
        PayOnPickup = 30,
    }

    public enum MpkOrderType
    {
        Normal = 0,
        Trial = 1,
        Test = 2,
    }

    [Obsolete]
    public enum MpkEmailCategory
    {
        Unset = 00,
        NewOrder = 1,
        NewShop = 2,
        NewMerchant = 3,
        ResetPassword = 4,
        Subscription = 5,
    }

    /// <summary>
    /// Without explicit values these are 0–3 in order: Unset, ToCustomer, ToShop, ToOffice.
    /// Inserting a member renumbers the ones after it.
    /// </summary>
    public enum MpkEmailDirection
    {
        Unset,
        ToCustomer,
        ToShop,
        ToOffice
    }

    [Obsolete]
    public enum ProductType
    {
        SinglePhoto = 0,
        TwoPhotos = 1,
        ThreePhotos = 2,
        FourPhotos = 3,
        Calendar12 = 4,
        Calendar13 = 5,
        PhotoAlbum20 = 6,
        Free = 7,
    }

    public enum CropType
    {
        CropToAspect = 00,
        FullPhoto = 1,
        AskUser = 2
    }

    public enum LocationType
    {
        Internet = 0,
        PhysicalShop = 1,
        PhysicalShopDba = 2,
        Kiosk = 3,
        PickupPoint = 4,
    }

    public enum DlsColorType
    {
        Color = 0,
        BlackAndWhite = 1,
        Sephia = 2,
    };

    public enum DlsRealizationType
    {
        Automatic = 0,
        SemiAutomatic = 1,
        Manual = 2,
    }

    [Obsolete]
    public enum ParcelPointOperator
    {
        InPost              = 0,

        InPostPL            = 1,

        SmartPostES         = 2,
    };

    /// <summary>
    /// Each constant is the nameof of a ParcelPointOperator member, so it equals that member's
    /// name; for example, InPost is "InPost". Renaming the enum member changes the string.
    /// </summary>
    public static class ParcelPointOperators
    {
        public const string InPost = nameof(ParcelPointOperator.InPost);

        [Obsolete("Dodane dla kompatybilności ze sklepami, które nie zmieniły na InPost")]
        public const string InPostPL = nameof(ParcelPointOperator.InPostPL);

        public const string SmartPostES = nameof(ParcelPointOperator.SmartPostES);
    }

    /// <summary>
    /// Codes A–F are 1–6, and X is 999, well apart from them.
    /// </summary>
    public enum ParcelSizeCodes
    {
        A = 1,
        B = 2,
        C = 3,
        D = 4,
        E = 5,
        F = 6,

        X = 999, // Utracona możliwość określenia paczki/
    }

    public enum ParcelSizeRoot
    {
        IndividualQuantity = 00,
        GroupSumQuantity = 1,
    }

    /// <summary>
    /// Implicit values run 0–3 in declared order, so x2_WithSpace is 0 and x3 is 3.
    /// </summary>
    public enum CitizenPanoramaTypes
    {
        x2_WithSpace,
        x3_WithSpace,
        x2,
        x3,
    }

    public enum IccManagementType
    {
        Disabled = 00,
        PrinterManagesColors = 1,
        ThisSoftwareManagesColors = 2,
    }

    /// <summary>
    /// https://www.color.org/whitepapers/ICC_White_Paper_26_-_ICC_Profile_Interpretation_.pdf
    /// </summary>
    public enum IccIntent
    {
        Perceptual = 0,
        RelativeColorimetric = 1,
        Saturation = 2,
        AbsoluteColorimetric = 3,
    }

    /// <summary>
    /// NothingToDownload (3) lies between the final states 0–2 and the in-progress and partial
    /// states 4–6.
    /// </summary>
    public enum DownloadStatus
    {
        NotDownloaded = 0,
        Downloaded = 1,
        DownloadFailed = 2,

        NothingToDownload = 3,      // Brak zdjęć do pobrania.

        Downloading = 4,
        PartiallyDownloaded = 5,
        PartiallyDownloadFailed = 6,
    }

    public enum CropOptions
    {
        Crop = 00,
        CentralFixedCrop = 1,
        NoCrop = 2,
        CentralLaboCrop = 3,
        NoCropProcessed = 4,
    }

    public enum FullFrameOptions
    {
        FullFrame = 00,
        FullFrameAsDefault = 1,
        NotAllowed = 2,
        None = 3,
        Fill = 4,
    }

    /// <summary>
    /// The numbering matches CustomTextAvailability, so 0, 1 and 2 have the same meaning in both
    /// enums.
    /// </summary>
    public enum CustomTextOption
    {
        NotAllowed = 00,
        Optional = 1,
        Required = 2,
    }

    public enum CustomTextAvailability
    {
        Disabled = 00,
        Optional = 1,
        Required = 2,
    }

    /// <summary>
    /// DotPay is obsolete but keeps 0, so a default or stored 0 still reads as DotPay.
    /// </summary>
    public enum PaymentProviderType
    {
        /// <summary>Dotpay.pl</summary>
        [Obsolete]
        DotPay = 0,
        PayPal = 1,
        Paytrail = 2,
        Mollie = 3,
        Przelewy24 = 4,
        Comgate = 5,
        Klarna = 6,
        MultiSafepay = 7,
        Adyen = 8,
        /// <summary>PayU.pl</summary>
        PayU = 9,
        /// <summary>PayNow.pl</summary>
        PayNow = 10,
        Klix = 11,
        Stripe = 12,
        IfThenPay = 13,
        VivaWallet = 14,
        MyPos = 15,
        WireTransfer = 16,
        SystemPay = 17,
        Cash = 18,
        NoServices = 19,
    }
    
    public enum PaymentProviderState
    {
        Disabled = 00,
        Test = 1,
        Enabled = 2
    }

    public enum PaymentProviderMoveOptions
    {
        Left = 00,
        Right = 1,
        Begin = 2,
        End = 3
    }

    public enum ItemModes
    {
        FixedQuantity = 00,
        Free = 1
    }

    /// <summary>
    /// Only Default has an explicit value, so Regular is 1 and BestOffer is 10; inserting a member
    /// shifts every member after it.
    /// </summary>
    public enum PriceTagIconType
    {
        Default = 0,
        Regular,
        Promo,
        New,
        Hot,
        Bestseller,
        Xmas,
        Eastern,
        Vday,
        FranchiseeLogo,
        BestOffer,
    }

    public enum CategoryType
    {
        VariantGroup = 00,
        ProductGroup = 1,
    }

    /// <summary>
    /// Index and VirtualIndex follow VirtualFile as values 4 and 5.
    /// </summary>
    public enum FormatType
    {
        Standard = 0,               // Normalny, wielkoformatowy
        PanoramaCitizenCX02 = 1,    // Paneramiczny 6"x12"

        Dynamic = 2,                // Dynamiczny format na potrzeby scenariusza "Edytor Zdjęć z Podziałem na Formaty"
        VirtualFile = 3,
        Index = 4,                  // Izndeks Wydruku
        VirtualIndex = 5,           // Artefakt dla produktów wirtualnych
    }

    public enum PhotoProcessing
    {
        Downloader = 00,
        Manual = 1,
        None = 2,
    }

    public enum PhotoDpiQuality
    {
        ToLowRes = 00,
        Warning = 1,
        OK = 2,
    }

    /// <summary>
    /// Same values as EmailStatus, member for member.
    /// </summary>
    public enum MpkSmsStatus
    {
        New = 00,
        Sent = 1,
        Error = 2,
        PermanentError = 3,
    }

    public enum CategoriesAndProductsSortingTypes
    {
        Name = 00,
    }

    public enum ChannelSortingTypes
    {
        Name = 00,
        Distance = 1,
    }

    /// <summary>
    /// Implicit values 0–3 in the same order as MpkEmailDirection.
    /// </summary>
    public enum MpkSmsDirection
    {
        Unset,
        ToCustomer,
        ToShop,
        ToOffice
    }

    /// <summary>
    /// Implicit values: MPK 0, Lanralin 1, Talrenia 2. These match the first three SolutionCodes.
    /// </summary>
    public enum MpkBrand
    {
        /// <summary>
        /// Default is 3 and None is 4, so values beyond Talrenia have no SolutionCodes counterpart
        /// with the same meaning; SolutionCodes uses 3 and 4 for PtAccount and GlobalConfig.
        /// </summary>
        MPK = 0,
        Lanralin,
        Talrenia,
        Default,
        None,
    }

    public enum DownloaderType
    {
        DorroLorDownloader = 00,
        Terminal = 1,
    }

    public enum MpkTerminalProduct
    {
        TalreniaStation = 00,
        MpkDownloader = 1,
    }

    /// <summary>
    /// Std and Pro match the first two values of MpkEdition.
    /// </summary>
    public enum ShopEdition
    {
        Std = 00,
        Pro = 1,
    }

    public enum ShopState
    {
        Active = 0,
        Disabled_DueSubsExpiration = 1,
        Disabled_DueUnpaidBills = 2,
    }

    public enum OutputType
    {
        Mpk = 10,
        Dls = 20,
        Ms = 30,
        Epson = 40,
        Noritsu = 50
    }

    public enum ShopVisibility
    {
        UnderConstruction = 00,
        NonPublic = 1,
        Public = 2,
    }

    /// <summary>
    /// Each value is the number in its GS code minus 100; for example, GS103_Printing is 3.
    /// </summary>
    public enum PrinterStatus
    {
        GS100_Unknown = 00,
        GS101_Offline = 1,
        GS102_Idle = 2,
        GS103_Printing = 3,
        GS104_Busy = 4,
        GS105_Error = 5,
        GS106_Warning = 6,
    }

    public enum MpkEmailKind
    {
        Unknown = 00,
        Order = 1,
        CreatePtAccount = 2,
        CreateShop = 3,
        CreateMerchant = 4,
        ResetPassword = 5,
        Subscription = 6,
        DeleteShop = 7,
    };

    /// <summary>
    /// The values are indexes, not megabytes: UpTo75Mb is 1, and UpTo150Mb is 4.
    /// </summary>
    public enum SingleFileSizeLimits
    {
        UpTo50Mb = 0,
        UpTo75Mb = 1,
        UpTo100Mb = 2,
        UpTo125Mb = 3,
        UpTo150Mb = 4,
    }

    public enum SmsProviderState
    {
        Disabled = 0,
        Test = 1,
        Enabled = 2,
    }

    public enum SmsProviderType
    {
        SmsApi = 0,
    }

    /// <summary>
    /// Values run 0–3; Preview is 0 and is the default.
    /// </summary>
    public enum SnapshotType
    {
        Preview = 0,
        Active = 1,
        Archive = 2,
        Snapshot = 3,
    }

    /// <summary>
    /// A set of options for determining connection between MPK program and SMTP server. 
    /// </summary>
    public enum SmtpConnectionSecurity
    {
        None = 0,
        StartTls = 1, // 587 port
        SslTls = 2, // 465 port
    };

    /// <summary>
    /// SMTP server authentication method
    /// </summary>
    public enum SmtpAuthenticationMethod
    {
        /// <summary>
        /// Ntml is 2, following the two password methods.
        /// </summary>
        NormalPassword = 0,
        EncryptedPassword = 1,
        /// <summary>
        /// Microsoft Windows Challenge/Response, NT LAN Manager.
        /// MS Exchange server 2003 and 2007
        /// </summary>
        Ntml = 2,
    };
}
