/*
 * Printer hardware details; LifeCounter stays null when no count is stored.
 */
namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class LocalPrinterInfo
    {
        public string SerialNumber { get; set; }

        public string FirmwareVersion { get; set; }

        public int? LifeCounter { get; set; }
    }
}
