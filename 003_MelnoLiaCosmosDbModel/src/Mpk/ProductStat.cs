/*
 * Counts products of one kind, exposed as a Key (the enum name) and Value pair.
 */
namespace MelnoLia.CosmosDb.Model.Mpk;

public class ProductStat
{
    public ProductKind Kind { get; set; }
    public int Quantity { get; set; }
    public string Key => Kind.ToString();
    public int Value => Quantity;
}
