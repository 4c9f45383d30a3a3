/*
 * Holds one named sub-step of a PtLogItem: its title, details that may carry appended timing text,
 * caller line number, duration and creation time. Null text and a zero line number are left out of
 * the JSON.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public class PtLogStepItem
    {
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string Title { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string Details { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(0)]
        public int LineNumber { get; set; }

        public TimeSpan Duration { get; set; }

        public DateTimeOffset Date { get; set; } = DateTimeOffset.Now;

        public PtLogStepItem()
        {

        }
    }
}
