/*
 * Handles the file calls to the shop back end for one order's storage. One method asks for a SAS
 * token scoped to a shop, order and storage base URI, with its own 20 second timeout. The other
 * posts upload details through the inherited PostAsync. The upload route is a public field so that
 * FileApiJavaScriptService can build an absolute URL from it and send the same request from the
 * browser.
 */
using LorlaRa.Shared.Communication;
using System.Threading;
using System.Threading.Tasks;

namespace LorlaRa.Client.Services.Api;

public class FileApiService : BaseApiService
{
    #region Fields (1)

    /// <summary>
    /// Relative route shared with FileApiJavaScriptService, which resolves it against the client
    /// URL; changing it moves both upload paths.
    /// </summary>
    public readonly string UploadOrderResourceEndpoint = "shop/File/processing-file-azure-storage";

    #endregion Fields

    #region Constructors (1)

    public FileApiService(MpkClient mpkClient) : base(mpkClient)
    {
    }

    #endregion Constructors

    #region Methods (2)

    public async Task<GetSasTokenResponse?> GetAzureStorage2SasToken(string shopNumber, Guid orderUId, Uri orderStorageUri, CancellationToken cancellationToken = default)
    {
        // Token requests get a 20 second limit, passed to the base post as timeout.
        var timeoutAfter = TimeSpan.FromSeconds(20);
        var request = new GetSasTokenRequest
        {
            ShopNumber = shopNumber,
            OrderUId = orderUId,
            StorageBaseUri = orderStorageUri,
        };
        var response = await PostAsync<GetSasTokenResponse, GetSasTokenRequest>("shop/File/generate-azure-storage-sas-token", request, true, cancellationToken, timeout: timeoutAfter);
        // A null reply, meaning no token, is passed on to the caller as null.
        if (response == null) return null;

        return response;
    }

    /// <summary>
    /// Sends the same request as FileApiJavaScriptService.UploadOrderResource, but through the .NET
    /// client instead of a browser script.
    /// </summary>
    public async Task<UploadToAzureStorageResponse?> UploadOrderResource2(string fileName, Guid fileUId, string shopNumber, Guid orderUId, string orgFileName, string orgFileExtension, Guid? logReferenceUid, Uri storageUri, CancellationToken cancellationToken = default)
    {
        var request = new UploadToAzureStorageRequest
        {
            ShopNumber = shopNumber,
            OrderUId = orderUId,
            StorageFileName = fileName,
            OrgFileName = orgFileName,
            OrgFileExtension = orgFileExtension,
            FileUId = fileUId,
            LogReferenceUid = logReferenceUid,
            StorageBaseUri = storageUri,
        };
        // Unlike the token call, no timeout argument is given, so the base method's default
        // applies.
        var response = await PostAsync<UploadToAzureStorageResponse, UploadToAzureStorageRequest>(UploadOrderResourceEndpoint, request, true, cancellationToken);
        if (response == null) return null;

        return response;
    }

    #endregion Methods
}
