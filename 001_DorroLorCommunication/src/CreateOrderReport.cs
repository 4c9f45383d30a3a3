/*
 * Request for an order report rendered as HTML, picked by OrderUId and language, with IsSimple as
 * an output flag; the reply holds the HTML.
 */
using System;

namespace DorroLor.Communication
{
    public class CreateOrderReportRequest : BaseRequest
    {
        public Programs? Program { get; set; }

        [Obsolete("2024.10.22 -> Teraz ShopNumber ma być brany z Tokenu")]
        public string ShopNumber { get; set; }
        public Guid OrderUId { get; set; }
        public string Lng { get; set; }
        public bool IsSimple { get; set; }
    }

    public class CreateOrderReportResponse : BaseResponse
    {
        public string Html { get; set; }
    }
}
