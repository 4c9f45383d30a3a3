/*
 * Request to mark one existing address of a user as the default contact or delivery address; the
 * user is given by document link, UID and brand.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class ChangeUserDefaultAddressRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public Guid UserUid { get; set; }

        public MpkBrand Brand { get; set; }

        public AddressType Type { get; set; }

        public Guid AddressUId { get; set; }



        /// <summary>
        /// Picks which default is changed; as implicit enum values, Contact is 0 and Delivery is 1.
        /// </summary>
        public enum AddressType
        {
            Contact,
            Delivery
        }
    }
}
