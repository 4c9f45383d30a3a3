/*
 * Obsolete concrete login request; it adds no members to BaseLoginPtUserRequest.
 */
using System;

namespace LorlaRa.Shared.Communication
{
    [Obsolete("Zmiana klasy przy V3")]
    public class LoginPtUserWebDownloaderRequest : BaseLoginPtUserRequest
    {

    }
}
