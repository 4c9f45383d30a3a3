using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;
using static MelnoLia.CosmosDb.Model.MelnoLia.MpkSolution.MobileAppVersion;


namespace LorlaRa.Shared.Communication;
public class MauiHandshakeRequest : BaseRequest
{
    // system to test
    public ManufacturerShops ManufacturerShop { get; set; }

    /// <summary>
    /// The brand of the calling app.
    /// </summary>
    public MpkBrand Brand { get; set; }

    // version number e.g.: 1.3.4.5
    public string AppVersion { get; set; }

    // Guid of anonymous user (can be null)
    public string UserToken { get; set; }

    // Language of user (can be null)
    public string UserLanguage { get; set; }

    // only for debug
    public MauiHandshakeResponse.VersionResponses? ForcedResponseForDebug { get; set; }

    // is called in debug mode
    public bool IsDebug { get; set; }
}
