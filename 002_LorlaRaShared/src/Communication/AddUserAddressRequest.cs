using System;
using System.Collections.Generic;
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Adds addresses and can also pick the default contact and delivery addresses in the same
    /// request.
    /// </summary>
    public class AddUserAddressRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public Guid UserUid { get; set; }

        public MpkBrand Brand { get; set; }

        /// <summary>
        /// Jeżeli mamy nastawić jakis adres jako Contact DEFAULT, to podajemu to UID.
        /// </summary>
        public Guid? AddressContactDefaultUid { get; set; }

        /// <summary>
        /// Jeżeli mamy nastawić jakis adres jako Delivery DEFAULT, to podajemu to UID.
        /// </summary>
        public Guid? AddressDeliveryDefaultUid { get; set; }

        /// <summary>
        /// Adresy do dodania z pierwszej kolejki. W drugiej kolejce wysyłane są dane o usunięciu (one są z defaultowe ustawiane)
        /// </summary>
        public List<CustomerData> Addresses { get; set; }
    }
}
