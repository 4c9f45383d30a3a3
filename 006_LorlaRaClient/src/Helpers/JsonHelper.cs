using Newtonsoft.Json;

namespace LorlaRa.Client.Helpers
{
    /// <summary>
    /// JSON (Newtonsoft) conversion off the calling thread, for the larger texts kept in local storage.
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// The value as JSON, with the given settings or the default ones.
        /// </summary>
        public static Task<string> SerializeAsync(object value, JsonSerializerSettings settings = null)
        {
            return Task.Run(() => JsonConvert.SerializeObject(value, settings));
        }

        /// <summary>
        /// The object read from the JSON text, with the given settings or the default ones; default(T) for a null or empty text.
        /// </summary>
        public static Task<T> DeserializeAsync<T>(string json, JsonSerializerSettings settings = null)
        {
            if (string.IsNullOrEmpty(json))
                return Task.FromResult(default(T));
            return Task.Run(() => JsonConvert.DeserializeObject<T>(json, settings));
        }
    }
}
