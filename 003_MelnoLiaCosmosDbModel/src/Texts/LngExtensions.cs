/*
 * Fills brand placeholders in a text with the product and app names for a chosen brand.
 */
using MelnoLia.CosmosDb.Model.Mpk;

namespace MelnoLia.CosmosDb.Model.Texts;

public static class LngExtensions
{
    /// <summary>
    /// Null or empty input returns an empty string. A null brand is treated as MPK. {SolutionName},
    /// {DownloaderApp}, {AdminApp}, {WebApp} and {MobileAppName} are replaced with exact,
    /// case-sensitive matching. Other braces are left as they are.
    /// </summary>
    public static string ToSolutionText(this string value, MpkBrand? brand)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }

        brand ??= MpkBrand.MPK;

        if (brand != null)
        {
            switch ((MpkBrand)brand)
            {
                case MpkBrand.MPK:
                    return value.Replace("{SolutionName}", "Mobile Photo Kiosk")
                        .Replace("{DownloaderApp}", "MPK WebDownloader")
                        .Replace("{AdminApp}", "MPK Admin")
                        .Replace("{WebApp}", "MPK WebApp")
                        .Replace("{MobileAppName}", "Mobile Photo Kiosk");

                case MpkBrand.Lanralin:
                    return value.Replace("{SolutionName}", "Lanralin")
                                .Replace("{DownloaderApp}", "CYLETEC WebDownloader")
                                .Replace("{AdminApp}", "CYLETEC Admin")
                                .Replace("{WebApp}", "CYLETEC Web App")
                                .Replace("{MobileAppName}", "Lanralin");

                case MpkBrand.Talrenia:
                    return value.Replace("{SolutionName}", "Talrenia")
                                .Replace("{DownloaderApp}", "ZALDAREN WebDownloader")
                                .Replace("{AdminApp}", "ZALDAREN Admin")
                                .Replace("{WebApp}", "ZALDAREN Web App")
                                .Replace("{MobileAppName}", "Talrenia");
            }
        }
        // Reached only for a brand value with no case above, such as an integer cast to MpkBrand.
        throw new ArgumentOutOfRangeException(nameof(brand), brand, null);
    }
}
