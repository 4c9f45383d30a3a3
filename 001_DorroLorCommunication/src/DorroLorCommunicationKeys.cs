/*
 * Named string constants, one per server role, grouped in a static class.
 */
namespace DorroLor.Communication
{
    /// <summary>
    /// Each value is a const, so it is copied into every assembly that reads it when that assembly
    /// is built. Changing a value means rebuilding those assemblies.
    /// </summary>
    public static class DorroLorCommunicationKeys
    {
        public const string KeyWebApp = "<WEB_APP_SERVER_KEY>";
        public const string KeyDownloader = "<DOWNLOADER_SERVER_KEY>";
        public const string KeyHub = "<HUB_SERVER_KEY>";
        public const string KeyWebAdmin = "<WEB_ADMIN_SERVER_KEY>";

        public const string KeyPayments = "<PAYMENTS_SERVER_KEY>";

        public const string KeyAuthorize = "<AUTHORIZE_SERVER_KEY>";
    }
}
