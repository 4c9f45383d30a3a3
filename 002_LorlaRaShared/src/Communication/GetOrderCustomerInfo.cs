using DorroLor.Communication;
using LorlaRa.Shared.Interfaces;
using System;
using System.Collections.Generic;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Should return short info about orders ordered by customer UId
    /// </summary>
    public class GetOrderCustomerInfoRequest : BaseRequest
    {
        public Guid UserUId { get; set; }
        public bool IsNativeAppUser { get; set; }
        /// <summary>
        /// Skip and take form a page; for example, skip 10 and take 5 return the orders numbered 11
        /// to 15.
        /// </summary>
        public int SkipElements { get; set; }
        public int TakeElements { get; set; }
    }
    public class GetOrderCustomerInfoResponse : BaseResponse
    {
        /// <summary>
        /// Short entries only, not full orders.
        /// </summary>
        public List<OrderShortCustomerInfo> Orders { get; set; }
    }
}
