/*
 * Request to refresh one shop by its number, answered with a success flag.
 */
namespace DorroLor.Communication
{
    public class MpkShopRefreshRequest  : BaseRequest
    {
        public Programs? Program  { get; set; } 
        public string ShopNumber { get; set; }
    }
    
    public class MpkShopRefreshResponse : BaseResponse
    {
        public bool IsSuccess { get; set; }
    }
}
