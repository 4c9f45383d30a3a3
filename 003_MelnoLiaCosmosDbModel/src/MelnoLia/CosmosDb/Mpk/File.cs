/*
 * Defines Cosmos DB documents for shop terminals, all partitioned by ShopNumber and tagged with a
 * Type. Log entries are plain records with a Date. State documents keep counters and flags that
 * change through the Update overloads. Those overloads move LastUpdateDate to the current UTC time
 * only when something actually changes. The Talrenia state also folds its list of printer statuses
 * into one calculated status and a LowMedia flag.
 */
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Mpk;



public abstract class MpkTerminalLogBase : CosmosDocument
{
    /// <summary>
    /// Newtonsoft treats a missing Order as -1, so Type, ShopNumber, TN and then the date (-2) are
    /// written ahead of all other properties.
    /// </summary>
    [JsonProperty(Order = -5)]
    public abstract ObjectType Type { get; }

    /// <summary>
    /// Every log and state document of one shop lands in the same partition.
    /// </summary>
    public override string PartitionKey => ShopNumber;

    [JsonProperty(Order = -4)]
    public string ShopNumber { get; set; }

    [JsonProperty(PropertyName = "TN", Order = -3)]
    public int TerminalNumber { get; set; }

    /// <summary>
    /// For example, ShopNumber "S12" and TerminalNumber 3 give "S12-T3".
    /// </summary>
    [JsonIgnore]
    public string FullTerminalNumber => $"{ShopNumber}-T{TerminalNumber}";

    /// <summary>
    /// StringEnumConverter stores the enum member name instead of its numeric value.
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public WorkflowState State { get; set; }

    /// <summary>
    /// Virtual so that subclasses can give the product a default value.
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public virtual MpkTerminalProduct Product { get; set; }

    public string Message { get; set; }
}

public class MpkTerminalLogEntryBase : MpkTerminalLogBase
{
    public override ObjectType Type => ObjectType.Log;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public LogLevel LogLevel { get; set; }

    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public Source Source { get; set; }

    public string User { get; set; }

    [JsonProperty(Order = -2)]
    public DateTimeOffset Date { get; set; }
}

public class TalreniaTerminalLogEntry : MpkTerminalLogEntryBase
{
    public override MpkTerminalProduct Product { get; set; }
    /// <summary>
    /// Starts as an empty list, so a new entry serializes Printers as [] rather than null.
    /// </summary>
    public List<PrinterStatusLog> Printers { get; set; } = new();
}

public class MpkDownloaderTerminalLogEntry : MpkTerminalLogEntryBase
{
    /// <summary>
    /// Downloader entries default their product, while Talrenia entries leave it at the enum
    /// default.
    /// </summary>
    public override MpkTerminalProduct Product { get; set; } = MpkTerminalProduct.MpkDownloader;
}

/// <summary>
/// Mutable per-terminal snapshot. Callers change it through the Update overloads so that
/// LastUpdateDate reflects real changes.
/// </summary>
public class MpkTerminalStateBase : MpkTerminalLogBase {
    [JsonProperty(Order = -2)]
    public DateTimeOffset LastUpdateDate { get; set; }
    public DateTimeOffset StartUpDate { get; set; }

    public DateTimeOffset StatsDate { get; set; }

    public int Orders { get; set; }
    public int Prints { get; set; }
    public int Errors { get; set; }

    [JsonProperty(PropertyName = "SoftVer")]
    public string SoftwareVersion { get; set; }

    /// <summary>
    /// Every state other than Offline counts as online.
    /// </summary>
    public bool IsOnline => State switch
    {
        WorkflowState.Offline => false,
        _ => true
    };

    public override ObjectType Type => ObjectType.State;
    public bool Error { get; set; }

    public void Update(Version ver)
    {
        // Missing text counts as version 0.0. Version equality compares every component, so "1.2"
        // and 1.2.0 are treated as different and the stored version gets rewritten.
        Version dbVer = String.IsNullOrWhiteSpace(SoftwareVersion) ? new Version() : new Version(SoftwareVersion);
        if (dbVer != ver)
        {
            SoftwareVersion = ver.ToString();
            LastUpdateDate = DateTimeOffset.UtcNow;
        }
    }

    /// <summary>
    /// Setting the same state again leaves LastUpdateDate untouched. The overloads below follow the
    /// same pattern.
    /// </summary>
    public void Update(WorkflowState newState)
    {
        if (State != newState)
        {
            State = newState;
            LastUpdateDate = DateTimeOffset.UtcNow;
        }
    }

   

    public void Update(bool error)
    {
        if (error != Error)
        {
            Error = error;
            LastUpdateDate = DateTimeOffset.UtcNow;
        }
    }

