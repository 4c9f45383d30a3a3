/*
 * Request to render a temporary account notification as HTML for one account id and language; the
 * reply returns the markup.
 */
using System;

namespace DorroLor.Communication
{
    public class CreateTemporaryPtAccountNotificationRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public string Lng { get; set; }
        public Guid TemporaryAccountPtAuthUId { get; set; }
    }

    public class CreateTemporaryPtAccountNotificationResponse : BaseResponse
    {
        public string Html { get; set; }
    }
}
