// Stand-in for Essentials' SecureStorage on Android (encrypted shared preferences): the values in
// one JSON file, "secure_storage.json" under the data folder, kept apart from Preferences. It is not
// encrypted: this device's data folder is its owner's.
using System.Text.Json;
using Microsoft.Maui.Storage;

namespace Android.Device;

internal sealed class SecureStorageStandIn : ISecureStorage
{
    readonly object locker = new();

    public Task<string?> GetAsync(string key)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(key);
        lock (locker)
            return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
    }

    public Task SetAsync(string key, string value)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(key);
        ArgumentNullException.ThrowIfNull(value);
        lock (locker)
        {
            var values = Load();
            values[key] = value;
            Save(values);
        }
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        lock (locker)
        {
            var values = Load();
            if (values.Remove(key))
                Save(values);
        }
        return true;
    }

    public void RemoveAll()
    {
        lock (locker)
            Save([]);
    }

    static string FilePath => Path.Combine(DeviceSettings.Folder(""), "secure_storage.json");

    static Dictionary<string, string> Load()
        => File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? [] : [];

    static void Save(Dictionary<string, string> values)
        => File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
}
