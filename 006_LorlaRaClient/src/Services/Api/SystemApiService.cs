/*
 * Wraps the server's shop/System routes as typed async calls. Each method builds a request object
 * from its arguments, posts it through the inherited PostAsync with the caller's cancellation
 * token, and returns the response. The class keeps no state of its own, so its calls may come in
 * any order.
 */
using DorroLor.Communication;
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Client.Services.Api;


public class SystemApiService : BaseApiService
{
    /// <summary>
    /// The client is only handed to the base class.
    /// </summary>
    public SystemApiService(MpkClient mpkClient) : base(mpkClient)
    {
    }

    public async Task<GetDocumentsLastDateResponse> GetDocumentLastDate(MpkBrand brand, string culture, CancellationToken cancellationToken = default)
    {
        return await PostAsync<GetDocumentsLastDateResponse, GetDocumentsLastDateRequest>("shop/System/get-documents-last-date", new GetDocumentsLastDateRequest() { Brand = brand, Culture = culture }, true, cancellationToken);
    }

    /// <summary>
    /// Takes the same brand and culture as GetDocumentLastDate and adds the document type to pick
    /// one document.
    /// </summary>
    public async Task<GetDocumentResponse> GetDocument(MpkBrand brand, string culture, DocumentTypes documentType, CancellationToken cancellationToken = default)
    {
        return await PostAsync<GetDocumentResponse, GetDocumentRequest>("shop/System/get-document", new GetDocumentRequest() { Brand = brand, Culture = culture, DocumentType = documentType }, true, cancellationToken);
    }

    /// <summary>
    /// Only the brand is sent here, with no culture, unlike the two document calls.
    /// </summary>
    public async Task<GetLogSettingsResponse> GetLogSettings(MpkBrand brand, CancellationToken cancellationToken = default)
    {
        return await PostAsync<GetLogSettingsResponse, GetLogSettingsRequest>("shop/System/get-log-settings", new GetLogSettingsRequest() { Brand = brand }, true, cancellationToken);
    }

    public async Task<GetSettingsResponse> GetSettings(MpkBrand brand, CancellationToken cancellationToken = default)
    {
        return await PostAsync<GetSettingsResponse, GetSettingsRequest>("shop/System/get-settings", new GetSettingsRequest() { Brand = brand }, true, cancellationToken);
    }

    /// <summary>
    /// Reads one product version as Product/get-product does; the shop comes from the token, so
    /// only the id and version are sent. Null when the call fails.
    /// </summary>
    public async Task<MpkProduct> GetPreviewProductAsync(Guid productId, int version, CancellationToken cancellationToken = default)
    {
        var response = await PostAsync<GetProductResponse, GetProductRequest>("shop/System/get-preview-product", new GetProductRequest() { Id = productId, Version = version }, true, cancellationToken);
        // The null-conditional returns null instead of throwing when the response is null, and it
        // also returns null when the response holds no Product.
        return response?.Product;
    }
}
