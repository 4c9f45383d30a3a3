/*
 * Configures one printer used by a station: its identity, virtual and file-printer options,
 * connection type, local hardware info, and its media list, which in turn holds formats.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class PrinterCfg
    {
        public string Name { get; set; }

        /// <summary>
        /// A nullable enum stored by name; it stays null when the document has no value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PrinterModel? PrinterModel { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PrinterBrand? PrinterBrand { get; set; }

        public bool IsVirtualPrinter { get; set; }

        public string VirtualPrinterName { get; set; }

        public bool IsFilePrinter { get; set; }

        public bool IgnoreExtendedRefreshMode { get; set; }

        public bool AddEndOfOrderMarker { get; set; }

        public string FilePrinterDefDestPath { get; set; }

        public string FilePrinterDefPattern { get; set; }

        /// <summary>
        /// Each entry identifies a printer by name, model and brand.
        /// </summary>
        public List<PrinterKeyDef> DryLabPrinters { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ConnectionTypes ConnectionType { get; set; }

        public int IndexOnList { get; set; }

        public string PhysicalName { get; set; }

        public LocalPrinterInfo LocalPrinterInfo { get; set; }

        public List<MediaCfg> Medias { get; set; }
        
    }
}
