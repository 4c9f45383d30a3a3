using MelnoLia.CosmosDb.Model;
using System;
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Shared.Communication
{
    public class GetSubscriptionTimestampRequest : BaseRequest
    {
        /// <summary>
        /// Keyed in source generation
        /// </summary>
        public string ShopNumber { get; set; }
        public Guid SubscriptionUId { get; set; }
        /// <summary>
        /// Document link lookup; the V2 request identifies the subscription without it.
        /// </summary>
        public CosmosDocumentLink DocumentLink { get; set; }
    }
    public class GetSubscriptionTimestampResponse : BaseResponse
    {
        public string ETag { get; set; }

        public GetSubscriptionTimestampResponse()
        {
        }

        public GetSubscriptionTimestampResponse(string eTag)
        {
            ETag = eTag;
        }
    }


    public class GetSubscriptionTimestampV2Request : BaseRequest
    {
        /// <summary>
        /// Keyed in source generation
        /// </summary>
        public string ShopNumber { get; set; }

        /// <summary>
        /// Wymagane dla DashboardSubscription
        /// </summary>
        public Guid SubscriptionUId { get; set; }

        /// <summary>
        /// Wymagane dla LicenseSubscription
        /// </summary>
        public string SystemId { get; set; }

        /// <summary>
        /// Wymagane dla LicenseSubscription
        /// </summary>
        public string AccountNumber { get; set; }
    }
    public class GetSubscriptionTimestampV2Response : BaseResponse
    {
        public string ETag { get; set; }

        public GetSubscriptionTimestampV2Response()
        {
        }

        /// <summary>
        /// Only ETag is set here; comparing it with a cached ETag tells whether the subscription
        /// changed.
        /// </summary>
        public GetSubscriptionTimestampV2Response(string eTag)
        {
            ETag = eTag;
        }
    }

    public class GetSubscriptionRequest : BaseRequest
    {
        /// <summary>
        /// Keyed in source generation
        /// </summary>
        public string ShopNumber { get; set; }
        /// <summary>
        /// Czy nie używane w LicenseSubscription (SystemId, AccountNumber)?
        /// </summary>
        public Guid SubscriptionUId { get; set; }
    }
    public class GetSubscriptionResponse : BaseResponse
    {
        /// <summary>
        /// PtMpkLicenceDBv3 in previos solution (29.04.2024). 
        /// Response (ShopServer and AdminPanel) util to this class.
        /// </summary>
        public PtSubscriptionTypeMpk Subscription { get; set; }

        public GetSubscriptionResponse()
        {
        }

        public GetSubscriptionResponse(PtSubscriptionTypeMpk subscription)
        {
            Subscription = subscription;
        }
    }

}
