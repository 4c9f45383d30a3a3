using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Replaces the document link of the older request with a plain DocumentId string.
    /// </summary>
    public class GetOrderTimestampV2Request : BaseRequest
    {
        /// <summary>
        /// Keyed in source generation
        /// </summary>
        public string ShopNumber { get; set; }
        public string DocumentId { get; set; }
    }
}
