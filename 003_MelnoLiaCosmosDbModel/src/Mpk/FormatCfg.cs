/*
 * Describes one print format offered on a media: its name, type, optional printing dpi, panorama
 * spacing, position and size adjustments, layout, and custom or virtual sizes. MediaCfg keeps a
 * list of these in its Formats property.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class FormatCfg
    {
        public string Name { get; set; }

        /// <summary>
        /// Nullable, so a missing or null value in the document stays null instead of becoming
        /// zero.
        /// </summary>
        public decimal? PrintingDpi { get; set; }

        /// <summary>
        /// StringEnumConverter writes the enum member name, not its number, so renaming a member
        /// makes stored documents that use the old name fail to read.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public FormatType Type { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public CitizenPanoramaTypes CitizenPanoramaType { get; set; }

        public UnitValue CitizenPanoramaOverlay { get; set; }

        public UnitValue CitizenPanoramaGap { get; set; }

        public UnitPoint PositionAdjustment { get; set; }

        public UnitPoint SizeAdjustment { get; set; }

        public string RealSizeInfo { get; set; }

        public string CorrectedSizeInfo { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public LayoutType LayoutType { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public LayoutLocationTypes CustomLayoutLocation { get; set; }

        public UnitSize CustomFormatSize { get; set; }

        public int IndexThumbnailCount { get; set; }

        public int IndexOnList { get; set; }

        public string VirtualFormatDestPattern { get; set; }

        public UnitSize VirtualFormatSize { get; set; }
    }
}
