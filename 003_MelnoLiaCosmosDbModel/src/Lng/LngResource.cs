/*
 * Model for translation resources. LngResource is the Cosmos document for one translation and
 * culture, holding its texts and counters by status. LngResourceSimple carries the same metadata
 * without Items, for listings. Update recounts the counters from Items, and OnDeserializedMethod
 * fills Translation and TranslationSortVersion from TranslationId when they are missing.
 * XmlLngResources, XmlLngItems and XmlLngItem form the XML exchange format and convert to and from
 * LngResource; XmlLngHelper serializes any type to or from an XML string.
 */
using Newtonsoft.Json;

using MelnoLia.Extensions;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model.Lng;

/// <summary>
/// Built from a full LngResource through the copying constructor, or read from JSON using the same
/// names, including the Cosmos system fields id, _etag, _ts and ttl.
/// </summary>
public class LngResourceSimple
{
    /// <summary>
    /// Cache for DeletedAt, filled on its first read.
    /// </summary>
    [JsonIgnore]
    private DateTime? deleteAt;

    [JsonProperty(PropertyName = "id")]
    public string SystemId { get; set; } = Guid.NewGuid().ToString();

    [JsonProperty(PropertyName = "Uid")]
    public Guid Uid { get; set; } = Guid.NewGuid();

    [JsonProperty(PropertyName = "_etag")]
    public string ETag { get; set; }

