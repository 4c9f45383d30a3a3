/*
 * Terminal document kind for downloaders: it fixes the Type value and the default product, and its
 * RefreshLocalData override does nothing because it holds no derived data.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;

namespace MelnoLia.CosmosDb.Model.Alvarix
{
    public class AlvarixDownloader : AlvarixTerminal
    {
        public static string TokenPrefix = "terminalDownloader_";
        public override void RefreshLocalData()
        {

        }

        public override string Type { get; set; } = "AlvarixDownloader";

        /// <summary>
        /// Unlike TalreniaStation, the product defaults to the downloader value.
        /// </summary>
        public override MpkTerminalProduct Product { get; set; } = MpkTerminalProduct.MpkDownloader;
    }
}
