using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Returns the created user and, for SSO users, an authentication token.
    /// </summary>
    public class CreateUserByNotRegisteredResponse : BaseResponse
    {
        public MpkAppUser User { get; set; }

        /// <summary>
        /// Jeżeli tutaj wrócą jakieś dane, to znaczy, ze USER jest typu SSO i najprawdopodonie wykonane zostało przepięcie. TempUser na USER
        /// </summary>
        public string AuthenticationToken { get; set; }

        public CreateUserByNotRegisteredResponse() { }

        /// <summary>
        /// Sets only User; AuthenticationToken stays null.
        /// </summary>
        public CreateUserByNotRegisteredResponse(MpkAppUser user)
        {
            User = user;
        }
    }
}
