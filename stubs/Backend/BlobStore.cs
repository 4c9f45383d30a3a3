// Stand-in for the app's server: its blob storage side, on Azurite's development account. Orders
// get a container each; the app uploads with a container SAS signed here, and photos are read
// back for their size, capture date and thumbnails (SkiaSharp).
using System.Text;
using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Sas;
using MelnoLia.CosmosDb.Model.Mpk;
using SkiaSharp;

namespace Backend;

public sealed class BlobStore
{
    /// <summary>
    /// Azurite's well-known development account.
    /// </summary>
    public const string AzuriteEndpoint = "http://127.0.0.1:10000/devstoreaccount1";
    private const string AzuriteAccount = "devstoreaccount1";
    private const string AzuriteKey = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";

    private static readonly int[] ThumbnailSizes = [128, 512, 1024, 2048];

    private readonly StorageSharedKeyCredential credential = new(AzuriteAccount, AzuriteKey);
    private readonly BlobServiceClient service;
    private readonly string endpoint;

    public BlobStore(string endpoint)
    {
        this.endpoint = endpoint.TrimEnd('/');
        service = new BlobServiceClient(new Uri(this.endpoint), credential);
    }

    public sealed record Grant(string ContainerUri, string Sas, DateTimeOffset Start, DateTimeOffset End);

    public sealed record Photo(int Width, int Height, DateTimeOffset? CaptureDate, OrderStorageFile Storage);

    public string ContainerUri(string container) => $"{endpoint}/{container}";

    /// <summary>
    /// An order's container: shop and order id, in the letters a container name allows.
    /// </summary>
    public static string ContainerName(MpkOrder order) =>
        new string($"{order.ShopNumber}-{order.Uid}".ToLowerInvariant().Where(ch => char.IsAsciiLetterOrDigit(ch) || ch == '-').ToArray());

    public static string ContainerOf(MpkOrder order) => new Uri(order.StorageUri).Segments.Last().Trim('/');

    public async Task<Grant> GrantWrite(string container)
    {
        var client = service.GetBlobContainerClient(container);
        // The app links photos as plain "{StorageUri}/{file}" and its cropper loads them cross-origin,
        // as from the real storage: blobs are readable without a token, from any origin.
        await client.CreateIfNotExistsAsync(PublicAccessType.Blob);
        var properties = (await service.GetPropertiesAsync()).Value;
        properties.Cors = [new BlobCorsRule { AllowedOrigins = "*", AllowedMethods = "GET,HEAD,PUT,OPTIONS", AllowedHeaders = "*", ExposedHeaders = "*", MaxAgeInSeconds = 3600 }];
        await service.SetPropertiesAsync(properties);
        var (start, end) = (DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddHours(2));
        var sas = new BlobSasBuilder(BlobContainerSasPermissions.Read | BlobContainerSasPermissions.Add | BlobContainerSasPermissions.Create
                                     | BlobContainerSasPermissions.Write | BlobContainerSasPermissions.List, end)
        { BlobContainerName = container, StartsOn = start, Protocol = SasProtocol.HttpsAndHttp };
        return new Grant(client.Uri.ToString(), sas.ToSasQueryParameters(credential).ToString(), start, end);
    }

