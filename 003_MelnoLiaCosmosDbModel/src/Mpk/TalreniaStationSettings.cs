/*
 * Settings for a whole station: its printer configurations (each down to media and formats),
 * slideshow and dialog intervals, phone prefix, lock flag and minimum log level.
 */
using System.Collections.Generic;
using MelnoLia.CosmosDb.Mpk;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class TalreniaStationSettings
    {
        public string Name { get; set; }

        public List<PrinterCfg> PrintersCfg { get; set; }

        public string CurrentConfigVersionString { get; set; }

        public int SlideshowInterval { get; set; }

        public bool AutoBreakSlideshowWhenPrinterError { get; set; }

        public string PhoneNumberPrefix { get; set; }
        
        public int AutoCloseDialogInterval { get; set; }

        public bool Locked { get; set; }
        
        /// <summary>
        /// Defaults to InfoMessage when the document has no value, and is stored by member name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public LogLevel MinLogLevel { get; set; } = LogLevel.InfoMessage;
    }
}
