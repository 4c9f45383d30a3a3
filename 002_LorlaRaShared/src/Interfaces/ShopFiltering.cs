/*
 * Option rows for shop search filters. The product, delivery and other filters each pair an enum
 * value with display text, a quantity and a checked flag.
 */
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Interfaces;
public class ShopProductFilter
{
    public ProductKind Group { get; set; }
    public ProductKind Value { get; set; }
    public string Text { get; set; }
    public int Quantity { get; set; }
    /// <summary>
    /// Unlike the other two filters, this is nullable, so a product filter also has an unset third
    /// state. Only the product filter has Group and IsExpanded.
    /// </summary>
    public bool? IsChecked { get; set; }
    public bool IsExpanded { get; set; }
}

public class ShopDeliveryFilter
{
    public DeliveryMethod Value { get; set; }
    public string Text { get; set; }
    public int Quantity { get; set; }
    public bool IsChecked { get; set; }
}

public class ShopOtherFilter
{
    public ShopOtherFilterType Value { get; set; }
    public string Text { get; set; }
    public int Quantity { get; set; }
    public bool IsChecked { get; set; }
}
