/*
 * Describes a crop and transform as decimals: rotation, scale, natural and cropped size, aspect
 * ratio and position. Each property carries both a Newtonsoft JsonProperty and a System.Text.Json
 * JsonPropertyName, so either serializer reads and writes the same camelCase keys.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace LorlaRa.Client.Interfaces
{
    public class CropperImage
    {
        /// <summary>
        /// When renaming a key, change both attributes, or the two serializers would disagree on
        /// the name.
        /// </summary>
        [JsonProperty("rotate")] 
        [JsonPropertyName("rotate")]
        public decimal Rotate { get; set; }

        [JsonProperty("scaleX")]
        [JsonPropertyName("scaleX")]
        public decimal ScaleX { get; set; }

        [JsonProperty("scaleY")]
        [JsonPropertyName("scaleY")]
        public decimal ScaleY { get; set; }

        [JsonProperty("naturalWidth")] 
        [JsonPropertyName("naturalWidth")]
        public decimal NaturalWidth { get; set; }

        [JsonProperty("naturalHeight")] 
        [JsonPropertyName("naturalHeight")]
        public decimal NaturalHeight { get; set; }

        [JsonProperty("aspectRatio")]
        [JsonPropertyName("aspectRatio")]
        public decimal AspectRatio { get; set; }

        [JsonProperty("width")]
        [JsonPropertyName("width")]
        public decimal Width { get; set; }

        [JsonProperty("height")]
        [JsonPropertyName("height")]
        public decimal Height { get; set; }

        [JsonProperty("left")]
        [JsonPropertyName("left")]
        public decimal Left { get; set; }

        [JsonProperty("top")]
        [JsonPropertyName("top")]
        public decimal Top { get; set; }
    }
}