    [JsonProperty(PropertyName = "_ts")]
    public long Timestamp { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "ttl")]
    public int? TimeToLive { get; set; }

    /// <summary>
    /// Null when no ttl is set. Otherwise it is _ts converted with ToDate plus ttl seconds, so ttl
    /// 3600 gives one hour after the timestamp. The result is cached, so later changes to Timestamp
    /// or TimeToLive do not change it on the same instance.
    /// </summary>
    [JsonIgnore]
    public DateTime? DeletedAt => TimeToLive == null
        ? null
        : this.deleteAt ??= this.Timestamp.ToDate().AddSeconds(this.TimeToLive.Value);

    /// <summary>
    /// Same key as LngResource, so both shapes address the same partition.
    /// </summary>
    [JsonIgnore]
    [XmlIgnore]
    public string PartitionKey => TranslationId;

    [JsonIgnore]
    [XmlIgnore]
    [Obsolete("Nie ma w CosmosDb3")]
    public CosmosDocumentLink DocumentLink => new CosmosDocumentLink(SelfLink, PartitionKey);

    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public LngResource.LngSnapshotType SnapshotType { get; set; }

    public int Version { get; set; } = 1;

    public DateTime CreateDate { get; set; }

    public DateTime? ExpiredDate { get; set; }

    public string TranslationId { get; set; }

    public string Translation { get; set; }

    public string TranslationSortVersion { get; set; }

    public string Culture { get; set; }

    public bool IsAvailable { get; set; }
    public bool IsObsolete { get; set; }

    public int TotalCount { get; set; }

    public int Untranslated { get; set; }

    public int Translated { get; set; }

    public int OutOfDate { get; set; }

    public int TranslatedAI { get; set; }

    public int OutOfDateAI { get; set; }

    public DateTimeOffset LastUpdate { get; set; }
    public DateTimeOffset LastRefUpdate { get; set; }


    [JsonProperty(PropertyName = "_self")]
    [JsonIgnore]
    [XmlIgnore]
    [Obsolete("Nie ma w CosmosDb3")]
    public string SelfLink { get; set; }

    public string LogChangesByUser { get; set; }

    #region NotSerialize Methods

    [JsonIgnore]
    public bool IsReference => Culture == LngResource.ReferenceResourceKey;

    [JsonIgnore]
    [XmlIgnore]
    public CultureInfo CultureInfo
    {
        get
        {
            // Only the part before the first ';' is used as the culture name, so "hu-HU;some/path"
            // gives hu-HU. A null Culture throws here.
            return this.Culture.Contains(";")
                ? new CultureInfo(this.Culture.Substring(0, this.Culture.IndexOf(';'))) //Translation HUN_v4;ASP.NET:_Shared/Navigation/Search_Default!Default!HU is not a valid culture 
                : new CultureInfo(this.Culture);
        }
    }

    /// <summary>
    /// Display-only values set by Translate; they are not written to JSON.
    /// </summary>
    [JsonIgnore]
    public string CultureNameDisplay { get; set; }

    [JsonIgnore]
    public string CompleteInDisplay { get; set; }

    [JsonIgnore]
    public double TranslationByHumanPercentage
    {
        get
        {
            // Counts both current and out-of-date human translations: Translated 30 plus OutOfDate
            // 10 over TotalCount 80 gives 50. A zero numerator returns 0 without dividing.
            var totalHumanCount = this.OutOfDate + this.Translated;
            return totalHumanCount == 0 ? 0 : (double)totalHumanCount / this.TotalCount * 100;
        }
    }

    [JsonIgnore]
    public double TranslationByAIPercentage
    {
        get
        {
            var totalAICount = this.OutOfDateAI + this.TranslatedAI;
            // Same calculation as the human share, using TranslatedAI and OutOfDateAI.
            return totalAICount == 0 ? 0 : (double)totalAICount / this.TotalCount * 100;
        }
    }

    #endregion



    /// <summary>
    /// Needs a Culture that yields a valid CultureInfo. With the numbers above and no AI texts,
    /// CompleteInDisplay reads "Completed in H:50.00%  AI:0.00%". F2 follows the current culture,
    /// so the decimal separator may differ.
    /// </summary>
    public void Translate()
    {
        CultureNameDisplay = CultureInfo.EnglishName + " (" + CultureInfo.Name + ")";
        CompleteInDisplay = $"Completed in H:{TranslationByHumanPercentage.ToString("F2")}%  AI:{TranslationByAIPercentage.ToString("F2")}%";
    }

    public LngResourceSimple()
    {
    }

    /// <summary>
    /// Copies every stored field except Items and SelfLink. A field added to both classes must also
    /// be copied here, or listings will show its default.
    /// </summary>
    public LngResourceSimple(LngResource lngResourceFull)
    {
        this.SystemId = lngResourceFull.SystemId;
        this.Uid = lngResourceFull.Uid;
        this.ETag = lngResourceFull.ETag;
        this.Timestamp = lngResourceFull.Timestamp;
        this.TimeToLive = lngResourceFull.TimeToLive;

        this.SnapshotType = lngResourceFull.SnapshotType;
        this.Version = lngResourceFull.Version;
        this.CreateDate = lngResourceFull.CreateDate;
        this.ExpiredDate = lngResourceFull.ExpiredDate;
        this.TranslationId = lngResourceFull.TranslationId;
        this.Translation = lngResourceFull.Translation;
        this.TranslationSortVersion = lngResourceFull.TranslationSortVersion;
        this.Culture = lngResourceFull.Culture;
        this.TotalCount = lngResourceFull.TotalCount;
        this.Untranslated = lngResourceFull.Untranslated;
        this.Translated = lngResourceFull.Translated;
        this.OutOfDate = lngResourceFull.OutOfDate;
        this.LastUpdate = lngResourceFull.LastUpdate;
        this.LastRefUpdate = lngResourceFull.LastRefUpdate;
        this.IsAvailable = lngResourceFull.IsAvailable;
        this.IsObsolete = lngResourceFull.IsObsolete;
        this.LogChangesByUser = lngResourceFull.LogChangesByUser;
        this.TranslatedAI = lngResourceFull.TranslatedAI;
        this.OutOfDateAI = lngResourceFull.OutOfDateAI;
    }
}

/// <summary>
/// Partitioned by TranslationId, so all cultures and snapshots of one translation share one
/// partition.
/// </summary>
public class LngResource : CosmosDocument
{
    /// <summary>
    /// Culture value that marks the reference resource; IsReference checks for it.
    /// </summary>
    public static readonly string ReferenceResourceKey = "ref";

