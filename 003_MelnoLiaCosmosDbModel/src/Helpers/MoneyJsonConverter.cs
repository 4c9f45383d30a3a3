/*
 * Converts decimal money amounts to and from JSON. Values are written as strings with exactly two
 * decimals in invariant format, so 3.5m becomes "3.50". They are read back from either strings or
 * numbers.
 */
using Newtonsoft.Json;

using System;
using System.Globalization;

namespace MelnoLia.CosmosDb.Model.Helpers;

public class MoneyJsonConverter : JsonConverter<decimal>
{
    // Konwersja obiektu 'decimal' na format zgodny z JSON
    public override void WriteJson(JsonWriter writer, decimal value, JsonSerializer serializer)
    {
        // Converted to InvariantCulture because Json must be compatible
        string formattedValue = value.ToString("F2", CultureInfo.InvariantCulture);
        writer.WriteValue(formattedValue);
    }

    // Konwersja zawartości JSON na obiekt 'decimal'
    public override decimal ReadJson(JsonReader reader, Type objectType, decimal existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // Ujednolicone parsowanie liczby z formatem InvariantCulture
        return reader.Value != null ? Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture) : hasExistingValue ? existingValue : 0.00m;
    }
}
