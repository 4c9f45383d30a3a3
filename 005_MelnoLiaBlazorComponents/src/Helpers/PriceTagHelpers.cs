/*
 * Produces hidden image markup for every price-tag icon and the matching element id, so code can
 * find an icon's image by id.
 */
using System;
using System.Text;
using MelnoLia.CosmosDb.Model.Mpk;

namespace MelnoLia.BlazorComponents.Helpers;

public static class PriceTagHelpers
{
    #region Fields

    private static string htmlImageCode = @"<image id=""{0}"" class=""ptg-other-price-tag-base"" src=""{1}""/>";
    private static string imagePath = @"_content/MelnoLia.BlazorComponents/images/pricetags/{0}.{1}";
    private static string imageIdPattern = @"pt-HiddenPriceTagIcon-{0}-a9a8999e1090";

    #endregion Fields

    #region Public Methods

    /// <summary>
    /// Emits one image element per PriceTagIconType name except "Default". The replace collapses
    /// the doubled dot, so ".svg" and "svg" give the same path, for example "{icon}.svg".
    /// </summary>
    public static string GenerateHtmlCode(string fileExtension)
    {
        var icons = Enum.GetNames(typeof(PriceTagIconType));
        var htmlCode = new StringBuilder();

        foreach (var icon in icons)
        {
            if (icon == "Default")
                continue;

            htmlCode.AppendLine(string.Format(htmlImageCode, string.Format(imageIdPattern, icon), string.Format(imagePath, icon, fileExtension).Replace("..", ".")));
        }

        return htmlCode.ToString();
    }

    /// <summary>
    /// Uses the same id pattern as GenerateHtmlCode, so the ids match the generated elements.
    /// </summary>
    public static string GetHtmlId(PriceTagIconType iconType)
    {
        return string.Format(imageIdPattern, iconType.ToString());
    }

    #endregion Public Methods
}
