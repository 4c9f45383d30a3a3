using System;
using DorroLor.Communication;
using LorlaRa.Shared.Interfaces;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Shared result fields for sign-in and authorization responses.
    /// </summary>
    public abstract class BaseLoginOrAuthorizePtUserResponse : BaseResponse
    {
        /// <summary>
        /// When Accepted is false, RejectionReason and RejectionMessage say why.
        /// </summary>
        public bool Accepted { get; set; }
        public string RejectionMessage { get; set; }
        public RejectionReasons RejectionReason { get; set; }
        /// <summary>
        /// Values go in steps of ten, and clients may depend on these numbers, so keep them as they
        /// are.
        /// </summary>
        public enum RejectionReasons
        {
            /// <summary>
            /// None means there was no rejection.
            /// </summary>
            None = 0,

            // 10.x - Missing in client

            UnsupportedOS = 10,

            // 20.x - Support for older clients have been discontinued | Upgraded  version of client need to be updated
            ClientIsToOld = 20,

            // 30.x - This device has been banned in the system and is unable to connect.
            DeviceIsBanned = 30,

            // 40.x - According to the analysis of the [license key] - the key has expired and a subscription renewal is needed.
            LicenseIsExpired = 40,

            // 50.x - The shop is currently under construction / We are performing some updates / The shop is not open now
            ShopUnderConstruction = 50,

            // 60.x - Standard Access Denied Response | Access denied due to business reasons | Access denied because you cannot enter here | Permission denied for other reasons unrelated to security.
            AccessDenied = 60,

            // 70.x - This should not normally happen | Resource not found. Please contact the helpdesk to inform them about the issue.
            ElementNotFound = 70,
        }
        /// <summary>
        /// Shop information that is still sent in this response.
        /// </summary>
        [Obsolete("Wypada w V3")]
        public MpkShopBaseInformation ShopInfo { get; set; }
    }
}
