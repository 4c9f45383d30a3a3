namespace LorlaRa.Client.PlatformsBase
{
    /// <summary>
    /// Sizes in pixels that photos are decoded to: the full-screen image (set from the display by
    /// MainActivity) and the gallery thumbnail.
    /// </summary>
    public static class Globals
    {
        public static int RequestedImageScreenWidth { get; set; } = 1080;
        public static int RequestedImageScreenHeight { get; set; } = 1920;

        public static int RequestedThumbnailWidth { get; set; } = 512;
        public static int RequestedThumbnailHeight { get; set; } = 512;
    }
}
