/*
 * Cached product entry with its last-use time and its lowest 30-day price.
 */
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Interfaces;

public class MpkProductCache
{
    public MpkProduct Product { get; set; }
    public DateTime LastUse { get; set; }
    public decimal? MinimalPriceFrom30Days { get; set; }
}
