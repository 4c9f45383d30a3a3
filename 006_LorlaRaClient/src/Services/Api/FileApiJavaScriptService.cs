/*
 * Uploads an order resource by handing the HTTP post to a browser script instead of the .NET
 * client. The request is serialized with Newtonsoft, then passed with the absolute endpoint and
 * the signature token to LorlaRaFunctions.BasicHttpPost. The returned string is parsed back into a
 * response. The endpoint is resolved once at construction from the FileApiService's client URL and
 * its public relative route, so both services post to the same place.
 */
using Microsoft.JSInterop;
using LorlaRa.Shared.Communication;
using Newtonsoft.Json;

namespace LorlaRa.Client.Services.Api;

public class FileApiJavaScriptService
{
    #region Fields (2)

    private readonly FileApiService fileApiService;

    private readonly IJSRuntime jsRuntime;

    #endregion Fields

    #region Constructors (1)

    public FileApiJavaScriptService(FileApiService fileApiService, IJSRuntime jsRuntime)
    {
        this.fileApiService = fileApiService;
        this.jsRuntime = jsRuntime;
        // Uri(base, relative) resolves the route against ClientUrl: a base ending in /api/ keeps
        // the api segment, while one ending in /api without a slash has that segment replaced.
        UploadOrderResourceEndpoint = new Uri(fileApiService.client.ClientUrl, fileApiService.UploadOrderResourceEndpoint).ToString();
    }

    #endregion Constructors

    #region Properties (2)

    /// <summary>
    /// Read from the shared client on every access, so a token changed there is used by the next
    /// upload.
    /// </summary>
    public string SignatureToken
    {
        get
        {
            return fileApiService.client.SignatureToken;
        }
    }

    private string UploadOrderResourceEndpoint { get; set; }

    #endregion Properties

    #region Methods (1)

    public async Task<UploadToAzureStorageResponse?> UploadOrderResource(string fileName, Guid fileUId, string shopNumber, Guid orderUId, string orgFileName, string orgFileExtension, Guid? logReferenceUid, Uri orderStorageUri, CancellationToken cancellationToken = default)
    {
        var request = new UploadToAzureStorageRequest
        {
            StorageBaseUri = orderStorageUri,
            ShopNumber = shopNumber,
            OrderUId = orderUId,
            StorageFileName = fileName,
            OrgFileName = orgFileName,
            OrgFileExtension = orgFileExtension,
            FileUId = fileUId,
            LogReferenceUid = logReferenceUid,
        };
        var requestJson = JsonConvert.SerializeObject(request);

        // The script makes the post and hands back the raw reply text, not a parsed object.
        var responseJson = await jsRuntime.InvokeAsync<string>("LorlaRaFunctions.BasicHttpPost", UploadOrderResourceEndpoint, SignatureToken, requestJson);
        try
        {
            return JsonConvert.DeserializeObject<UploadToAzureStorageResponse>(responseJson);
        }
        catch (Exception)
        {
            // Any parse failure is rethrown with the raw reply as its message, so server error
            // text reaches the caller instead of a JSON exception.
            throw new Exception(responseJson);
        }
    }

    #endregion Methods
}
