/*
 * Request to build the HTML of a shop notification for a shop number and language, with IsNewShop
 * as a flag; the reply carries the HTML.
 */
namespace DorroLor.Communication
{
    public class CreateNewShopNotificationRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public string Lng { get; set; }
        public string ShopNumber { get; set; }
        public bool IsNewShop { get; set; }
    }

    public class CreateNewShopNotificationResponse : BaseResponse
    {
        public string Html { get; set; }
    }

}
