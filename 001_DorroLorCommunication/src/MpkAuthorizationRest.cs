/*
 * Authorization request carrying a timestamp, answered with a LiveTime integer.
 */
namespace DorroLor.Communication
{
    public class CreateAuthorizeRequest :  BaseRequest
    {
        public long TimeStamp { get; set; }
    }

    public class CreateAuthorizeResponse : BaseResponse
    {
        public int LiveTime { get; set; }
    }
}
