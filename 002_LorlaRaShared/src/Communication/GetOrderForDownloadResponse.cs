/*
 * Carries an order, its status and an outcome code for a download request. The constructor that
 * takes an order sets only Order and leaves OrderStatus null.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication;

public class GetOrderForDownloadResponse : BaseResponse
{
    public enum GetOrderResponses
    {
        /// <summary>
        /// Has value 0, so an unset OrderResponse reads as OrderLocationNotFound.
        /// </summary>
        OrderLocationNotFound = 0,
        OrderLockedByOtherDownloader,
        OrderReadyToDownload,
        OrderAlreadyDownloaded,
        OrderAccessLockedBySemaphore        

    }

    public MpkOrder Order { get; set; }
    public OrderStatus? OrderStatus { get; set; }
    public GetOrderResponses OrderResponse { get; set; }

    public GetOrderForDownloadResponse()
    {
    }

    public GetOrderForDownloadResponse(MpkOrder order)
    {
        Order = order;
    }
}
