using System.Text.RegularExpressions;

namespace MelnoLia.Extensions
{
    /// <summary>
    /// Checks of what a text holds: digits only, an e-mail address, white space only.
    /// </summary>
    public static class StringValidationExtension
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]{2,}$", RegexOptions.Compiled);

        /// <summary>
        /// True when the text is not empty and holds the digits 0-9 only ("4521" is, "45-21", "4.5" and "" are not).
        /// </summary>
        public static bool IsNumeric(this string text)
            => !string.IsNullOrEmpty(text) && text.All(char.IsAsciiDigit);

        /// <summary>
        /// True when the text has the form of an e-mail address: one "@", no white space, and a domain with a dot
        /// ("jan@shop.pl" is, "jan@shop", "jan shop@x.pl" and an empty text are not). Surrounding white space is ignored.
        /// </summary>
        public static bool IsValidEmail(this string text)
            => !string.IsNullOrWhiteSpace(text) && EmailRegex.IsMatch(text.Trim());

        /// <summary>
        /// True when every character of the text is white space; also for an empty text, false for null.
        /// </summary>
        public static bool AllIsWhitespace(this string text)
            => text != null && text.All(char.IsWhiteSpace);
    }
}
