namespace MelnoLia.Extensions
{
    /// <summary>
    /// Removing white space from text.
    /// </summary>
    public static class WhitespaceExtension
    {
        /// <summary>
        /// The text without any white space characters (" a b\t" gives "ab"); null stays null.
        /// </summary>
        public static string RemoveWhitespace(this string text)
        {
            if (text == null)
                return null;

            return new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