    public void Update(int ordersToAdd, int printsToAdd)
    {
        Update(ordersToAdd, printsToAdd, 0);
    }

    /// <summary>
    /// An int argument alone means errors to add. For example, Update(5) raises Errors by 5.
    /// </summary>
    public void Update(int errorsToAdd)
    {
        Update(0, 0, errorsToAdd);
    }

    public void Update(int ordersToAdd, int printsToAdd, int errorsToAdd)
    {
        // The update runs only when at least one amount is positive, and then all three amounts
        // are added as given. All-zero input changes neither the counters nor LastUpdateDate.
        if (ordersToAdd > 0 || printsToAdd > 0 || errorsToAdd > 0)
        {
            Orders += ordersToAdd;
            Prints += printsToAdd;
            Errors += errorsToAdd;
            LastUpdateDate = DateTimeOffset.UtcNow;
        }
    }

    public void Update(string message)
    {
        if (message != Message)
        {
            Message = message;
            LastUpdateDate = DateTimeOffset.UtcNow;
        }
    }

    public void Update(DateTimeOffset statsDate)
    {
        if (statsDate != StatsDate)
        {
            StatsDate = statsDate;
            LastUpdateDate = DateTimeOffset.UtcNow;
        }
    }

    /// <summary>
    /// Resetuje cyfry statystyczne (wszystko poza Errors)
    /// </summary>
    public void ResetStatistic()
    {
        Orders = 0;
        Prints = 0;
        // UtcNow is read twice, so StatsDate and LastUpdateDate can differ by a few ticks.
        StatsDate = DateTimeOffset.UtcNow;
        LastUpdateDate = DateTimeOffset.UtcNow;
    }

    /// <summary>
    /// Resetuje błędy
    /// </summary>
    public void ResetError()
    {
        Errors = 0;
        LastUpdateDate = DateTimeOffset.UtcNow;
    }
}

public class MpkTalreniaTerminalState : MpkTerminalStateBase
{
    public override MpkTerminalProduct Product { get; set; }
    public bool LowMedia { get; set; }

    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public PrinterStatus PrintersCalculatedStatus { get; set; }

    
    public List<PrinterStatusLog> Printers { get; set; } = new();

    /// <summary>
    /// Unlike the other overloads, this one always moves LastUpdateDate, even if the printer list
    /// is unchanged.
    /// </summary>
    public void Update(List<PrinterStatusLog> printers)
    {
        // The caller's list is stored by reference, not copied. Passing null leaves Printers null.
        Printers = printers;
        LastUpdateDate = DateTimeOffset.UtcNow;

        if (printers is not null && printers.Count > 0)
        {
            // The checks run in priority order: Error, then Warning, Printing, Busy/Idle, Offline,
            // and finally Unknown. For example, one Idle and one Offline printer give GS104_Busy.
            if (printers.Any(p => p.Status == PrinterStatus.GS105_Error))
                PrintersCalculatedStatus = PrinterStatus.GS105_Error;

            else if (printers.Any(p => p.Status == PrinterStatus.GS106_Warning))
                PrintersCalculatedStatus = PrinterStatus.GS106_Warning;

            else if (printers.Any(p => p.Status == PrinterStatus.GS103_Printing))
                PrintersCalculatedStatus = PrinterStatus.GS103_Printing;

            else if (printers.Any(p => p.Status == PrinterStatus.GS104_Busy))
                PrintersCalculatedStatus = PrinterStatus.GS104_Busy;

            else if (printers.Any(p => p.Status == PrinterStatus.GS102_Idle))
                PrintersCalculatedStatus = PrinterStatus.GS104_Busy; //Przy Idle chcemy mieć jednak busy

            else if (printers.Any(p => p.Status == PrinterStatus.GS101_Offline))
                PrintersCalculatedStatus = PrinterStatus.GS101_Offline;
            else
                PrintersCalculatedStatus = PrinterStatus.GS100_Unknown;

            // A single printer reporting low media sets the flag for the whole terminal.
            LowMedia = printers.Any(p => p.LowMedia);
        }
        else
        {
            // With a null or empty list there is nothing to combine, so the status falls back to
            // Unknown and LowMedia is cleared.
            PrintersCalculatedStatus = PrinterStatus.GS100_Unknown;
            LowMedia = false;
        }
    }
}

public class MpkDownloaderTerminalState : MpkTerminalStateBase
{
    /// <summary>
    /// Downloader states start with their product already set, unlike the Talrenia state.
    /// </summary>
    public override MpkTerminalProduct Product { get; set; } = MpkTerminalProduct.MpkDownloader;
}
