/*
 * Fetches the best-matching translation resources for the user's languages. The request carries
 * the app version, the brand and the user languages. It also carries the Uid and ETag of each of
 * the three resources the caller already holds. A reply with at least one resource is returned as
 * a tuple after each resource is marked through SetSelectedInfo, and otherwise the result is null.
 */
using LorlaRa.Shared.Communication;
using LorlaRa.Shared.Localization;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using System.Threading.Tasks;

namespace LorlaRa.Client.Services.Api;

public class LngApiService : BaseApiService
{
    #region Constructors (1)

    public LngApiService(MpkClient mpkClient) : base(mpkClient)
    {
    }

    #endregion Constructors

    #region Methods (1)

    public async Task<(LngSharedBaseService? Resource,
        LngCommonService? ResourceCommon,
        LngCountryService? ResourceLngCountry, bool IsReferenceResource)?> GetBestTranslations3Async(
        LngService? resLng, LngCommonService? resCommon, LngCountryService? resCountries, params string[] userLanguages)
    {
        // A null resource argument sends null for both its Uid and its ETag.
        var request = new GetBestTranslations3Request
        {
            ApplicationVersion = AppEnvironment.AppVersion,
            ResLngUid = resLng?.TranslationCosmosUId,
            ResCommonUid = resCommon?.TranslationCosmosUId,
            ResCountriesUid = resCountries?.TranslationCosmosUId,
            ResLngETag = resLng?.ETag,
            ResCommonETag = resCommon?.ETag,
            ResCountriesETag = resCountries?.ETag,
            UserLanguages = userLanguages,
            Brand = SessionService.BrandStatic,
        };

        var response = await PostAsync<GetBestTranslations3Response, GetBestTranslations3Request>("shop/Lng/get-best-translations-v3", request);
        // Returns null both for no reply and for a reply with all three resources null. One
        // non-null resource is enough to produce a tuple.
        if (response == null || (response != null && response.Resource == null && response.ResourceCommon == null && response.ResourceLngCountry == null))
            return null;

        // Each resource is passed itself as the argument to SetSelectedInfo; null resources are
        // skipped by the ?. operator.
        response.Resource?.SetSelectedInfo(response.Resource);
        response.ResourceCommon?.SetSelectedInfo(response.ResourceCommon);
        response.ResourceLngCountry?.SetSelectedInfo(response.ResourceLngCountry);

        // Resources missing from the reply stay null in the tuple, and IsReferenceResource is
        // copied from the reply unchanged.
        return (response.Resource, response.ResourceCommon, response.ResourceLngCountry, response.IsReferenceResource);
    }

    #endregion Methods
}
