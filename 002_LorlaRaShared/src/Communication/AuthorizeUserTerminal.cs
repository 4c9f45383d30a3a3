/*
 * Authorization messages: the current request carries client details (computer name, platform, OS
 * and app versions, UI language code, brand) together with a token, and its response adds nothing
 * to its base. The other five types are marked obsolete, so any code that uses them gets compiler
 * warnings. The obsolete request variants inherit their token from a shared abstract base.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication;

public class AuthorizePtUserRequest : BaseRequest
{
    public string? ComputerName { get; set; }
    public string? Platform { get; set; }
    public string? OsVersion { get; set; }
    public string? AppVersion { get; set; }
    public string? UILanguageCode { get; set; }
    public MpkBrand Brand { get; set; }
    public string? Token { get; set; }
}

public class AuthorizePtUserResponse : BaseLoginOrAuthorizePtUserResponse
{
}

[Obsolete("Zmiana klasy przy V3")]
public abstract class BaseAuthorizePtUserRequest : BaseLoginOrAuthorizePtUserRequest
{
    /// <summary>
    /// Declared non-nullable here, while Token on AuthorizePtUserRequest is nullable.
    /// </summary>
    public string Token { get; set; }
}

[Obsolete("Zmiana klasy przy V3")]
public class AuthorizePtUserWebDownloaderRequest : BaseAuthorizePtUserRequest
{
}

[Obsolete("Zmiana klasy przy V3")]
public class AuthorizePtUserTerminalRequest : BaseAuthorizePtUserRequest
{
}

[Obsolete("Zmiana klasy przy V3")]
public class AuthorizePtUserWebDownloaderResponse : BaseLoginOrAuthorizePtUserResponse
{
}

[Obsolete("Zmiana klasy przy V3")]
public class AuthorizePtUserTerminalResponse : BaseLoginOrAuthorizePtUserResponse
{
}
