/*
 * Holds usage counts for one program and one Month/Year pair, partitioned by Program. The data is
 * a list of days, each with named functionality counters and a list of separately identified
 * detailed items.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public class PtUsageMonitor : CosmosDocument
    {
        public override string PartitionKey => Program;

        /// <summary>
        /// A fresh Guid is made on every construction, and deserialization replaces it only when
        /// the stored JSON has the field; DetailedItem UId works the same way.
        /// </summary>
        public Guid ReportUId { get; set; } = Guid.NewGuid(); 
        public string Program { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
        public List<PtUsageMonitorDay> Days { get; set; } = new List<PtUsageMonitorDay>();
    }

    public class PtUsageMonitorDay
    {
        public int Day { get; set; }
        /// <summary>
        /// Keyed by functionality name with the default ordinal, case-sensitive comparison, so
        /// names differing only in case are separate counters.
        /// </summary>
        public Dictionary<string, PtUsageMonitorFunctionality> Functionalities { get; set; } = new Dictionary<string, PtUsageMonitorFunctionality>();
        public List<PtUsageMonitorDetailedItem> DetailedItems { get; set; } = new List<PtUsageMonitorDetailedItem>();
    }

    public class PtUsageMonitorFunctionality
    {
        public int Counter { get; set; }
        public string Comment { get; set; }
        public DateTimeOffset LastUpdate { get; set; }

    }

    public class PtUsageMonitorDetailedItem
    {
        public Guid UId { get; set; } = Guid.NewGuid();
        public int Counter { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public DateTimeOffset LastUpdate { get; set; }
    }
}
