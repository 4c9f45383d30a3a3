/*
 * Reply with the latest dates of the terms and conditions and of the privacy policy; either may be
 * null.
 */
using System;
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class GetDocumentsLastDateResponse : BaseResponse
    {
        public DateTimeOffset? TermsAndConditionsDate { get; set; }
        public DateTimeOffset? PrivacyPolicyDate { get; set; }
    }
}
