/*
 * Request to create a native app user for a brand and shop, carrying a token with its lifetime and
 * the person's name, phone, email and postal address fields.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Auth;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class CreateNativeAppUserRequest : BaseRequest
    {
        public MpkBrand MpkBrand { get; set; }

        public string ShopNumber { get; set; }

        /// <summary>
        /// Lifetime that goes with Token below; TimeSpan defaults to zero if never set.
        /// </summary>
        public TimeSpan TimeToLive { get; set; }
        public string Token { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string Address { get; set; }

        public string PostCode { get; set; }

        public string City { get; set; }

        public string Country { get; set; }
    }
}