    #region Model

    /// <summary>
    /// Stored by name through StringEnumConverter, so the names must stay stable for existing
    /// documents; the numbers 0 and 2 matter only in code.
    /// </summary>
    public enum LngSnapshotType
    {
        Active,
        Archive = 2
    }

    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public LngSnapshotType SnapshotType { get; set; }

    public int Version { get; set; } = 1;

    public DateTime CreateDate { get; set; }
    public DateTime? ExpiredDate { get; set; }

    [XmlIgnore]
    public override string PartitionKey => TranslationId;

    public string TranslationId { get; set; }
    public string Translation { get; set; }
    public string TranslationSortVersion { get; set; }

    public bool IsAvailable { get; set; }
    public bool IsObsolete { get; set; }
    [Obsolete("2023.05.03 Now use Culture")]
    public string LngIsoCode { get; set; }
    /// <summary>
    /// HTTP_CODE;AZURE_PATH
    /// </summary>
    public string Culture { get; set; }

    public int TotalCount { get; set; }
    public int Untranslated { get; set; }
    public int Translated { get; set; }
    public int OutOfDate { get; set; }

    public int TranslatedAI { get; set; }
    public int OutOfDateAI { get; set; }

    public DateTimeOffset LastUpdate { get; set; }

    public DateTimeOffset LastRefUpdate { get; set; }


    /// <summary>
    /// Must be non-null before Update is called.
    /// </summary>
    public List<LngText> Items { get; set; }
    #endregion

    #region NotSerialize Methods

    [JsonIgnore]
    public bool IsReference => Culture == LngResource.ReferenceResourceKey;

    [JsonIgnore]
    [XmlIgnore]
    public CultureInfo CultureInfo
    {
        get
        {
            return this.Culture.Contains(";")
                ? new CultureInfo(this.Culture.Substring(0, this.Culture.IndexOf(';'))) //Translation HUN_v4;ASP.NET:_Shared/Navigation/Search_Default!Default!HU is not a valid culture 
                : new CultureInfo(this.Culture);
        }
    }

    [JsonIgnore]
    public double TranslationByHumanPercentage
    {
        get
        {
            var totalHumanCount = this.OutOfDate + this.Translated;
            return totalHumanCount == 0 ? 0 : (double)totalHumanCount / this.TotalCount * 100;
        }
    }

    [JsonIgnore]
    public double TranslationByAIPercentage
    {
        get
        {
            var totalAICount = this.OutOfDateAI + this.TranslatedAI;
            return totalAICount == 0 ? 0 : (double)totalAICount / this.TotalCount * 100;
        }
    }
    #endregion
    public string LogChangesByUser { get; set; }

    public LngResource()
    {
    }


