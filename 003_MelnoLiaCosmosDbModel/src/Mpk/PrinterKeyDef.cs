/*
 * Identifies a printer by name, model and brand; model and brand cannot be null here.
 */
namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class PrinterKeyDef
    {
        public string PrinterName { get; set; }

        public PrinterModel PrinterModel { get; set; }

        public PrinterBrand PrinterBrand { get; set; }
    }
}
