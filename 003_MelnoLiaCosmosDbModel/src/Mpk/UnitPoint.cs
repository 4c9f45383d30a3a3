/*
 * Pairs two UnitValue coordinates; FormatCfg uses it for position and size adjustments.
 */
namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class UnitPoint
    {
        public UnitValue X { get; set; }

        public UnitValue Y { get; set; }
    }
}
