/*
 * A per-shop named counter whose number is formatted through a mask of date and counter tokens.
 * CounterFull expands the tokens using the current local clock, and EqualsConfigData compares only
 * the settings part. Kind, StartValue, LastUsage and FirstUsage are stored here, but nothing in
 * this class changes them.
 */
#nullable enable
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class MpkCounter : CosmosDocument
{
    #region Counter Masks
    public const string Year2Digits = "<DateYY>";
    public const string Year4Digits = "<DateYYYY>";
    public const string Month = "<DateMM>";
    public const string Day = "<DateDD>";
    public const string Counter1 = "<Counter1>"; // no leading zeroes
    public const string Counter2 = "<Counter2>"; // 2 digits, leading zeroes
    public const string Counter3 = "<Counter3>"; // 3 digits, leading zeroes
    public const string Counter4 = "<Counter4>"; // 4 digits, leading zeroes
    public const string Counter5 = "<Counter5>"; // 5 digits, leading zeroes
    #endregion

    #region Enums
    public enum CounterOwner
    {
        System = 0,
        Customer = 1
    }

    public enum CounterKind
    {
        Continuous = 0,
        Yearly = 1,
        Monthly = 2,
        Daily = 3
    }
    #endregion

    #region Properties
    /// <summary>
    /// Each counter lives in its shop's partition; a null ShopNumber yields a null key despite the
    /// null-forgiving operator.
    /// </summary>
    public override string PartitionKey => ShopNumber!;

    public string? ShopNumber { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public CounterOwner Owner { get; set; }

    public string? Name { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public CounterKind Kind { get; set; }

    public string? Mask { get; set; }

    public int Counter { get; set; }

    public int StartValue { get; set; } = 1;

    public DateTimeOffset LastUsage { get; set; }

    public bool FirstUsage { get; set; } = true;
    #endregion

    /// <summary>
    /// CounterFull by Counter and Mask
    /// </summary>
    public string CounterFull
    {
        get
        {
            // A counter still at 0 shows "-" instead of an expanded mask.
            if (Counter == 0)
            {
                return "-";
            }

            // Counter tokens pad without truncating: with Counter 7, "<Counter3>" gives "007", and
            // with Counter 1234 it gives "1234". Date tokens use the local clock at read time, not
            // LastUsage. "<DateYY>" is the year minus 2000 and unpadded, so a year ending in 05
            // gives "5". A null Mask throws here.
            return Mask!.Replace(Counter1, Counter.ToString())
                .Replace(Counter2, Counter.ToString("D2"))
                .Replace(Counter3, Counter.ToString("D3"))
                .Replace(Counter4, Counter.ToString("D4"))
                .Replace(Counter5, Counter.ToString("D5"))
                .Replace(Year2Digits, (DateTimeOffset.Now.LocalDateTime.Year - 2000).ToString())
                .Replace(Year4Digits, DateTimeOffset.Now.LocalDateTime.Year.ToString())
                .Replace(Month, DateTimeOffset.Now.LocalDateTime.Month.ToString("D2"))
                .Replace(Day, DateTimeOffset.Now.LocalDateTime.Day.ToString("D2"));
        }
    }

    /// <summary>
    /// LastUsage for display
    /// </summary>
    public string LastUsageDisplay => LastUsage == DateTimeOffset.MinValue ? "-" : LastUsage.LocalDateTime.ToString();

    /// <summary>
    /// Compares the configuration data (shop, owner, name, kind, mask and start value) with another counter.
    /// </summary>
    /// <param name="other">MpkCounter</param>
    /// <returns>bool equal</returns>
    public bool EqualsConfigData(MpkCounter? other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Counter, LastUsage, FirstUsage and document fields are left out, so two counters at
        // different values still compare equal. Strings are compared ordinally and
        // case-sensitively.
        return
            ShopNumber == other.ShopNumber &&
            Owner == other.Owner &&
            Name == other.Name &&
            Kind == other.Kind &&
            Mask == other.Mask &&
            StartValue == other.StartValue;
    }
}
