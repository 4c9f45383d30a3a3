/*
 * A flat printer summary of name, brand, model, serial, firmware and counter. Unlike PrinterCfg,
 * its enums carry no converter attribute.
 */
namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class PrinterInfo
    {
        public string PrinterName { get; set; }

        public PrinterBrand? PrinterBrand { get; set; }

        public PrinterModel? PrinterModel { get; set; }

        public string SerialNumber { get; set; }

        public string FirmwareVersion { get; set; }

        public int? LifeCounter { get; set; }
    }
}
