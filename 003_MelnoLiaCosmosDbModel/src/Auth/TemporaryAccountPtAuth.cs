/*
 * Auth document that holds an account's sign-up data, stored in the "TemporaryAccountPtAuth"
 * partition because PartitionKey returns Type. Brand is written as its enum name, not its number.
 * Company starts as an empty CompanyData, so a freshly built instance never has a null Company.
 */
using Newtonsoft.Json;

using MelnoLia.CosmosDb.Model.Mpk;

using System;

namespace MelnoLia.CosmosDb.Model.Auth
{
    public class TemporaryAccountPtAuth : AuthBase
    {
        public override string Type { get; set; } = "TemporaryAccountPtAuth";

        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MpkBrand Brand { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PasswordHash { get; set; }
        public CompanyData Company { get; set; } = new CompanyData();
        public DateTimeOffset ConsentsDate { get; set; }
        public DateTimeOffset? ConsentNewsletter { get; set; }
        public bool ConfirmedFromEmail { get; set; }
        public DateTimeOffset CreateDate { get; set; }
        public string DealerCode { get; set; }
        public string LanguageCode { get; set; }
    }
}