    /// <summary>
    /// Recounts from zero so the totals always match Items: items with the statuses Untranslated,
    /// Translated and TranslatedAI give TotalCount 3 and 1 in each of those three counters. Each
    /// Status is computed from its LngText, so CurrentRefText must be set first to detect stale
    /// texts. An unknown status throws, and LastUpdate gets the local current time.
    /// </summary>
    public void Update()
    {
        TotalCount = 0;
        Untranslated = 0;
        Translated = 0;
        OutOfDate = 0;
        TranslatedAI = 0;
        OutOfDateAI = 0;

        foreach (var item in this.Items)
        {
            TotalCount++;
            switch (item.Status)
            {
                case LngStatus.Untranslated:
                    Untranslated++;
                    break;
                case LngStatus.Translated:
                    Translated++;
                    break;
                case LngStatus.OutOfDate:
                    OutOfDate++;
                    break;
                case LngStatus.TranslatedAI:
                    TranslatedAI++;
                    break;
                case LngStatus.OutOfDateAI:
                    OutOfDateAI++;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        LastUpdate = DateTimeOffset.Now;
    }

    /// <summary>
    /// Newtonsoft calls this after reading the document. A TranslationId of "HUN_v4" gives
    /// Translation "HUN" and the normalized form of "v4". With no underscore, Translation becomes
    /// the whole id, index 1 then throws and the catch leaves TranslationSortVersion unchanged. A
    /// null TranslationId changes nothing.
    /// </summary>
    [OnDeserialized]
    internal void OnDeserializedMethod(StreamingContext context)
    {
        // Temporary code because there is no property Transition & TransitionSortVersion in the database
        if (string.IsNullOrEmpty(Translation) || string.IsNullOrEmpty(TranslationSortVersion))
        {
            try
            {
                string[] splitTranslationId = this.TranslationId.Split('_');
                this.Translation = splitTranslationId[0];
                this.TranslationSortVersion = splitTranslationId[1].NormalizeVersion();
            }
            catch (Exception)
            {
            }
        }
    }
}


/// <summary>
/// Object encapsulate translation data used to export and import data from/to xml file
/// </summary>
[XmlRoot("Resources")]
public class XmlLngResources
{
    /// <summary>
    /// Written by XmlSerializer as a &lt;Resources&gt; root holding &lt;Items&gt; and the
    /// translation metadata elements.
    /// </summary>
    [XmlElement("Items")]
    public XmlLngItems XmlLngItems { get; set; } = new();

    /// <summary>
    /// Translation Unique Guid Id
    /// </summary>
    [XmlElement("TranslationUid")]
    public Guid Guid { get; set; }

    /// <summary>
    /// Lng Resource ETag
    /// </summary>
    [XmlElement("TranslationETag")]
    public string ETag { get; set; }

    /// <summary>
    /// Translation version
    /// </summary>
    [XmlElement("TranslationVersion")]
    public string TranslationVersion { get; set; }

    /// <summary>
    /// Name of Translation
    /// </summary>
    [XmlElement("Translation")]
    public string Translation { get; set; }

    /// <summary>
    /// Culture
    /// </summary>
    [XmlElement("TranslationCulture")]
    public string TranslationCulture { get; set; }

    /// <summary>
    /// Converts the XML data from a translation resource to a local LngResource data model.
    /// </summary>
    /// <param name="translation">Translation Name</param>
    /// <param name="translationVersion">Translation Version</param>
    /// <param name="culture">Culture</param>
    /// <returns></returns>
    public LngResource ConvertToLngResource(string translation, string translationVersion, string culture)
    {
        // The metadata comes from the parameters; this object's Guid, ETag and translation fields
        // are not read.
        LngResource lngResource = new LngResource()
        {
            Culture = culture,
            SnapshotType = LngResource.LngSnapshotType.Active,
            Version = 1,
            Items = new()
        };

        lngResource.Translation = translation;
        // The sort version uses NormalizeVersion while the id uses ExtractVersion, so the two
        // forms of the version may differ.
        lngResource.TranslationSortVersion = translationVersion.NormalizeVersion();
        lngResource.TranslationId = translation + "_" + translationVersion.ExtractVersion();

        foreach (var item in this.XmlLngItems.ItemList)
        {
            var newText = new LngText()
            {
                CurrentRefText = item.LocalRefText,
                Text = item.LocalText,
            };

            var lngTextId = new LngTextId(item.Section, item.ID);
            newText.Id = lngTextId;
            // A missing or unreadable timestamp becomes the current UTC time, so LastUpdate is
            // never null here.
            newText.LastUpdate = CustomDateTimeConverter(item.LocalTimestamp);
            lngResource.Items.Add(newText);
        }

        return lngResource;
    }

    /// <summary>
    /// Converts data from an LngResource object (in local db) to a serializable object XmlLngResources for  use with mcTranslationMaintenance.
    /// </summary>
    /// <param name="lngResource"></param>
    public void ConvertFromLngResource(LngResource lngResource)
    {
        // Items are appended to the existing list, so converting twice into the same object
        // duplicates them. lngResource.Items must be non-null.
        this.Guid = lngResource.Uid;
        this.ETag = lngResource.ETag;
        this.TranslationVersion = lngResource.TranslationSortVersion;
        this.Translation = lngResource.Translation;
        this.TranslationCulture = lngResource.Culture;

        foreach (var item in lngResource.Items)
        {
            // The timestamp uses the pattern that CustomDateTimeConverter tries first. A missing
            // LastUpdate is written as the local current time.
            var lngItem = new XmlLngItem()
            {
                ID = item.Id.PropertyName,
                Section = item.Id.Section,
                LocalText = item.Text,
                LocalRefText = item.CurrentRefText,
                LocalTimestamp =
                    (item.LastUpdate?.ToString("yyyy.MM.dd @ HH:mm") ?? DateTime.Now.ToString("yyyy.MM.dd @ HH:mm"))
            };

            this.XmlLngItems.ItemList.Add(lngItem);
        }
    }

    /// <summary>
    /// All dates are in InvariantCulture, because this is the property saved in DB.
    /// </summary>
    /// <param name="localTimestamp"></param>
    /// <returns>Nullable DateTimeOffset now</returns>
    private DateTimeOffset? CustomDateTimeConverter(string localTimestamp)
    {
        // Tries the export pattern first, then any invariant-culture form. Text without an offset
        // takes the local offset.
        const string dateFormat = "yyyy.MM.dd @ HH:mm";
        if (DateTimeOffset.TryParseExact(localTimestamp, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateResult))
        {
            return dateResult;
        }
        if (DateTimeOffset.TryParse(localTimestamp, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateResult))
        {
            return dateResult;
        }

        return DateTimeOffset.UtcNow;
    }
}

/// <summary>
/// The list maps to repeated &lt;Item&gt; elements placed directly inside &lt;Items&gt;, with no
/// extra wrapper.
/// </summary>
public class XmlLngItems
{
    [XmlElement("Item")]
    public List<XmlLngItem> ItemList { get; set; } = new List<XmlLngItem>();
}

/// <summary>
/// One text entry written as XML attributes. The JsonProperty names give short keys when the type
/// is written as JSON, and a null RefTxt or LocalTimestamp is then left out.
/// </summary>
public class XmlLngItem
{
    /// <summary>
    /// Section X Property of LngText
    /// </summary>
    [XmlAttribute("Section")]
    [JsonProperty("Sec")]
    public string Section { get; set; }

    /// <summary>
    /// Address Text part id (PropertyName o LngText model)
    /// </summary>
    [XmlAttribute("ID")]
    public string ID { get; set; }

    /// <summary>
    /// Text property of LngText model
    /// </summary>
    [XmlAttribute("LocalText")]
    [JsonProperty("Txt")]
    public string LocalText { get; set; }

    /// <summary>
    /// Reference text (RefTxt)
    /// </summary>
    [XmlAttribute("LocalRefText")]
    [JsonProperty("RefTxt", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [global::System.ComponentModel.DefaultValue(null)]
    public string LocalRefText { get; set; }

    [XmlAttribute(AttributeName = "LocalTimestamp")]
    [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
    [global::System.ComponentModel.DefaultValue(null)]
    public string LocalTimestamp { get; set; }
}

public class XmlLngHelper
{
    /// <summary>
    /// The XML root must match what T expects, or Deserialize throws InvalidOperationException.
    /// </summary>
    public static T DeserializeFromXml<T>(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using StringReader reader = new StringReader(xml);
        return (T)serializer.Deserialize(reader);
    }

    /// <summary>
    /// StringWriter reports UTF-16, so the XML declaration written here says utf-16.
    /// </summary>
    public static string SerializeToXml<T>(T obj)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using StringWriter writer = new StringWriter();
        serializer.Serialize(writer, obj);
        return writer.ToString();
    }
}
