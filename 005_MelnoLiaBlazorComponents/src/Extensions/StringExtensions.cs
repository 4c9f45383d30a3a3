/*
 * String helpers for display text: stripping non-digits, replacing placeholders, and turning text
 * with a small set of bracket tags into HTML. HtmlEncodeEx first uses IsBBCodeValid to check the
 * tag pairs and falls back to plain encoding on any mismatch. Otherwise it shields existing HTML
 * tags as bracket tags, HTML-encodes everything, turns leading spaces into &nbsp; and expands
 * bracket tags back into HTML. HtmlRemoveEx strips the same bracket tags for plain-text output.
 */
using System.Text.RegularExpressions;

namespace MelnoLia.BlazorComponents.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// Matches runs of non-digit characters, so "(12) 3-4" becomes "1234".
    /// </summary>
    static readonly Regex rxNonDigits = new Regex(@"[^\d]+");

    public const string IgnoreSec = "@@";

    public static string CleanStringOfNonDigits(this string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return s;
        }

        return rxNonDigits.Replace(s, "");
    }

    /// <summary>
    /// Pairs are applied in array order, so a later pair also sees text produced by earlier ones,
    /// and no HTML encoding takes place here.
    /// </summary>
    public static string HtmlEncodeCus(this string s, params HtmlEncodeCusElement[] keyValue)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }

        foreach (var value in keyValue)
        {
            s = s.Replace(value.Param, value.Value);
        }

        return s;
    }

    public static string HtmlEncodeEx(this string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }

        // A single unbalanced tag makes the whole string plain-encoded, so none of its tags are
        // rendered.
        if (!s.IsBBCodeValid("b") || !s.IsBBCodeValid("i") || !s.IsBBCodeValid("u") || !s.IsBBCodeValid("s"))
        {
            return System.Net.WebUtility.HtmlEncode(s);
        }

        if (!s.IsBBCodeValid("h1") || !s.IsBBCodeValid("h2") || !s.IsBBCodeValid("h3") || !s.IsBBCodeValid("h4") || !s.IsBBCodeValid("h5") || !s.IsBBCodeValid("h6"))
        {
            return System.Net.WebUtility.HtmlEncode(s);
        }

        // Literal tags are turned into bracket form so they survive HtmlEncode and come back as
        // real tags, and newlines get the "[\n]" marker that later becomes <br/>.
        s = s.Replace("<b>", "[b]")
            .Replace("</b>", "[/b]")
            .Replace("<i>", "[i]")
            .Replace("</i>", "[/i]")
            .Replace("<u>", "[u]")
            .Replace("</u>", "[/u]")
            .Replace("<s>", "[s]")
            .Replace("</s>", "[/s]")
            .Replace("<h1>", "[h1]")
            .Replace("</h1>", "[/h1]")
            .Replace("<h2>", "[h2]")
            .Replace("</h2>", "[/h2]")
            .Replace("<h3>", "[h3]")
            .Replace("</h3>", "[/h3]")
            .Replace("<h4>", "[h4]")
            .Replace("</h4>", "[/h4]")
            .Replace("<h5>", "[h5]")
            .Replace("</h5>", "[/h5]")
            .Replace("<h6>", "[h6]")
            .Replace("</h6>", "[/h6]")
            .Replace("<br/>", "[br]")
            .Replace("\n", "[\n]");



        s = System.Net.WebUtility.HtmlEncode(s);

        if (s.StartsWith(" "))
        {
            // Counts leading spaces but never the last character: "   ab" gives count 3 and
            // "&nbsp;&nbsp;&nbsp;ab", while an all-space string keeps one plain space at the end.
            int count = 0;

            do
            {
                count++;
            }
            while (count < s.Length - 1 && s[count] == ' ');

            s = s.Substring(count);
            while (count > 0)
            {
                s = s.Insert(0, "&nbsp;");
                count--;
            }
        }

        // Heading tags are emitted with display: inline so they stay on the surrounding text line.
        return s.Replace("[b]", "<b>")
            .Replace("[/b]", "</b>")
            .Replace("[i]", "<i>")
            .Replace("[/i]", "</i>")
            .Replace("[u]", "<u>")
            .Replace("[/u]", "</u>")
            .Replace("[s]", "<s>")
            .Replace("[/s]", "</s>")
            .Replace("[h1]", "<h1 Style=\"display: inline\">")
            .Replace("[/h1]", "</h1>")
            .Replace("[h2]", "<h2 Style=\"display: inline\">")
            .Replace("[/h2]", "</h2>")
            .Replace("[h3]", "<h3 Style=\"display: inline\">")
            .Replace("[/h3]", "</h3>")
            .Replace("[h4]", "<h4 Style=\"display: inline\">")
            .Replace("[/h4]", "</h4>")
            .Replace("[h5]", "<h5 Style=\"display: inline\">")
            .Replace("[/h5]", "</h5>")
            .Replace("[h6]", "<h6 Style=\"display: inline\">")
            .Replace("[/h6]", "</h6>")
            .Replace("[br]", "<br/>")
            .Replace("[\n]", "<br/>")
            .Replace(IgnoreSec, "");
    }

    public static string HtmlRemoveEx(this string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }

        // Formatting tags vanish, but [br] becomes ">" and the "[\n]" marker becomes a newline
        // followed by ">".
        return s.Replace("[b]", "")
            .Replace("[/b]", "")
            .Replace("[i]", "")
            .Replace("[/i]", "")
            .Replace("[u]", "")
            .Replace("[/u]", "")
            .Replace("[s]", "")
            .Replace("[/s]", "")
            .Replace("[h1]", "")
            .Replace("[/h1]", "")
            .Replace("[h2]", "")
            .Replace("[/h2]", "")
            .Replace("[h3]", "")
            .Replace("[/h3]", "")
            .Replace("[h4]", "")
            .Replace("[/h4]", "")
            .Replace("[h5]", "")
            .Replace("[/h5]", "")
            .Replace("[h6]", "")
            .Replace("[/h6]", "")
            .Replace("[br]", ">")
            .Replace("[\n]", "\n>")
            .Replace(IgnoreSec, "");
    }

    /// <summary>
    /// Only the last opening and last closing occurrences are compared, so "[b]x[b]y[/b]" passes,
    /// and a closing tag without any opening one is accepted.
    /// </summary>
    public static bool IsBBCodeValid(this string value, string bbCode)
    {
        if (string.IsNullOrEmpty(value))
        {
            return true;
        }

        int startIndex = value.LastIndexOf("[" + bbCode + "]");
        if (startIndex != -1)
        {
            int endIndex = value.LastIndexOf("[/" + bbCode + "]");
            if (endIndex != -1)
            {
                if (startIndex > endIndex)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// One search and replacement pair for HtmlEncodeCus, and Create is shorthand for the
    /// constructor.
    /// </summary>
    public struct HtmlEncodeCusElement
    {
        public HtmlEncodeCusElement(string param, string value)
        {
            Param = param;
            Value = value;
        }

        public static HtmlEncodeCusElement Create(string param, string value)
        {
            return new(param, value);
        }

        public string Param { get; set; }
        public string Value { get; set; }
    }
}
