/*
 * Request to unlink social sign-in accounts from a user given by document link, brand and UID.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    public class UnlinkSocialAccountRequest : BaseRequest
    {
        public CosmosDocumentLink UserCosmosDocumentLink { get; set; }

        public MpkBrand Brand { get; set; }

        public Guid UserUId { get; set; }

        /// <summary>
        /// The three provider flags are nullable, so each may be left unset.
        /// </summary>
        public bool? Google { get; set; }
        public bool? Facebook { get; set; }
        public bool? Apple { get; set; }
    }
}
