/*
 * Request for the list of terminals of one shop number.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class GetTerminalsRequest : BaseRequest
    {
        public string ShopNumber { get; set; }
    }
}