    /// <summary>
    /// Decodes an uploaded photo; stores it again under the lower-case name the model links to,
    /// and thumbnails "{name}_{size}{ext}" for each size it is larger than (128 always).
    /// </summary>
    public async Task<Photo> Process(string container, string fileName, bool thumbnails)
    {
        var blobs = service.GetBlobContainerClient(container);
        var blob = blobs.GetBlobClient(fileName);
        if (string.IsNullOrEmpty(fileName) || !await blob.ExistsAsync()) throw ApiError.NotFound;
        var data = (await blob.DownloadContentAsync()).Value.Content.ToArray();

        using var codec = SKCodec.Create(new SKMemoryStream(data)) ?? throw ApiError.Fail(DorroLor.Communication.ErrorCode.UnexpectedError, $"{fileName} is not an image this server reads.");
        using var image = Orient(SKBitmap.Decode(codec), codec.EncodedOrigin);
        var ext = Path.GetExtension(fileName).ToLowerInvariant();
        var name = Path.GetFileNameWithoutExtension(fileName).ToLowerInvariant();
        var storage = new OrderStorageFile { Ext = ext, SizeInBytes = data.Length };

        if (fileName != name + ext) await Upload(blobs, name + ext, data, ContentType(ext));
        foreach (var size in thumbnails ? ThumbnailSizes : [])
        {
            if (size != 128 && Math.Max(image.Width, image.Height) <= size) continue;
            var scale = Math.Min(1f, (float)size / Math.Max(image.Width, image.Height));
            using var small = image.Resize(new SKImageInfo(Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale))), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear));
            using var encoded = small.Encode(ext == ".png" ? SKEncodedImageFormat.Png : ext == ".webp" ? SKEncodedImageFormat.Webp : SKEncodedImageFormat.Jpeg, 85);
            await Upload(blobs, $"{name}_{size}{ext}", encoded.ToArray(), ContentType(ext));
            switch (size)
            {
                case 128: storage.Has128 = true; break;
                case 512: storage.Has512 = true; break;
                case 1024: storage.Has1024 = true; break;
                case 2048: storage.Has2048 = true; break;
            }
        }
        return new Photo(image.Width, image.Height, Exif.CaptureDate(data), storage);
    }

    /// <summary>
    /// Copies every blob of one container into another (used when baskets are merged).
    /// </summary>
    public async Task CopyContainer(string from, string to)
    {
        var source = service.GetBlobContainerClient(from);
        if (!await source.ExistsAsync()) return;
        var target = service.GetBlobContainerClient(to);
        await target.CreateIfNotExistsAsync();
        await foreach (var item in source.GetBlobsAsync())
        {
            var content = (await source.GetBlobClient(item.Name).DownloadContentAsync()).Value;
            await Upload(target, item.Name, content.Content.ToArray(), content.Details.ContentType);
        }
    }

    private static Task Upload(BlobContainerClient container, string name, byte[] data, string contentType) =>
        container.GetBlobClient(name).UploadAsync(new BinaryData(data), new BlobUploadOptions { HttpHeaders = new BlobHttpHeaders { ContentType = contentType } });

    private static string ContentType(string ext) => ext switch
    {
        ".png" => "image/png", ".webp" => "image/webp", ".bmp" => "image/bmp", ".gif" => "image/gif", _ => "image/jpeg",
    };

    /// <summary>
    /// Turns the decoded pixels the way the photo's EXIF orientation says they are shown.
    /// </summary>
    private static SKBitmap Orient(SKBitmap bitmap, SKEncodedOrigin origin)
    {
        var degrees = origin switch
        {
            SKEncodedOrigin.BottomRight or SKEncodedOrigin.BottomLeft => 180,
            SKEncodedOrigin.RightTop or SKEncodedOrigin.LeftTop => 90,
            SKEncodedOrigin.LeftBottom or SKEncodedOrigin.RightBottom => 270,
            _ => 0,
        };
        if (degrees == 0) return bitmap;
        var turned = degrees == 180 ? new SKBitmap(bitmap.Width, bitmap.Height) : new SKBitmap(bitmap.Height, bitmap.Width);
        using (var canvas = new SKCanvas(turned))
        {
            canvas.Translate(turned.Width / 2f, turned.Height / 2f);
            canvas.RotateDegrees(degrees);
            canvas.Translate(-bitmap.Width / 2f, -bitmap.Height / 2f);
            canvas.DrawBitmap(bitmap, 0, 0);
        }
        bitmap.Dispose();
        return turned;
    }
}

/// <summary>
/// The capture date of a JPEG: EXIF DateTimeOriginal, else the IFD0 DateTime.
/// </summary>
public static class Exif
{
    public static DateTimeOffset? CaptureDate(byte[] jpeg)
    {
        if (jpeg.Length < 4 || jpeg[0] != 0xFF || jpeg[1] != 0xD8) return null;
        for (var i = 2; i + 4 < jpeg.Length && jpeg[i] == 0xFF;)
        {
            var length = jpeg[i + 2] << 8 | jpeg[i + 3];
            if (jpeg[i + 1] == 0xE1 && i + 10 < jpeg.Length && Encoding.ASCII.GetString(jpeg, i + 4, 4) == "Exif")
                return FromTiff(jpeg.AsSpan(i + 10, Math.Min(length - 8, jpeg.Length - i - 10)).ToArray());
            if (jpeg[i + 1] == 0xDA) break;
            i += 2 + length;
        }
        return null;
    }

    private static DateTimeOffset? FromTiff(byte[] tiff)
    {
        if (tiff.Length < 8) return null;
        var little = tiff[0] == (byte)'I';
        int U16(int at) => at + 2 > tiff.Length ? 0 : little ? tiff[at] | tiff[at + 1] << 8 : tiff[at] << 8 | tiff[at + 1];
        int U32(int at) => at + 4 > tiff.Length ? 0 : little ? U16(at) | U16(at + 2) << 16 : U16(at) << 16 | U16(at + 2);
        (int Tag, int Value)[] Entries(int ifd) =>
            ifd <= 0 || ifd + 2 > tiff.Length ? [] : Enumerable.Range(0, U16(ifd)).Select(n => ifd + 2 + 12 * n).Select(e => (U16(e), U32(e + 8))).ToArray();
        string Text(int offset) => offset > 0 && offset + 19 <= tiff.Length ? Encoding.ASCII.GetString(tiff, offset, 19) : null;

        var ifd0 = Entries(U32(4));
        var exif = Entries(ifd0.FirstOrDefault(e => e.Tag == 0x8769).Value);
        var text = Text(exif.FirstOrDefault(e => e.Tag == 0x9003).Value) ?? Text(ifd0.FirstOrDefault(e => e.Tag == 0x0132).Value);
        return DateTime.TryParseExact(text, "yyyy:MM:dd HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out var date)
            ? new DateTimeOffset(date, TimeSpan.Zero) : null;
    }
}
