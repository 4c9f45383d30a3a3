using DorroLor.Communication;
using System;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Should return how many orders ordered by customer UId
    /// </summary>
    public class CountOrdersCustomerRequest : BaseRequest
    {
        public Guid UserUId { get; set; }
        /// <summary>
        /// Separates native app users from web users when counting.
        /// </summary>
        public bool IsNativeAppUser { get; set; }
    }
    public class CountOrdersCustomerResponse : BaseResponse
    {
        public int Count { get; set; }
    }
}
