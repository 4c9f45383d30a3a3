using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace MelnoLia.Extensions
{
    /// <summary>
    /// String helpers used by the model and the apps.
    /// </summary>
    public static class StringExtension
    {
        private static readonly Regex VersionRegex = new Regex(@"\d+(\.\d+)*", RegexOptions.Compiled);

        /// <summary>
        /// True when the text is null, empty or white space only.
        /// </summary>
        public static bool IsNullOrEmptyOrWhiteSpace(this string text) => string.IsNullOrWhiteSpace(text);

        /// <summary>
        /// The version number found in the text ("v3.2.5-beta" gives "3.2.5"), or the text itself.
        /// </summary>
        public static string ExtractVersion(this string text)
        {
            var match = VersionRegex.Match(text ?? string.Empty);
            return match.Success ? match.Value : text;
        }

        /// <summary>
        /// A version whose parts are zero-padded so that the strings sort as the versions do ("3.2.15" gives "00003.00002.00015").
        /// </summary>
        public static string NormalizeVersion(this string text)
            => string.Join(".", text.ExtractVersion().Split('.').Select(x => int.TryParse(x, out var n) ? n.ToString("D5") : x));

        /// <summary>
        /// Splits a camel case name into words ("DeliveryMethod" gives "Delivery Method").
        /// </summary>
        public static string SplitIfCamelCasePossible(this string text)
            => string.IsNullOrEmpty(text) ? text : Regex.Replace(text, @"(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");

        /// <summary>
        /// The text as a lower case URL part: letters without accents and digits, any other run of characters as one dash; slashes stay.
        /// </summary>
        public static string TextToUrl(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            var result = new StringBuilder();
            foreach (var c in text.Replace('ł', 'l').Replace('Ł', 'L').Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
                    continue;
                if (char.IsAsciiLetterOrDigit(c) || c == '/')
                    result.Append(char.ToLowerInvariant(c));
                else if (result.Length > 0 && result[^1] != '-')
                    result.Append('-');
            }
            return result.ToString();
        }
    }

    /// <summary>
    /// Number helpers used by the model and the apps.
    /// </summary>
    public static class NumericExtension
    {
        /// <summary>
        /// Number format of prices: a comma before the decimals and a space between thousands.
        /// </summary>
        public static readonly NumberFormatInfo nfi = new NumberFormatInfo
        {
            NumberDecimalSeparator = ",",
            NumberGroupSeparator = " ",
            PercentDecimalSeparator = ",",
            PercentGroupSeparator = " ",
            PercentPositivePattern = 1,
        };

        /// <summary>
        /// The value as a price with two decimals followed by the currency symbol.
        /// </summary>
        public static string ToCurrency(this decimal value, string currencySymbol)
            => (value.ToString("#,##0.00", nfi) + " " + currencySymbol).TrimEnd();

        /// <summary>
        /// The value as a price, or an empty text when there is none.
        /// </summary>
        public static string ToCurrency(this decimal? value, string currencySymbol)
            => value.HasValue ? value.Value.ToCurrency(currencySymbol) : string.Empty;
    }

    /// <summary>
    /// Date helpers used by the model.
    /// </summary>
    public static class DateExtension
    {
        /// <summary>
        /// A Unix time stamp in seconds (as Cosmos DB keeps "_ts") as a UTC date.
        /// </summary>
        public static DateTime ToDate(this long unixSeconds) => DateTimeOffset.FromUnixTimeSeconds(unixSeconds).UtcDateTime;
    }

    /// <summary>
    /// Helpers to write objects into logs.
    /// </summary>
    public static class ObjectExtension
    {
        /// <summary>
        /// The object as JSON for a log line (indented when asked); "null" for none.
        /// </summary>
        public static string GetStringLog(this object obj, bool indented = false)
        {
            if (obj == null)
                return "null";
            try
            {
                return JsonConvert.SerializeObject(obj, indented ? Formatting.Indented : Formatting.None,
                    new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
            }
            catch (Exception ex)
            {
                return $"{obj} ({ex.Message})";
            }
        }
    }
}
