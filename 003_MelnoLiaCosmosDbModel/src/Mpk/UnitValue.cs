/*
 * Holds one measurement as raw Text; nothing here parses the text or checks its units.
 */
namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class UnitValue
    {
        public string Text { get; set; }
    }
}
