using System;
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Shared client and device fields for the older sign-in requests.
    /// </summary>
    [Obsolete("Zmiana klasy przy V3")]
    public abstract class BaseLoginOrAuthorizePtUserRequest : BaseRequest
    {
        public string ComputerName { get; set; }
        public string Platform { get; set; }

        /// <summary>
        /// User Agent
        /// </summary>
        public string OsVersion { get; set; }
        /// <summary>
        /// App version reported by the client.
        /// </summary>
        public string AppVersion { get; set; }

        /// <summary>
        /// Kultura jezykowa PT wybrana w UI dla danego usera
        /// </summary>
        public string UILanguageCode { get; set; }

        /// <summary>
        /// Brand is nullable here, unlike in LoginPtUserRequest.
        /// </summary>
        public MpkBrand? Brand { get; set; }
    }
}
