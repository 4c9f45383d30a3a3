/*
 * Request to send a temporary account notification for one account id and language; the reply
 * reports whether the email was created.
 */
using System;

namespace DorroLor.Communication
{
    public class SendTemporaryPtAccountNotificationRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public string Lng { get; set; }

        public Guid TemporaryAccountPtAuthUId { get; set; }
    }

    public class SendTemporaryPtAccountNotificationResponse : BaseResponse
    {
        public bool EmailCreated { get; set; }
    }
}
