/*
 * Terminal document for a station with printers: besides location and address data it stores
 * printer settings, and flattens those settings on demand into a list of printer, media and format
 * combinations. The TerminalFormats getter builds that list lazily through RefreshLocalData and is
 * not serialized, so after loading it is rebuilt from Settings on first access.
 */
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model.Alvarix
{
    public class TalreniaStation : AlvarixTerminal
    {
        public static string TokenPrefix = "terminalTalrenia_";
        public override string Type { get; set; } = "TalreniaStation";

        /// <summary>
        /// Overridden without an initializer, so the product is the enum's default value unless
        /// set.
        /// </summary>
        public override MpkTerminalProduct Product { get; set; }

        protected List<TerminalFormat>? terminalFormats;
        [JsonIgnore]
        public List<TerminalFormat> TerminalFormats
        {
            get
            {
                // The refresh is retried on each access while no list exists, because
                // RefreshLocalData only assigns when it finds formats; the returned value can
                // therefore still be null.
                if (terminalFormats == null)
                {
                    this.RefreshLocalData();
                }

                return terminalFormats!;
            }
            set
            {
                terminalFormats = value;
            }
        }

        public TalreniaStationSettings? Settings { get; set; }
        public GpsLocation GpsLocation { get; set; } = new GpsLocation();
        public string? CountryIsoCode { get; set; }
        public string? PostCode { get; set; }
        public string? City { get; set; }
        public string? Address { get; set; }
        public string? Description { get; set; }
        public string? Availability { get; set; }

        public override void RefreshLocalData()
        {
            if (this.Settings != null && this.Settings.PrintersCfg != null && this.Settings.PrintersCfg.Count > 0)
            {
                // This local list shadows the field; printers without medias and medias without
                // formats are skipped, so two printers where one media has three formats yield
                // three entries.
                var terminalFormats = new List<TerminalFormat>();

                foreach (var printerCfg in this.Settings.PrintersCfg)
                {
                    if (printerCfg.Medias != null && printerCfg.Medias.Count > 0)
                    {
                        var medias = printerCfg.Medias.Where(p => p.Formats != null && p.Formats.Count > 0);

                        foreach (var mediaCfg in medias)
                        {
                            terminalFormats.AddRange(mediaCfg.Formats!.Select(formatCfg => new TerminalFormat
                            {
                                FormatName = formatCfg.Name,
                                MediaName = mediaCfg.Name,
                                PrinterName = printerCfg.Name,
                                FormatSizeInfo = formatCfg.CorrectedSizeInfo
                            }));
                        }
                    }
                }

                // When no formats are found the field keeps whatever value it had before.
                if (terminalFormats.Count > 0)
                {
                    this.terminalFormats = terminalFormats;
                }
            }
        }
    }
}
