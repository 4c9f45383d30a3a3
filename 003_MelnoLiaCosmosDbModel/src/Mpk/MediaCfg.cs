/*
 * Configures one media on a printer: ICC colour management, the media type, optional manual
 * colour-correction values, and the formats that can be printed on it. PrinterCfg holds a list of
 * these, and each FormatCfg in Formats describes one size.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class MediaCfg
    {
        public string Name { get; set; }

        public string BaseTypeName { get; set; }

        public bool IsCustomMedia { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public IccManagementType IccManagement { get; set; }

        public string IccProfileFileName { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public IccIntent IccIntent { get; set; }

        public bool IccBlackPointCompensation { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public MediaType Type { get; set; }
        
        /// <summary>
        /// DefaultValueHandling.Ignore leaves this property out of the JSON while it is false. A
        /// document without it reads back as false, so a round trip does not change the value.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(false)]
        public bool EnableManualColorCorrection { get; set; }

        /// <summary>
        /// The same rule applies to each correction value below: a value of 0 is left out of the
        /// JSON and reads back as 0.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(0)]
        public int Yellow { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(0)]
        public int Magenta { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(0)]
        public int Cyan { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(0)]
        public int Density { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(0)]
        public int Contrast { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(0)]
        public int Gamma { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(0)]
        public int Saturation { get; set; }

        public int IndexOnList { get; set; }

        /// <summary>
        /// Formats has no initializer, so it is null when the JSON has no Formats entry.
        /// </summary>
        public List<FormatCfg> Formats { get; set; }
    }
}
