/*
 * Request and response pairs for reading orders: one order by id, a page of a user's orders, a
 * shared order by its shared id, and the owner of an order. The single-order responses carry the
 * order plus an optional status. Their one-argument constructors set only the order and leave the
 * status null. Paging is driven by counts: the caller sends how many orders it already holds and
 * how many more to take.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class GetOrderRequest : BaseRequest
    {
        [Obsolete("2024.10.22 -> Teraz ShopNumber ma być brany z Tokenu")]
        public string ShopNumber { get; set; }
        public Guid OrderUId { get; set; }
        public OrderStatus? QueryOnlyStatus { get; set; }
    }
    public class GetOrderResponse : BaseResponse
    {
        public MpkOrder Order { get; set; }
        public OrderStatus? OrderStatus { get; set; }

        public GetOrderResponse()
        {
        }

        public GetOrderResponse(MpkOrder order)
        {
            Order = order;
        }
    }
    
    
    public class GetOrdersByUserRequest : BaseRequest
    {
        public string ShopNumber { get; set; }
        public Guid UserUId { get; set; }
        public int CurrentLoadedCount { get; set; }
        /// <summary>
        /// Defaults to 5 when the caller leaves it unset.
        /// </summary>
        public int NextLoadCount { get; set; } = 5;
    }
    public class GetOrdersByUserResponse : BaseResponse
    {
        public List<MpkOrder> Orders { get; set; }
        /// <summary>
        /// Kept separate from Orders and typed as long, so the total is not bounded by the size of
        /// the page returned.
        /// </summary>
        public long AllOrdersCount { get; set; }
    }
    
    /// <summary>
    /// Nowe zapytanie obsługujące transakcje udostępniane - wymaga autoryzacji (logowanie) aby zobaczyć kogo dotyczy transakcja.
    /// </summary>
    public class GetOrderSharedRequest : BaseRequest
    {
        /// <summary>
        /// Nie wymaga przekazywania - na podstawie Token, pobiera z User-a
        /// </summary>
        public Guid OrderSharedUId { get; set; }
        public OrderStatus? QueryOnlyStatus { get; set; }
    }
    public class GetOrderSharedResponse : BaseResponse
    {
        public MpkOrder Order { get; set; }
        public OrderStatus? OrderStatus { get; set; }

        public GetOrderSharedResponse()
        {
        }

        public GetOrderSharedResponse(MpkOrder order)
        {
            Order = order;
        }
    }
    
    public class GetOrderBelongInfoRequest : BaseRequest
    {
        public Guid OrderUId { get; set; }
    }
    public class GetOrderBelongInfoResponse : BaseResponse
    {
        /// <summary>
        /// Kogo transakcja
        /// </summary>
        public Guid UserUId { get; set; }

        public GetOrderBelongInfoResponse()
        {
        }

        /// <summary>
        /// Stores the given id as the owner. The parameterless constructor leaves UserUId as
        /// Guid.Empty.
        /// </summary>
        public GetOrderBelongInfoResponse(Guid userUID)
        {
            UserUId = userUID;
        }
    }
}
