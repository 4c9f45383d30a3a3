/*
 * Asks the shop/Social routes for a login URL for a temporary user id, either for Facebook or for
 * Google, where the shop number is sent as well. Both methods return the Url from the reply, or
 * null when no reply arrives.
 */
using System;
using System.Threading.Tasks;
using LorlaRa.Shared.Interfaces;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Shared.Communication;

namespace LorlaRa.Client.Services.Api
{
    public class SocialApiService : BaseApiService
    {
        public SocialApiService(MpkClient mpkClient) : base(mpkClient) { }

        /// <summary>
        /// Sends only the temporary user id; the post passes no extra flag or cancellation token.
        /// </summary>
        public async Task<string> GetLoginFacebookUrl(Guid tempUserUId)
        {
            //Request
            var request = new FacebookLoginRequest()
            {
                TempUserUId = tempUserUId
            };

            var response = await PostAsync<FacebookLoginResponse, FacebookLoginRequest>("shop/Social/facebook-login", request);

            if (response == null)
                return null;

            return response.Url;
        }

        /// <summary>
        /// Same as the Facebook call, with the shop number added to the request.
        /// </summary>
        public async Task<string> GetLoginGoogleUrl(Guid tempUserUId, string shopNumber)
        {
            //Request
            var request = new GoogleLoginRequest()
            {
                TempUserUId = tempUserUId,
                ShopNumber = shopNumber
            };

            var response = await PostAsync<GoogleLoginResponse, GoogleLoginRequest>("shop/Social/google-login", request);

            if (response == null)
                return null;

            return response.Url;
        }
    }
}
