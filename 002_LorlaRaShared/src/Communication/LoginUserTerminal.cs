/*
 * Obsolete login messages: a terminal login request that adds a terminal number, and a response
 * base that adds an optional token, with empty web-downloader and terminal subclasses.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication;

[Obsolete("Zmiana klasy przy V3")]
public class LoginPtUserTerminalRequest : BaseLoginPtUserRequest
{
    public int TerminalNumber { get; set; }
}

[Obsolete("Zmiana klasy przy V3")]
public class BaseLoginPtUserResponse : BaseLoginOrAuthorizePtUserResponse
{
    public string? Token { get; set; }
}

[Obsolete("Zmiana klasy przy V3")]
public class LoginPtUserWebDownloaderResponse : BaseLoginPtUserResponse
{
}

[Obsolete("Zmiana klasy przy V3")]
public class LoginPtUserTerminalResponse : BaseLoginPtUserResponse
{
}
