// Stand-in for the app's server: file routes. The app uploads a photo straight into its order's
// blob container with a SAS this server signs, then asks the server to process it.
using System.Diagnostics;
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace Backend;

public sealed partial class Handlers
{
    private MpkOrder StorageOrder(string shopNumber, Guid orderUid, Uri storageBaseUri)
    {
        lock (state)
        {
            var order = ShopOrder(shopNumber, orderUid);
            return storageBaseUri == null || storageBaseUri.ToString().TrimEnd('/').Equals(order.StorageUri, StringComparison.OrdinalIgnoreCase)
                ? order : throw ApiError.BadRequest("Not this order's storage.");
        }
    }

    /// <summary>
    /// A SAS for the order's container, made if missing, that lets the app write its photos.
    /// </summary>
    private async Task<object> SasToken(GetSasTokenRequest r, Call _)
    {
        var order = StorageOrder(r.ShopNumber, r.OrderUId, r.StorageBaseUri);
        var grant = await storage.GrantWrite(BlobStore.ContainerOf(order));
        return new GetSasTokenResponse { StorageUri = grant.ContainerUri, SasToken = grant.Sas, StartTime = grant.Start, EndTime = grant.End };
    }

    /// <summary>
    /// Reads the uploaded photo back: its size as shown, capture date and thumbnails.
    /// </summary>
    private async Task<object> ProcessFile(UploadToAzureStorageRequest r, Call _)
    {
        var watch = Stopwatch.StartNew();
        var order = StorageOrder(r.ShopNumber, r.OrderUId, r.StorageBaseUri);
        var photo = await storage.Process(BlobStore.ContainerOf(order), Path.GetFileName(r.StorageFileName ?? string.Empty), r.PrepareMiniatures != false);
        return new UploadToAzureStorageResponse
        {
            StorageUri = order.StorageUri, Width = photo.Width, Height = photo.Height, CaptureDate = photo.CaptureDate,
            Storage = photo.Storage, ServerTokedTime = watch.Elapsed,
        };
    }
}
