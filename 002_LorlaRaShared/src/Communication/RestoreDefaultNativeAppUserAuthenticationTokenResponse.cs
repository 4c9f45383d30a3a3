using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Przywrócenie podstawowego tokenu uwierzytelniania dla NATIVE APP
    /// </summary>
    public class RestoreDefaultNativeAppUserAuthenticationTokenResponse : BaseResponse
    {
        /// <summary>
        /// Czy zakończone sukcesem
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Parameterless constructor; Success stays false until it is set.
        /// </summary>
        public RestoreDefaultNativeAppUserAuthenticationTokenResponse() { }

        /// <summary>
        /// Records whether restoring the default native app token succeeded.
        /// </summary>
        public RestoreDefaultNativeAppUserAuthenticationTokenResponse(bool success)
        {
            Success = success;
        }
    }
}
