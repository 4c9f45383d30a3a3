using MelnoLia.CosmosDb.Model.Texts;
using System;
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Shared.Localization;

namespace LorlaRa.Shared.Communication;

public class GetBestTranslationsRequest : BaseRequest
{
    // array of user favourites (e.g. cs, sk, en-US) in order
    public string[] UserLanguages { get; set; }

    // get LngShared (Kotlin android - LngService<Res> else not supported yet)
    public bool ResLng { get; set; } = true;
    // get LngCommon (common resources)
    public bool ResCommon { get; set; } = true;
    // get LngCountries (common resources)
    public bool ResCountries { get; set; } = true;

    // only for diagnostic
    public string RequestTranslationId { get; set; }
}

/// <summary>
/// IsReferenceResource is derived only in the parameterised constructor; the default constructor
/// leaves it false.
/// </summary>
public class GetBestTranslationsResponse : BaseResponse
{
    public LngSharedBaseService Resource { get; set; }
    public LngCommonService ResourceCommon { get; set; }
    public LngCountryService ResourceLngCountry { get; set; }
    public bool IsReferenceResource { get; set; }

    public GetBestTranslationsResponse()
    {
        
    }

    public GetBestTranslationsResponse(LngSharedBaseService resource, LngCommonService resourceCommon, LngCountryService resourceLngCountry)
    {
        Resource = resource;
        ResourceCommon = resourceCommon;
        ResourceLngCountry = resourceLngCountry;
        // A null shared resource reports false rather than throwing.
        IsReferenceResource = resource?.IsReference ?? false;
    }
}

/// <summary>
/// Versions each section by uid; a null uid skips that section.
/// </summary>
public class GetBestTranslations2Request : BaseRequest
{
    // array of user favourites (e.g. cs, sk, en-US) in order
    public string[] UserLanguages { get; set; }
    // only for diagnostics
    public string ApplicationVersion { get; set; }

    // uid of Shared (null is not requested)
    public Guid? ResLng { get; set; }
    // uid of LngCommon (null is not requested)
    public Guid? ResCommon { get; set; }
    // uid of LngCountry (null is not requested)
    public Guid? ResCountries { get; set; }
}

/// <summary>
/// Same shape as GetBestTranslationsResponse.
/// </summary>
public class GetBestTranslations2Response : BaseResponse
{
    public LngSharedBaseService Resource { get; set; }
    public LngCommonService ResourceCommon { get; set; }
    public LngCountryService ResourceLngCountry { get; set; }
    public bool IsReferenceResource { get; set; }

    public GetBestTranslations2Response()
    {

    }

    public GetBestTranslations2Response(LngSharedBaseService resource, LngCommonService resourceCommon, LngCountryService resourceLngCountry)
    {
        Resource = resource;
        ResourceCommon = resourceCommon;
        ResourceLngCountry = resourceLngCountry;
        IsReferenceResource = resource?.IsReference ?? false;
    }
}

/// <summary>
/// Each section carries a uid and ETag pair; the ETag lets an unchanged section be recognised.
/// </summary>
public class GetBestTranslations3Request : BaseRequest
{
    // array of user favourites (e.g. cs, sk, en-US) in order
    public string[] UserLanguages { get; set; }
    // only for diagnostics
    public string ApplicationVersion { get; set; }

    // ResLng Uid and ETag (null is not requested)
    public Guid? ResLngUid { get; set; }
    /// <summary>
    /// Meaningful only together with ResLngUid.
    /// </summary>
    public string ResLngETag { get; set; }

    // ResCommon Uid and ETag (null is not requested)
    public Guid? ResCommonUid { get; set; }
    /// <summary>
    /// Meaningful only together with ResCommonUid.
    /// </summary>
    public string ResCommonETag { get; set; }

    // ResCountries Uid and ETag (null is not requested)
    public Guid? ResCountriesUid { get; set; }
    /// <summary>
    /// Meaningful only together with ResCountriesUid.
    /// </summary>
    public string ResCountriesETag { get; set; }

    // main brand (system with parent branding will get default brand translations)
    public MpkBrand? Brand { get; set; } = MpkBrand.None;
}

/// <summary>
/// Same shape as the earlier translation responses.
/// </summary>
public class GetBestTranslations3Response : BaseResponse
{
    public LngSharedBaseService Resource { get; set; }
    public LngCommonService ResourceCommon { get; set; }
    public LngCountryService ResourceLngCountry { get; set; }
    public bool IsReferenceResource { get; set; }

    public GetBestTranslations3Response()
    {

    }

    public GetBestTranslations3Response(LngSharedBaseService resource, LngCommonService resourceCommon, LngCountryService resourceLngCountry)
    {
        Resource = resource;
        ResourceCommon = resourceCommon;
        ResourceLngCountry = resourceLngCountry;
        IsReferenceResource = resource?.IsReference ?? false;
    }
}
