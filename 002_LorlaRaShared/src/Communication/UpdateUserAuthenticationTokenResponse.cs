using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Zaktualizowanie tokenu uwierzytelniania użytkownika
    /// </summary>
    public class UpdateUserAuthenticationTokenResponse : BaseResponse
    {
        /// <summary>
        /// Czy zakończone sukcesem
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Parameterless constructor; Success defaults to false, so failure is the default.
        /// </summary>
        public UpdateUserAuthenticationTokenResponse() { }

        /// <summary>
        /// Records whether the authentication token update succeeded.
        /// </summary>
        public UpdateUserAuthenticationTokenResponse(bool success)
        {
            Success = success;
        }
    }
}
