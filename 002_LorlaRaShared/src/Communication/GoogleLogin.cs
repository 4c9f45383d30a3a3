/*
 * Same shape as the Facebook pair: a temporary user id and a shop number go in, and one URL string
 * comes out.
 */
using DorroLor.Communication;
using System;

namespace LorlaRa.Shared.Communication
{
    public class GoogleLoginRequest : BaseRequest
    {
        public Guid TempUserUId { get; set; }

        public string ShopNumber { get; set; }
    }
    public class GoogleLoginResponse : BaseResponse
    {
        public string Url { get; set; }
    }
}
