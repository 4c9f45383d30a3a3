/*
 * A request marked obsolete that addresses an order by shop number, order id and a Cosmos document
 * link, answered with an ETag.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;

namespace LorlaRa.Shared.Communication
{
    [Obsolete("Po przejściu na DBv3")]
    public class GetOrderTimestampRequest : BaseRequest
    {
        /// <summary>
        /// Keyed in source generation
        /// </summary>
        public string ShopNumber { get; set; }
        public Guid OrderUId { get; set; }
        public CosmosDocumentLink DocumentLink { get; set; }

    }
}
