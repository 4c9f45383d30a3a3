/*
 * A page of an order product that holds its files. UpdateStatsAndTotals sums their billing file
 * costs, and OrderProduct runs it on every page before adding up the page totals.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class Page
{

    [XmlAttribute]
    public string ProductText { get; set; }

    [XmlIgnore]
    public int BillingFileCosts { get; set; }

    public void UpdateStatsAndTotals()
    {
        this.BillingFileCosts = this.Files.Sum(f => f.BillingFileCosts);
    }

    public List<PageFile> Files { get; set; } = new List<PageFile>();
}
