using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Mpk;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    /// <summary>
    /// One status snapshot per printer, serialized to JSON with the status written as its enum
    /// name.
    /// </summary>
    public class PrinterStatusLog
    {
        public string Name { get; set; }

        /// <summary>
        /// Status as described in CPX driver ASP
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PrinterStatus Status { get; set; }

        /// <summary>
        /// Text representation 'state' of the driver (more detailed than "Status") - also described in CPX driver ASP
        /// </summary>
        public string State { get; set; }
        
        /// <summary>
        /// Count of total prints - nullable because actually some printer doesn't return it
        /// </summary>
        public int? LifeCounter { get; set; }

        /// <summary>
        /// Firmware version 
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Serial Number of printer
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Description about installed media - example: 800 prints - Fuji Colorcard (or other brands)
        /// </summary>
        public string Media { get; set; }

        /// <summary>
        /// Description about remaining prints for given media
        /// </summary>
        public string Remain { get; set; }

        /// <summary>
        /// Description of detected media.
        /// </summary>
        /// <remarks>
        /// In normal scence, this should be not null.<br/>
        /// However, since one of the printer cause exceptions due to null value, this property should be set to nullable string.
        /// </remarks>
        public string Inks { get; set; }

        /// <summary>
        /// Set to true if media is low;
        /// </summary>
        public bool LowMedia { get; set; }
    }
}
