using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Przywrócenie podstawowego tokenu uwierzytelniania dla NATIVE APP
    /// </summary>
    public class RestoreDefaultNativeAppUserAuthenticationTokenRequest : BaseRequest
    {
        /// <summary>
        /// Native app token whose default value is to be restored.
        /// </summary>
        public string AuthenticationToken { get; set; }
    }
}
