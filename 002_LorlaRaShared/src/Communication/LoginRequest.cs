using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Covers several sign-in modes, and each constructor fills only the fields for its own mode.
    /// </summary>
    public class LoginRequest : BaseRequest
    {
        public MpkBrand MpkBrand { get; set; }

        /// <summary>
        /// User ID generowane po stronie aplikacji
        /// </summary>
        public Guid? TemporaryUserUId { get; set; }
        /// <summary>
        /// Authorization token User
        /// </summary>
        public string AuthorizationToken { get; set; }

        /// <summary>
        /// Logowanie uzytkownika standardowego podanymi danymi
        /// </summary>
        public string StandardUserEmailOrPhone { get; set; }
        /// <summary>
        /// Logowanie uzytkownika standardowego podanymi danymi
        /// </summary>
        public string StandardUserPasswordHash { get; set; }
        /// <summary>
        /// Logowanie uzytkownika standardowego podanymi danymi
        /// </summary>
        public string StandardShopNumber { get; set; }
        /// <summary>
        /// Logowanie uzytkownika standardowego podanymi danymi
        /// </summary>
        public TimeSpan? StandardUserTokenTimeToLive { get; set; }

        /// <summary>
        /// Logowanie uzytkownika aplikacji natywnej
        /// </summary>
        public TimeSpan? NativeAppUserTokenTimeToLive { get; set; }
        /// <summary>
        /// Logowanie uzytkownika aplikacji natywnej
        /// </summary>
        public string NativeAppAuthorizationToken { get; set; }

        /// <summary>
        /// Parameterless constructor used for deserialization.
        /// </summary>
        public LoginRequest() { }

        /// <summary>
        /// Temporary user sign-in: every standard and native field stays null.
        /// </summary>
        public LoginRequest(Guid temporaryUserUId, MpkBrand brand)
        {
            TemporaryUserUId = temporaryUserUId;
            MpkBrand = brand;
        }

        /// <summary>
        /// Token sign-in: TemporaryUserUId stays null.
        /// </summary>
        public LoginRequest(string authorizationToken, MpkBrand brand)
        {
            AuthorizationToken = authorizationToken;
            MpkBrand = brand;
        }

        /// <summary>
        /// Standard sign-in: the time to live becomes a non-null value here.
        /// </summary>
        public LoginRequest(string emailOrPhone, string passwordHash, string shopNumber, TimeSpan tokenTimeToLive, MpkBrand brand)
        {
            StandardUserEmailOrPhone = emailOrPhone;
            StandardUserPasswordHash = passwordHash;
            StandardShopNumber = shopNumber;
            StandardUserTokenTimeToLive = tokenTimeToLive;
            MpkBrand = brand;
        }
    }
}
