/*
 * Request to turn a temporary user into a registered one: it names the temporary user by document
 * link and UID and supplies email, phone, password hash, customer data, an authorization token
 * with its lifetime and newsletter consent.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class CreateUserByNotRegisteredRequest : BaseRequest
    {
        public TimeSpan TokenTimeToLive { get; set; }

        public string AuthorizationToken { get; set; }

        public MpkBrand MpkBrand { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        public string PasswordHash { get; set; }

        public CustomerData CustomerData { get; set; }

        public CosmosDocumentLink TempUserDocumentLink { get; set; }

        public Guid TempUserUId { get; set; }
        
        public bool ConsentToNewsletter { get; set; }
    }
}
