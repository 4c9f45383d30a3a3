/*
 * Column headers for a table of ordered products, followed by the summary lines from products
 * value and charges through discount, VAT and total.
 */
using MelnoLia.CosmosDb.Model.Lng;

namespace LorlaRa.Shared.Localization.SectionsServer;
public class OrderProductPresenter
{
    public string Product { get; set; } = "Product";
    public string Qty {  get; set; } = "Qty";
    public string FileNames { get; set; } = "File name(s)";
    public string Price { get; set; } = "Price";
    public string Value { get; set; } = "Value";
    public string FilesCount { get; set; } = "file(s)";
    public string ProductText {  get; set; } = "Text:";

    /// <summary>
    /// Holds a punctuation mark rather than a phrase and is the only member here with LngIgnore.
    /// </summary>
    [LngIgnore]
    public string Comma { get; set; } = ",";
    public string Summary { get; set; } = "Summary:";

    public string ProductsValue {  get; set; } = "Products value";
    public string BaseCharge { get; set; } = "Base charge";

    public string ShipmentCost {  get; set; } = "Shipment cost";

    public string Discount { get; set; } = "Discount";

    public string TotalWithVat {  get; set; } = "Total incl. VAT";
    /// <summary>
    /// string.Format(VatValue, 23) gives "VAT value 23 (%)".
    /// </summary>
    public string VatValue { get; set; } = "VAT value {0} (%)";
    public string Total { get; set; } = "Total";

}
