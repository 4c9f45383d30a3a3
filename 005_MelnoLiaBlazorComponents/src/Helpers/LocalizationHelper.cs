/*
 * Builds lookup tables of .NET specific cultures and their regions once, then offers searches over
 * them by name or code. The field initializer fills culturesCache from GetSelectedCultures. The
 * static constructor then fills the two country dictionaries and wraps each cached culture as a
 * RegionItem and a LanguageItem. Several cultures can share one region, so Regions can hold
 * several items per country, while the dictionaries hold one entry per two-letter code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelnoLia.BlazorComponents.Helpers;

public static class LocalizationHelper
{
    public class RegionItem
    {
        public string DisplayEnglish => Culture.EnglishName + " (" + Culture.Name + ")";
        public string CaptionEnglish { get; set; }
        public string CaptionNative { get; set; }
        public CultureInfo Culture { get; set; }
        public RegionInfo Region { get; set; }

        public RegionItem(CultureInfo culture)
        {
            Culture = culture;
            // The region comes from the culture's LCID, so a culture such as de-DE gives captions
            // like "Germany (DE)".
            RegionInfo regionInfo = new(culture.LCID);
            Region = regionInfo;
            CaptionEnglish = regionInfo.EnglishName + " (" + regionInfo.TwoLetterISORegionName + ")";
            CaptionNative = regionInfo.NativeName + " (" + regionInfo.TwoLetterISORegionName + ")";
        }

        public string Country => Region.EnglishName;
        public string CountryIsoCode => Region.TwoLetterISORegionName;
    }

    public class LanguageItem
    {
        public string CaptionEnglish { get; set; }
        public string CaptionNative { get; set; }
        public CultureInfo Culture { get; set; }

        public string LanguageIsoCode => Culture.TwoLetterISOLanguageName;

        public LanguageItem(CultureInfo culture)
        {
            Culture = culture;
            // The "" fallback keeps both captions non-null.
            CaptionEnglish = culture.EnglishName ?? "";
            CaptionNative = culture.NativeName ?? "";
        }
    }


    private static Dictionary<string, string> regionEnglishName = new Dictionary<string, string>();
    private static Dictionary<string, string> regionNativeName = new Dictionary<string, string>();


    /// <summary>
    /// Static field initializers run in textual order before the static constructor body. The
    /// dictionaries therefore exist, and the cache is filled, before InitializeRegionDict reads
    /// them.
    /// </summary>
    private static List<CultureInfo> culturesCache = GetSelectedCultures().ToList();

    static LocalizationHelper()
    {
        InitializeRegionDict();

        Regions = culturesCache.Select(x => new RegionItem(x)).ToList();
        Languages = culturesCache.Select(x => new LanguageItem(x)).ToList();

        var us = Regions.Where(x => x.Region.TwoLetterISORegionName == "US").ToList(); //DON'T DELETE (for coverage)
    }

    public static IReadOnlyList<RegionItem> Regions { get; }
    public static IReadOnlyList<LanguageItem> Languages { get; }

    /// <summary>
    /// Matches on English name first and uses the ISO code only if that fails. Both comparisons
    /// lower-case their inputs. Passing two nulls, or only whitespace, returns false. Because
    /// several cultures share a region, the match is the first culture in cache order. For example,
    /// "germany" matches the first culture whose region is DE.
    /// </summary>
    public static bool TryGetRegion(out RegionItem region, string countryEnglishName = null, string countryTwoLetterIsoCode = null)
    {
        region = null;

        if (countryEnglishName is null && countryTwoLetterIsoCode is null)
            return false;

        if (!string.IsNullOrWhiteSpace(countryEnglishName))
            region = Regions.FirstOrDefault(x => x.Region.EnglishName.ToLower() == countryEnglishName.ToLower());

        if (!string.IsNullOrWhiteSpace(countryTwoLetterIsoCode) && region == null)
            region = Regions.FirstOrDefault(x => x.Region.TwoLetterISORegionName.ToLower() == countryTwoLetterIsoCode.ToLower());

        return region != null;
    }

    /// <summary>
    /// Compares the full culture name, such as "en-US". Only specific cultures are cached, so a
    /// neutral name like "en" finds nothing; use TryGetLanguage2 for that.
    /// </summary>
    public static bool TryGetLanguage(out LanguageItem language, string languageCultureName)
    {
        language = null;

        if (!string.IsNullOrWhiteSpace(languageCultureName))
            language = Languages.FirstOrDefault(x => x.Culture.Name.Equals(languageCultureName, StringComparison.OrdinalIgnoreCase));

        return language != null;
    }

    /// <summary>
    /// With no null check, a null code matches nothing and returns false. Otherwise the result is
    /// the first cached culture with that language.
    /// </summary>
    public static bool TryGetLanguage2(out LanguageItem language, string twoLetterISOLanguageName)
    {
        language = Languages.FirstOrDefault(x => x.Culture.TwoLetterISOLanguageName.Equals(twoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase));

        return language != null;
    }

    /// <summary>
    /// Both properties hand out the shared dictionaries themselves, not copies.
    /// </summary>
    public static Dictionary<string, string> CountriesRegionEnglish
    {
        get { return regionEnglishName; }
    }

    public static Dictionary<string, string> CountriesRegionNative
    {
        get { return regionNativeName; }
    }

    /// <summary>
    /// A region seen again through another culture is skipped, so the first culture in cache order
    /// decides its names. Both dictionaries get the same keys. Each receives its entries in
    /// alphabetical order of its own display names.
    /// </summary>
    private static void InitializeRegionDict()
    {
        var auxEnglish = new Dictionary<string, string>();
        var auxNative = new Dictionary<string, string>();

        foreach (var culture in culturesCache)
        {
            RegionInfo regionInfo = new(culture.LCID);
            if (!auxEnglish.ContainsKey(regionInfo.TwoLetterISORegionName))
            {
                auxEnglish.Add(regionInfo.TwoLetterISORegionName, regionInfo.EnglishName);
                auxNative.Add(regionInfo.TwoLetterISORegionName, regionInfo.NativeName);
            }
        }

        foreach (var country in auxEnglish.OrderBy(x => x.Value))
            regionEnglishName.Add(country.Key, country.Value);

        foreach (var country in auxNative.OrderBy(x => x.Value))
            regionNativeName.Add(country.Key, country.Value);
    }

    /// <summary>
    /// Searches only the English dictionary and returns the pair of ISO code and English name. A
    /// failed FirstOrDefault yields a default pair whose Key is null, which the null checks rule
    /// out. The code is tried only if the name finds nothing.
    /// </summary>
    public static bool TryGetCountry(out KeyValuePair<string, string>? country, string countryEnglishName = null, string countryTwoLetterIsoCode = null)
    {
        country = null;

        if (countryEnglishName is null && countryTwoLetterIsoCode is null)
            return false;

        if (!string.IsNullOrWhiteSpace(countryEnglishName))
        {
            var match = CountriesRegionEnglish.FirstOrDefault(x => x.Value.ToLower() == countryEnglishName?.ToLower());
            if (match.Key != null)
                country = match;
        }

        if (!string.IsNullOrWhiteSpace(countryTwoLetterIsoCode) && !country.HasValue)
        {
            var match = CountriesRegionEnglish.FirstOrDefault(x => x.Key.ToLower() == countryTwoLetterIsoCode?.ToLower());
            if (match.Key != null)
                country = match;
        }

        return country.HasValue;
    }

    public static CultureInfo[] GetSelectedCultures()
    {
        List<CultureInfo> selectedCultures = new();

        foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
        {
            if (culture.LCID == 4096) //Skips cultures without a dedicated locale identifier
            {
                continue;
            }
            // Keeps cultures whose region name starts with a letter and drops those whose name
            // starts with a digit.
            string name = new RegionInfo(culture.LCID).Name;
            if (char.IsDigit(name[0]))
            {
                continue;
            }

            selectedCultures.Add(culture);
        }

        return selectedCultures.ToArray();
    }
}
