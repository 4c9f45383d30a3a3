/*
 * Holds app-wide settings and platform checks for the MAUI client, and registers its services.
 * AppEnvironment is a static bag of values. Asset paths, accepted image formats, timings and flags
 * are fixed when the type initializes. GetServerUrl, Configuration, Brand and the browser fields
 * are assigned from outside at run time. The platform checks and the UserAgent all branch on
 * DeviceInfo.Platform. MauiProgram calls AppTuning.ConfigureService during startup to fill the DI
 * container before the app is built.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using Platform = MelnoLia.CosmosDb.Model.Mpk.Availability.Platform;

namespace LorlaRa.Client;

public static class AppEnvironment
{
    /// <summary>
    /// This has no initializer, so it stays null until MauiProgram assigns it from
    /// MpkClient.HttpClientServer during startup.
    /// </summary>
    public static string GetServerUrl { get; set; }
    internal static IConfiguration? Configuration { get; set; }

    public static string AppName => "{MobileAppName}";
    internal static string AppVersion => AppInfo.Current.VersionString;
    
    public static readonly string ImageNoFound = "/images/content/noFound.png";
    public static readonly string ImageError = "/images/content/error.png";
    
    public static readonly string ImageHeif = "/images/content/heif.png";
    public static readonly string ImageHeic = "/images/content/heic.png";
    public static readonly string ImageTiff = "/images/content/tiff.png";
    public static readonly string ImageDng = "/images/content/dng.png";
    
    public static readonly string ImageFilesError = "/images/content/filesError.png";
    public static readonly string ImageFilesSuccess = "/images/content/filesSuccess.png";
    public static readonly string ImageFilesCancell = "/images/content/filesCancel.png";
    public static readonly string ImageSelectionInfo = "/images/content/selectionINFO.jpg";

    public static List<string> MauiWelcomePageFiles = ["lng_bg-BG.txt","lng_cs-CZ.txt","lng_da-DK.txt","lng_de-DE.txt","lng_el-GR.txt","lng_en-US.txt","lng_es-ES.txt"
        ,"lng_es-MX.txt","lng_et-EE.txt","lng_fi-FI.txt","lng_fr-FR.txt","lng_hr-HR.txt","lng_it-IT.txt","lng_lt-LT.txt","lng_lv-LV.txt","lng_nl-NL.txt","lng_pl-PL.txt"
        ,"lng_pt-PT.txt","lng_sk-SK.txt","lng_sl-SI.txt","lng_sv-SE.txt","lngtalrenia_en-US.txt","lngtalrenia_pl-PL.txt"];

    public static readonly List<string> SupportedImageFormat = [".png", ".jpg", ".jpeg", ".jfif", ".heic", ".heif", ".bmp", ".dng", ".webp", ".tiff"];
    /// <summary>
    /// Static initializers run in textual order, so this line must stay below SupportedImageFormat.
    /// Each extension drops its dot and gains an image/ prefix, so ".png" becomes "image/png", and
    /// the entries are joined with ", ".
    /// </summary>
    public static string ImageInputMobileAccept = string.Join(", ", SupportedImageFormat.Select(x => $"image/{x.Replace(".", "")}"));
    /// <summary>
    /// This keeps the dots, giving ".png, .jpg, .jpeg, ..." for desktop file inputs.
    /// </summary>
    public static string ImageInputDesktopAccept = string.Join(", ", SupportedImageFormat);
    
    public static readonly int TooltipDefaultTime = 2000;
    public static readonly int NotificationDefaultTime = 6000;

    public static readonly int UploadFileMaxSize = 50;
    public static readonly int UploadFileLimit = 999;

    /// <summary>
    /// This is computed once, when the class initializes. Android yields Android, or a separate
    /// AppType for one manufacturer value. iOS yields iOS and MacCatalyst yields MacOS. Any other
    /// platform, such as Windows, falls through to Web.
    /// </summary>
    public static UserAgent UserAgent { get; set; } = new UserAgent
    {
        AppType = DeviceInfo.Platform == DevicePlatform.Android ? (DeviceInfo.Manufacturer == "Huawei" ? AppType.Huawei : AppType.Android) : DeviceInfo.Platform == DevicePlatform.iOS ? AppType.iOS : DeviceInfo.Platform == DevicePlatform.MacCatalyst ? AppType.MacOS : AppType.Web,
        ApplicationVersion = AppInfo.Current.VersionString
    };

    /// <summary>
    /// These flags return fixed values in this build instead of reading anything at run time.
    /// </summary>
    public static bool IsDebug() => false;
    public static bool IsMaui() => true;
    
    public static bool IsMobileMaui() => DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS;
    
    public static bool IsMobileMauiAndroid() => DeviceInfo.Platform == DevicePlatform.Android;
    
    public static bool IsMobileMauiiOS() => DeviceInfo.Platform == DevicePlatform.iOS;
    
    public static string GetMauiPlatform() => DeviceInfo.Platform.ToString();
    public static bool IsPresentation() => false;
    public static bool IsReleaseAzureTest() => false;
    
    public static MpkBrand Brand { get; set; } = MpkBrand.Lanralin;
    
    public static readonly string MpkContactEmail = "contact@photo-vendor.example";
    
    public static Nullable<bool> IsMobileDevice { get; set; }
    public static string? BrowserLanguage { get; set; }
    public static string[]? BrowserLanguages { get; set; }
    
    public static bool EnableTestShops { get; set; } = false;

    /// <summary>
    /// Android and iOS count as Mobile. Every other platform, MacCatalyst included, maps to Web.
    /// </summary>
    public static Platform GetPtPlatform()
    {
        if (IsMobileMaui()) return Platform.Mobile;
        return Platform.Web;
    }
    
    /// <summary>
    /// Reads a text file bundled in the app package. A missing file returns an empty string instead
    /// of throwing, so callers cannot tell a missing file from an empty one. The stream is disposed
    /// when the reader's using scope ends.
    /// </summary>
    public static async Task<string> MauiReadFileContent(string path)
    {
        if (await FileSystem.AppPackageFileExistsAsync(path)) 
        {
            using StreamReader reader = new StreamReader(await FileSystem.Current.OpenAppPackageFileAsync(path));
            return await reader.ReadToEndAsync();
        }
        else 
        {
            return string.Empty;
        }
    }
}

internal static class AppTuning
{
    /// <summary>
    /// Singletons are created once and shared for the app's lifetime. Each scoped service,
    /// including the Radzen dialog, notification, tooltip and context menu services, gets one
    /// instance per DI scope. Registration order does not matter here because each type is
    /// registered only once.
    /// </summary>
    internal static void ConfigureService(IServiceCollection services)
    {
        services.AddSingleton<MpkClient>();
        services.AddSingleton<MauiDialogService>();
        services.AddSingleton<MauiApiService>();
        services.AddSingleton<LngApiService>();
        services.AddSingleton<OrderApiService>();
        services.AddSingleton<ResourceApiService>();
        services.AddSingleton<ShopApiService>();
        services.AddSingleton<ProductApiService>();
        services.AddSingleton<UserApiService>();
        services.AddSingleton<SocialApiService>();
        services.AddSingleton<FileApiService>();
        services.AddSingleton<CouponApiService>();
        services.AddSingleton<LogApiService>();
        services.AddSingleton<SystemApiService>();
        services.AddSingleton<SubscriptionApiService>();
        services.AddSingleton<PaymentProviderApiService>();
        services.AddSingleton<TerminalApiService>();
        services.AddScoped<SessionService>();
        services.AddScoped<BrowserHelperService>();
        services.AddScoped<Editors2JsService>();
        services.AddSingleton<NavigationService>();
        services.AddScoped<Radzen.DialogService>();
        services.AddScoped<Radzen.NotificationService>();
        services.AddScoped<Radzen.TooltipService>();
        services.AddScoped<Radzen.ContextMenuService>();

    }
}
