using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Interfaces;

/// <summary>
/// Będzie wycofana przy nastepnym uwalnianiu API
/// </summary>
[Obsolete("2023.11.17")]
public class BrowserStorageUserData
{
    /// <summary>
    /// Marked obsolete; kept for reading previously stored browser data.
    /// </summary>
    public Guid UId { get; set; }
    public bool IsTempUser { get; set; }
    public string AuthorizationToken { get; set; }
    public MpkBrand Brand { get; set; }
    public bool RememberMe { get; set; }
}
