/*
 * Response that carries the order, its status and a flag for a semaphore lock.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication;

public class ReleaseOrderResponse : BaseResponse
{
    public OrderStatus? OrderStatus { get; set; }
    public MpkOrder Order { get; set; }
    public bool OrderLockedBySemaphore { get; set; }

    public ReleaseOrderResponse()
    {
    }

    /// <summary>
    /// Reads OrderStatus from the order, so passing null throws NullReferenceException.
    /// </summary>
    public ReleaseOrderResponse(MpkOrder order)
    {
        Order = order;
        OrderStatus = order.OrderStatus;
    }
}
