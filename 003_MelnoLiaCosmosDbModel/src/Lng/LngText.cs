/*
 * A translatable text entry and its key. LngText derives its status from its text, the reference
 * text it was translated from, and the current reference text. The current reference text is not
 * stored in JSON and must be set after loading.
 */
using Newtonsoft.Json;

using System;

namespace MelnoLia.CosmosDb.Model.Lng;

public class LngText
{
    public LngText()
    {
    }

    public LngText(string currentRefText)
    {
        CurrentRefText = currentRefText;
    }

    public LngTextId Id { get; set; }

    public string Text { get; set; }
    public string LastRefText { get; set; }
    public DateTimeOffset? LastUpdate { get; set; }
    public bool AI { get; set; }


    #region NotMappedHumanReadable

    // Aby bylo bardziej czytelne dla czlowieka i do zmiany tylko na etapie importowania
    [JsonIgnore]
    public string CurrentRefText { get; set; }

    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public LngStatus Status
    {
        get
        {
            if (string.IsNullOrWhiteSpace(Text))
            {
                return LngStatus.Untranslated;
            }

            // A changed reference text marks the translation as stale: LastRefText "Save" with
            // CurrentRefText "Save all" gives OutOfDate.
            if (LastRefText != CurrentRefText)
            {
                return AI ? LngStatus.OutOfDateAI : LngStatus.OutOfDate;
            }

            return AI ? LngStatus.TranslatedAI : LngStatus.Translated;
        }
    }

    #endregion

    /// <summary>
    /// Falls back to the reference text when there is no translation. The implicit conversion calls
    /// this, so a null LngText throws there.
    /// </summary>
    public override string ToString()
    {
        return string.IsNullOrWhiteSpace(Text) ? CurrentRefText : Text;
    }

    public static implicit operator string(LngText text)
    {
        return text.ToString();
    }
}


public class LngTextId
{
    public LngTextId(string section, string propertyName)
    {
        Section = section;
        PropertyName = propertyName;
    }

    public string Section { get; }
    public string PropertyName { get; }

    public override string ToString()
    {
        return $"[{Section}].[{PropertyName}]";
    }

    /// <summary>
    /// Compares both parts ordinally. This overload does not override object.Equals or GetHashCode,
    /// so dictionaries and sets still compare by reference.
    /// </summary>
    public bool Equals(LngTextId lngTextId)
    {
        return Section.Equals(lngTextId.Section) && lngTextId.PropertyName.Equals(PropertyName);
    }
}
