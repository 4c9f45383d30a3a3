/*
 * Converts a JsonElement into a typed object by writing it as UTF-8 JSON into an in-memory buffer
 * and deserializing those bytes, with optional serializer options.
 */
using System.Buffers;
using System.Text.Json;

namespace LorlaRa.Client.Services;

public static class JsonExtensions
{
    public static T ToObject<T>(this JsonElement element, JsonSerializerOptions options = null)
    {
        var bufferWriter = new ArrayBufferWriter<byte>();
        // Disposing the writer flushes it, so WrittenSpan holds the full JSON before it is
        // deserialized.
        using (var writer = new Utf8JsonWriter(bufferWriter))
        {
            element.WriteTo(writer);
        }

        return JsonSerializer.Deserialize<T>(bufferWriter.WrittenSpan, options);
    }
}
