using DorroLor.Communication;
using System;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Zaktualizowanie tokenu uwierzytelniania użytkownika
    /// </summary>
    public class UpdateUserAuthenticationTokenRequest : BaseRequest
    {
        /// <summary>
        /// Token który uwierzytelnia użytkownika
        /// </summary>
        public string AuthenticationToken { get; set; }

        /// <summary>
        /// Czas życia tokena.
        /// </summary>
        public TimeSpan TokenTimeToLive { get; set; }
    }
}
