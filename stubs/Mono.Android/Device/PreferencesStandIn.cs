// Stand-in for Essentials' Preferences on Android (SharedPreferences): one JSON file per shared name
// in "shared_prefs" under the data folder, the default one named "<package>_preferences" as on
// Android. Values are kept as Android keeps them: double and DateTimeOffset as text, DateTime as
// its binary long, the rest as themselves; a value read as another type than it was written
// throws, as Android's ClassCastException does.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Maui.Storage;

namespace Android.Device;

/// <summary>
/// Keeps preferences as JSON files, one per shared name, and on every call reads and rewrites the
/// whole file under this instance's lock. Set maps each supported type to a JSON value. Get chooses
/// how to read a value from the type of the default it is given, and a stored value of the wrong
/// type surfaces as an InvalidCastException.
/// </summary>
internal sealed class PreferencesStandIn : IPreferences
{
    readonly object locker = new();

    public bool ContainsKey(string key, string? sharedName = null)
    {
        lock (locker)
            return Load(sharedName).ContainsKey(key);
    }

    public void Remove(string key, string? sharedName = null)
    {
        lock (locker)
        {
            var values = Load(sharedName);
            if (values.Remove(key))
                Save(sharedName, values);
        }
    }

    public void Clear(string? sharedName = null)
    {
        lock (locker)
            Save(sharedName, new JsonObject());
    }

    public void Set<T>(string key, T value, string? sharedName = null)
    {
        CheckIsSupportedType<T>();
        lock (locker)
        {
            var values = Load(sharedName);
            JsonNode? stored = value switch
            {
                string s => JsonValue.Create(s),
                int i => JsonValue.Create(i),
                bool b => JsonValue.Create(b),
                long l => JsonValue.Create(l),
                float f => JsonValue.Create(f),
                double d => JsonValue.Create(d.ToString(CultureInfo.InvariantCulture)),
                DateTime dt => JsonValue.Create(dt.ToBinary()),
                DateTimeOffset dto => JsonValue.Create(dto.ToString("O", CultureInfo.InvariantCulture)),
                _ => null,
            };
            if (stored is null)
                values.Remove(key);
            else
                values[key] = stored;
            Save(sharedName, values);
        }
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        lock (locker)
        {
            if (Load(sharedName)[key] is not JsonValue stored)
                return defaultValue;
            try
            {
                object? value = defaultValue switch
                {
                    null or string => stored.GetValue<string>(),
                    int => stored.GetValue<int>(),
                    bool => stored.GetValue<bool>(),
                    long => stored.GetValue<long>(),
                    float => stored.GetValue<float>(),
                    double => double.Parse(stored.GetValue<string>(), NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture),
                    DateTime => DateTime.FromBinary(stored.GetValue<long>()),
                    DateTimeOffset => DateTimeOffset.Parse(stored.GetValue<string>(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                    _ => defaultValue,
                };
                return (T)value!;
            }
            catch (Exception e) when (e is InvalidOperationException or FormatException)
            {
                throw new InvalidCastException($"Preference '{key}' ({stored.ToJsonString()}) is not a {typeof(T)}.", e);
            }
        }
    }

    /// <summary>Essentials' own check of the types that Preferences keeps (internal, so by reflection).</summary>
    static void CheckIsSupportedType<T>()
    {
        try
        {
            typeof(Microsoft.Maui.Storage.Preferences).GetMethod("CheckIsSupportedType", BindingFlags.Static | BindingFlags.NonPublic)!
                .MakeGenericMethod(typeof(T)).Invoke(null, null);
        }
        catch (TargetInvocationException e) when (e.InnerException is not null)
        {
            throw e.InnerException;
        }
    }

    static string FilePath(string? sharedName)
        => Path.Combine(DeviceSettings.Folder("shared_prefs"), (string.IsNullOrWhiteSpace(sharedName) ? new AppInfoStandIn().PackageName + "_preferences" : sharedName) + ".json");

    /// <summary>
    /// The file is read again on every call and no copy is kept in memory, unlike Android's
    /// SharedPreferences, which keeps its values loaded.
    /// </summary>
    static JsonObject Load(string? sharedName)
        => File.Exists(FilePath(sharedName)) ? JsonNode.Parse(File.ReadAllText(FilePath(sharedName)))!.AsObject() : new JsonObject();

    static void Save(string? sharedName, JsonObject values)
        => File.WriteAllText(FilePath(sharedName), values.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
}
