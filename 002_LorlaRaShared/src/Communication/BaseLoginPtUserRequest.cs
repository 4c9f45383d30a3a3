/*
 * Obsolete abstract login request that adds email, password hash and shop number to the shared
 * device, language and brand fields.
 */
using System;

namespace LorlaRa.Shared.Communication
{
    [Obsolete("Zmiana klasy przy V3")]
    public abstract class BaseLoginPtUserRequest: BaseLoginOrAuthorizePtUserRequest
    {
        public string Email { get; set; }
        public string HashPassword { get; set; }
        public string ShopNumber { get; set; }
    }
}
