/*
 * Loads SVG files from under a root folder set by InitPathRoot and rewrites them so they scale to
 * their container and take the surrounding CSS colour. The resulting markup is cached per path in
 * a static list. InitPathRoot must run before GetImage. Cache lookups and file loads share one
 * lock, so concurrent callers see one cache.
 */
using System.Xml.Linq;

namespace MelnoLia.BlazorComponents.Helpers;

public static class SvgHelper
{
    private class SvgItem
    {
        public string Src { get; set; }
        public string Content { get; set; }
    }
    private static string pathRoot;
    private static object lockObj = new object();
    public static void InitPathRoot(string path)
    {
        pathRoot = path;
    }

    private static readonly List<SvgItem> Images = new List<SvgItem>();

    public static string GetImage(string src)
    {
        if (string.IsNullOrEmpty(src))
        {
            throw new NullReferenceException("Src is null or empty!");
        }

        if (string.IsNullOrEmpty(pathRoot))
        {
            throw new NullReferenceException("Root path is not initialized !");
        }

        lock (lockObj)
        {
            // Adding a leading "/" makes "icons/a.svg" and "/icons/a.svg" share one cache entry
            // and puts a separator between the root and the relative path.
            if (src.First() != '/')
            {
                src = src.Insert(0, "/");
            }

            if (Images.Any(x => x.Src.Equals(src)))
            {
                return Images.First(x => x.Src.Equals(src)).Content;
            }
            else
            {
                // Backslashes in the root become forward slashes so Windows-style roots join
                // cleanly with src.
                string fullPath = pathRoot.Replace("\\", "/") + src;

                if (File.Exists(fullPath))
                {
                    string modifiedSvg = ModifySvg(fullPath);
                    Images.Add(new SvgItem
                    {
                        Src = src,
                        Content = modifiedSvg
                    });
                    return modifiedSvg;
                }
                else
                {
                    // Missing files are not cached, so every later call for that path checks the
                    // disk again.
                    return string.Empty;
                }
            }
        }
    }

    private static string ModifySvg(string path)
    {
        var xDocument = XDocument.Load(path);

        // Only elements in the SVG namespace match, and the first svg element gets 100% width and
        // height so it fills its container.
        var rootSvg = xDocument.Descendants(XName.Get("svg", "http://www.w3.org/2000/svg")).ToList().FirstOrDefault();
        if (rootSvg != null)
        {
            rootSvg.SetAttributeValue(XName.Get("width"), "100%");
            rootSvg.SetAttributeValue(XName.Get("height"), "100%");
        }

        // Each query is materialised with ToList because removing elements while lazily
        // enumerating Descendants would disturb the iteration.
        foreach (var styles in xDocument.Descendants(XName.Get("style", "http://www.w3.org/2000/svg")).ToList())
        {
            styles.Remove();
        }

        foreach (var path_ in xDocument.Descendants(XName.Get("path", "http://www.w3.org/2000/svg")).ToList())
        {
            // Class attributes are dropped so external styles stop applying, and paths without
            // their own fill get currentColor to follow the CSS color.
            path_.Attributes().Where(atr => atr.Name == "class").ToList().ForEach(x => x.Remove());

            if (path_.Attributes().All(x => x.Name != "fill"))
            {
                path_.SetAttributeValue("fill", "currentColor");
            }
        }

        foreach (var polygon in xDocument.Descendants(XName.Get("polygon", "http://www.w3.org/2000/svg")).ToList())
        {
            if (polygon.Attributes().All(x => x.Name != "fill"))
            {
                polygon.SetAttributeValue("fill", "currentColor");
            }
        }

        return xDocument.ToString();
    }
}
