/*
 * Abstract base for response messages; adds the web server environment to the inherited signing
 * helpers.
 */
namespace DorroLor.Communication
{
    public abstract class BaseResponse : HttpAuthentication
    {
        protected BaseResponse()
        {
        }

        /// <summary>
        ///     Website Information
        /// </summary>
        public WebsiteEnvironment WebsiteEnvironment { get; set; }
    }
}
