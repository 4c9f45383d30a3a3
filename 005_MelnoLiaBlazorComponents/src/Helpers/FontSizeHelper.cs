/*
 * Supplies fixed lists of font-size choices in pixels and in viewport-width units, each pairing a
 * CSS text such as "12px" with its number.
 */
namespace MelnoLia.BlazorComponents.Helpers;

public static class FontSizeHelper
{
    private static readonly List<int> fontSizesPx = [6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 28, 32, 36];
    private static readonly List<double> fontSizesVw = [0.5, 1.25, 1.5, 1.75, 2, 2.25, 2.5, 2.75, 3, 3.25, 3.5, 3.75, 4, 4.25, 4.5, 4.75, 5];

    /// <summary>
    /// The lists are built once, and every call returns these same instances, so a caller's edits
    /// are seen by all callers. The vw labels use current-culture formatting, so 1.25 may become
    /// "1,25vw".
    /// </summary>
    private static readonly List<FontSizeInfo<int>> defaultFontSizeInfoPx = fontSizesPx.Select(size => new FontSizeInfo<int>($"{size}px", size)).ToList();
    private static readonly List<FontSizeInfo<double>> defaultFontSizeInfoVw = fontSizesVw.Select(size => new FontSizeInfo<double>($"{size}vw", size)).ToList();

    public static List<FontSizeInfo<int>> GetFontSizesPx() => defaultFontSizeInfoPx;
    public static List<FontSizeInfo<double>> GetFontSizesVw() => defaultFontSizeInfoVw;
}

public class FontSizeInfo<T>
{
    public string Text { get; }
    public T Value { get; }

    public FontSizeInfo(string t, T v)
    {
        Value = v;
        Text = t;
    }
}
