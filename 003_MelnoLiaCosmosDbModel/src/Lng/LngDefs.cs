/*
 * Localization model: LngBaseService is the base for objects whose texts are filled from
 * LngResource documents and carries the resource identity, version and selected culture, while
 * LngEnum<T> maps each enum member to a display text and LngEnumConverter stores it in JSON as an
 * array of K/V objects. The SetFrom overloads copy identity fields and hand the text transfer to
 * LngReflectionHelpers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using MelnoLia.Extensions;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model.Lng;

public abstract class LngBaseService
{
    #region -- Props

    [LngIgnore]
    public string? TranslationId { get; set; }

    [JsonIgnore]
    [XmlIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [LngIgnore]
    public string? TranslationVersion
    {
        get
        {
            // The version is the second underscore-separated part: "Checkout_2.1" gives "2.1" and
            // "a_b_c" gives "b"; an id without an underscore makes the index throw, which is
            // caught and yields an empty string, as does a blank id.
            if (!string.IsNullOrWhiteSpace(TranslationId))
            {
                try
                {
                    var splitted = TranslationId.Split('_');
                    var translation = splitted[0];
                    var version = splitted[1];

                    return version;
                }
                catch (Exception)
                {
                }
            }

            return string.Empty;
        }
    }

    [JsonIgnore]
    [XmlIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [LngIgnore]
    public int Version { get; set; }

    [LngIgnore]
    public Guid? TranslationCosmosUId { get; set; }

    [LngIgnore]
    public string? ETag { get; set; }

    [LngIgnore]
    public string? LngIsoCode { get; set; }

    [LngIgnore]
    public bool IsReference { get { return LngIsoCode == LngResource.ReferenceResourceKey; } }

    [LngIgnore]
    public string? SelectedLng { get; set; }

    [System.Text.Json.Serialization.JsonIgnore]
    [JsonIgnore]
    [LngIgnore]
    public CultureInfo? SelectedCulture { get; set; }

    [System.Text.Json.Serialization.JsonIgnore]
    [JsonIgnore]
    [LngIgnore]
    public RegionInfo? SelectedRegion { get; set; }

    /// <summary>
    /// A null resource, or one whose culture name equals the reference key, falls back to en-US
    /// with no uid or ETag; Version is copied only from a non-null resource.
    /// </summary>
    public void SetSelectedInfo(LngResource res)
    {
        if (res != null && res.CultureInfo.Name != LngResource.ReferenceResourceKey)
        {
            TranslationCosmosUId = res.Uid;
            ETag = res.ETag;
            SelectedLng = res.Culture;
            SelectedCulture = res.CultureInfo;
            SelectedRegion = new RegionInfo(res.CultureInfo.LCID);
        }
        else
        {
            TranslationCosmosUId = null;
            ETag = null;
            SelectedLng = "en-US";
            SelectedCulture = new CultureInfo("en-US");
            SelectedRegion = new RegionInfo(SelectedCulture.LCID);
        }
        if (res != null)
        {
            Version = res.Version;
        }
    }

    public void SetSelectedInfo(LngBaseService lngBaseService)
    {
        // The culture is built before the reference check, so SelectedLng must be non-null and a
        // name CultureInfo accepts even on the fallback path. Unlike the LngResource overload,
        // TranslationId, LngIsoCode and Version are copied on both paths.
        var culture = new CultureInfo(lngBaseService.SelectedLng!);
        if (lngBaseService.SelectedLng != LngResource.ReferenceResourceKey)
        {
            TranslationCosmosUId = lngBaseService.TranslationCosmosUId;
            ETag = lngBaseService.ETag;
            SelectedLng = lngBaseService.SelectedLng;
            SelectedCulture = culture;
            SelectedRegion = new RegionInfo(culture.LCID);
        }
        else
        {
            TranslationCosmosUId = null;
            ETag = null;
            SelectedLng = "en-US";
            SelectedCulture = new CultureInfo("en-US");
            SelectedRegion = new RegionInfo(SelectedCulture.LCID);
        }

        TranslationId = lngBaseService.TranslationId;
        LngIsoCode = lngBaseService.LngIsoCode;
        Version = lngBaseService.Version;
    }

    #endregion

    public LngResource GenerateReferenceResource(string translationId)
    {
        return LngBaseService.GenerateReferenceResourceStatic(translationId, this);
    }

    public static LngResource GenerateReferenceResourceStatic(string translationId, LngBaseService baseService)
    {
        var res = LngReflectionHelpers.ExtractAllTexts(baseService);
        if (res == null)
            return new LngResource { Culture = LngResource.ReferenceResourceKey, TranslationId = translationId };

        // Each extracted item takes its CurrentRefText as Text, so the reference resource holds
        // the texts currently on the service.
        foreach (var item in res)
            item.Text = item.CurrentRefText;

        var lngRes = new LngResource
        {
            Culture = LngResource.ReferenceResourceKey,
            TranslationId = translationId,
            Items = res
        };

        // translationId must contain an underscore here, since the second part is read without a
        // guard; "Checkout_2.1" sets Translation to "Checkout" and the sort version to
        // NormalizeVersion applied to "2.1".
        var splitted = translationId.Split('_');
        lngRes.Translation = splitted[0];
        lngRes.TranslationSortVersion = splitted[1].NormalizeVersion();

        return lngRes;

    }

    /// <summary>
    /// With a localized resource, identity and texts come from it, with the reference resource
    /// passed alongside to SetAllTexts, and SetSelectedInfo then sets culture and Version; without
    /// one, only the selection info of the reference resource is applied and texts stay unchanged.
    /// </summary>
    public void SetFrom(LngResource? localizedResource, LngResource referencedResource)
    {
        if (localizedResource != null)
        {
            TranslationId = localizedResource.TranslationId;
            LngIsoCode = localizedResource.Culture;
            ETag = localizedResource.ETag;
            TranslationCosmosUId = localizedResource.Uid;
            LngReflectionHelpers.SetAllTexts(localizedResource, referencedResource, this);
            // Runs after the copies above, so for a resource in the reference culture it clears
            // the uid and ETag just set.
            SetSelectedInfo(localizedResource);
        }
        else
        {
            SetSelectedInfo(referencedResource);
        }
    }

    /// <summary>
    /// Does nothing for null, unlike the two-argument overload.
    /// </summary>
    public void SetFrom(LngResource? localizedResource)
    {
        if (localizedResource != null)
        {
            TranslationId = localizedResource.TranslationId;
            LngIsoCode = localizedResource.Culture;
            ETag = localizedResource.ETag;
            TranslationCosmosUId = localizedResource.Uid;
            Version = localizedResource.Version;
            LngReflectionHelpers.SetAllTexts(localizedResource, this);
            SetSelectedInfo(localizedResource);
        }
    }

    /// <summary>
    /// Copies with no culture check; SelectedLng is taken from the source's LngIsoCode, not from
    /// its SelectedLng.
    /// </summary>
    public void SetFrom(LngBaseService lng)
    {
        TranslationId = lng.TranslationId;
        LngIsoCode = lng.LngIsoCode;
        ETag = lng.ETag;
        TranslationCosmosUId = lng.TranslationCosmosUId;
        Version = lng.Version;
        LngReflectionHelpers.SetAllTexts(lng, this);
        SelectedLng = lng.LngIsoCode;
        SelectedCulture = lng.SelectedCulture;
        SelectedRegion = lng.SelectedRegion;
    }

}

public class LngSectionAttribute : Attribute
{
}
/// <summary>
/// Marker with no members; LngBaseService puts it on each of its own identity and culture
/// properties.
/// </summary>
public class LngIgnoreAttribute : Attribute
{
}
/// <summary>
/// Free-form list of key and value texts; each pair prints as "Key | Value".
/// </summary>
public class LngDynamic
{
    public List<LngItem> Values = new List<LngItem>();

    public class LngItem
    {
        public string? Key { get; set; }
        public string? Value { get; set; }
        public override string ToString()
        {
            return Key + " | " + Value;
        }
    }
}
/// <summary>
/// Non-generic view of LngEnum&lt;T&gt; that lets LngEnumConverter read and write items as name
/// strings without knowing T.
/// </summary>
public abstract class LngEnumBase
{
    public abstract List<(string LngName, string Value)> GetStringedItems();
    public abstract void SetStringedItem(string key, string value);
}
/// <summary>
/// One enum member with its display text; LngEnum&lt;T&gt; uses the internal constructors, the
/// public parameterless one leaves both unset, and ToString returns only the text.
/// </summary>
public class LngItem<T> where T : Enum
{
    public T Key { get; set; }
    public string Value { get; set; }

    public LngItem() { }

    internal LngItem(T key, string value)
    {
        Key = key;
        Value = value;
    }

    internal LngItem(T key)
    {
        Key = key;
        // Without given text, the default is the member name passed through
        // SplitIfCamelCasePossible.
        Value = key.ToString().SplitIfCamelCasePossible();
    }

    internal void Set(string value)
    {
        Value = value;
    }

    public override string ToString()
    {
        return Value;
    }
}
public class LngEnum<T> : LngEnumBase where T : Enum
{
    public IReadOnlyCollection<LngItem<T>> Values { get; set; }

    /// <summary>
    /// Walks the enum values in GetValues order and takes the first matching pair for each, so
    /// later duplicates are ignored; members with no pair get the default text or, with
    /// IgnoreNotExistingValues, are left out of Values.
    /// </summary>
    public LngEnum(bool IgnoreNotExistingValues, params (T key, string value)[] texts)
    {
        var Items = new List<LngItem<T>>();
        foreach (var enumValue in GetEnumValues())
        {
            if (texts.Any(x => x.key.Equals(enumValue)))
            {
                var item = texts.First(x => x.key.Equals(enumValue));
                Items.Add(new LngItem<T>(item.key, item.value));
            }
            else if (!IgnoreNotExistingValues)
            {
                Items.Add(new LngItem<T>(enumValue));
            }
        }

        this.Values = new ReadOnlyCollection<LngItem<T>>(Items);

    }

    public LngEnum(params (T key, string value)[] texts) : this(false, texts)
    {
    }

    /// <summary>
    /// Fills Values with every enum member at its default text; LngEnumConverter relies on this
    /// constructor before overriding texts from JSON.
    /// </summary>
    public LngEnum()
    {
        if (Values == null)
        {
            List<LngItem<T>> Items = new List<LngItem<T>>();

            foreach (var item in GetEnumValues())
            {
                Items.Add(new LngItem<T>(item));
            }
            Values = new ReadOnlyCollection<LngItem<T>>(Items);
        }
    }

    private IEnumerable<T> GetEnumValues() => Enum.GetValues(typeof(T)).Cast<T>();
    public override List<(string LngName, string Value)> GetStringedItems() => Values.Select(x => (x.Key.ToString(), x.Value)).ToList();
    public override void SetStringedItem(string key, string value)
    {
        try
        {
            // Enum.Parse is case-sensitive here; an unknown name throws and is swallowed, and a
            // member absent from Values is skipped, so such input changes nothing.
            var enumValue = Enum.Parse(typeof(T), key);
            var existing = Values.FirstOrDefault(x => x.Key.Equals((T)enumValue));
            existing?.Set(value);
        }
        catch (Exception)
        {
        }
    }

    public string? this[T key]
    {
        get
        {
            try
            {
                // Returns null for a member left out of Values.
                return Values.FirstOrDefault(x => x.Key!.Equals(key))?.ToString();
            }
            catch (Exception ex)
            {
                return key.ToString() + "(!LngError!)";
            }
        }
    }

    public string? GetValue(string? keyString)
    {
        try
        {
            // Null or empty keys give an empty string; the name match ignores case, and an
            // unmatched name gives null.
            if (string.IsNullOrEmpty(keyString))
                return string.Empty;

            return Values.FirstOrDefault(x => x.Key!.ToString().Equals(keyString!, StringComparison.InvariantCultureIgnoreCase))?.ToString();
        }
        catch (Exception ex)
        {
            return keyString ?? "";
        }
    }

    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
        // With fewer items than enum names, the list is rebuilt in enum order, keeping existing
        // items and adding default-text items for missing members.
        var enumCount = Enum.GetNames(typeof(T)).Length;
        if (Values.Count < enumCount)
        {
            var NewItems = new List<LngItem<T>>();
            foreach (var enumValue in Enum.GetValues(typeof(T)).Cast<T>().ToList())
            {
                var existing = Values.FirstOrDefault(x => x.Key!.Equals(enumValue));
                if (existing == null)
                    existing = new LngItem<T>(enumValue);

                NewItems.Add(existing);
            }
            Values = NewItems;
        }

    }

}

public class LngEnumConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(LngEnum<>);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, Newtonsoft.Json.JsonSerializer serializer)
    {

        // Starts from the parameterless constructor, so all members hold default text and each K/V
        // pair then overrides one; non-object entries are skipped, unknown names are dropped by
        // SetStringedItem, and an object lacking K or V throws.
        var lngEnum = (LngEnumBase)Activator.CreateInstance(objectType)!;

        var array = JArray.Load(reader);
        foreach (var objItem in array.Children<JObject>())
        {
            string key = objItem["K"]!.ToString();
            string value = objItem["V"]!.ToString();

            lngEnum.SetStringedItem(key, value);
        }

        return lngEnum;
    }

    public override void WriteJson(JsonWriter writer, object? value, Newtonsoft.Json.JsonSerializer serializer)
    {
        var lngEnum = (LngEnumBase)value!;
        // Writes one object per item in Values order, with K as the enum member name and V as its
        // text.
        var jArr = new JArray();
        foreach (var (key, lngValue) in lngEnum.GetStringedItems())
        {
            JObject jObjItem = new JObject
            {
                ["K"] = key,
                ["V"] = lngValue
            };

            jArr.Add(jObjItem);
        }

        jArr.WriteTo(writer);
    }
}
