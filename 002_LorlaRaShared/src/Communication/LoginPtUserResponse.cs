/*
 * Login reply that adds a token string to the inherited accept and reject fields.
 */
namespace LorlaRa.Shared.Communication
{
    public class LoginPtUserResponse : BaseLoginOrAuthorizePtUserResponse
    {
        public string Token { get; set; }
    }
}
