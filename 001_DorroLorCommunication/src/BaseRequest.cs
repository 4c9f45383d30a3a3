/*
 * Abstract base for request messages, inheriting HttpAuthentication's signing helpers.
 */
namespace DorroLor.Communication
{
    public abstract class BaseRequest : HttpAuthentication
    {
        protected BaseRequest()
        {
        }
    }
}
