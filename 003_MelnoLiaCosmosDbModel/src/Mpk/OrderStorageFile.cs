/*
 * Storage metadata for a resource: the stored extension, its byte size, and flags for which
 * resized copies exist, which OrderResource reads to choose a file name.
 */
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class OrderStorageFile
{
    public string Ext { get; set; }

    public long SizeInBytes { get; set; }

    [JsonIgnore]
    public double SizeInMB
    {
        get { return this.SizeInBytes / 1024.0 / 1024.0; }
    }

    public bool Has128 { get; set; }

    public bool Has512 { get; set; }

    public bool Has1024 { get; set; }

    public bool Has2048 { get; set; }
}
