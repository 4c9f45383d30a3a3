/*
 * Width and height as UnitValue pairs, used for custom and virtual format sizes.
 */
namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class UnitSize
    {
        public UnitValue Width { get; set; }

        public UnitValue Height { get; set; }
    }
}
