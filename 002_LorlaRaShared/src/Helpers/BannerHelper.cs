/*
 * Fixed SVG banner dimensions. Both banner kinds are 1440 wide, but the Talrenia banner is 520
 * high instead of the default 950.
 */
namespace LorlaRa.Shared.Helpers;
public static class BannerHelper
{
    public static readonly double DefaultShopBannerSvgWidth = 1440;
    public static readonly double DefaultShopBannerSvgHeight = 950;
    public static readonly double TalreniaShopBannerSvgWidth = 1440;
    public static readonly double TalreniaShopBannerSvgHeight = 520;
}
