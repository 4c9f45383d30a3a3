/*
 * Holds a text string with an integer size and a color string.
 */
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class BanerText
    {
        public string Text { get; set; }
        public int Size { get; set; }
        public string Color { get; set; }
    }
}
