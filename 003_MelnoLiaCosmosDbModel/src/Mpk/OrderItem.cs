/*
 * A priced order line that holds its files. UpdateStatsAndTotals derives the file count and total
 * size from Files, and OrderProduct.UpdateStatsAndTotals runs it on each item before summing the
 * items.
 */
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class OrderItem
{
    /// <summary>
    /// Excluded from both JSON and XML, so each deserialized instance gets a new Guid.
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public Guid TempId { get; set; } = Guid.NewGuid();

    [XmlAttribute]
    public int Quantity { get; set; }

    [JsonConverter(typeof(MoneyJsonConverter))]
    [XmlAttribute]
    public decimal BasePrice { get; set; }

    [JsonConverter(typeof(MoneyJsonConverter))]
    [XmlAttribute]
    public decimal OptionsPrice { get; set; }

    [JsonConverter(typeof(MoneyJsonConverter))]
    [XmlAttribute]
    public decimal Price { get; set; }

    [JsonConverter(typeof(MoneyJsonConverter))]
    [XmlAttribute]
    public decimal Value { get; set; }

    [XmlAttribute]
    public string ProductText { get; set; }

    [XmlAttribute]
    public int FilesCount { get; set; }

    [XmlAttribute]
    public long FilesSize { get; set; }

    public void UpdateStatsAndTotals()
    {
        // Files must not be null; an empty list gives a count and a size of zero.
        this.FilesCount = this.Files.Count;
        this.FilesSize = this.Files.Sum(f => f.FileSize);
    }

    public List<OrderFile> Files { get; set; } = new List<OrderFile>();
}
