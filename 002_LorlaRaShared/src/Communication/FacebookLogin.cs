/*
 * The request pairs a temporary user id with a shop number, and the response returns only a URL
 * string.
 */
using DorroLor.Communication;
using System;

namespace LorlaRa.Shared.Communication
{
    public class FacebookLoginRequest : BaseRequest
    {
        public Guid TempUserUId { get; set; }

        public string ShopNumber { get; set; }
    }
    public class FacebookLoginResponse : BaseResponse
    {
        public string Url { get; set; }
    }
}
