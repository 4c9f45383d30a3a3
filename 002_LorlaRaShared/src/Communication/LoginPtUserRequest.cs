using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Standalone sign-in request that repeats the base fields and does not inherit from them.
    /// </summary>
    public class LoginPtUserRequest : BaseRequest
    {
        public string ComputerName { get; set; }
        public string Platform { get; set; }

        /// <summary>
        /// User Agent
        /// </summary>
        public string OsVersion { get; set; }
        public string AppVersion { get; set; }

        /// <summary>
        /// Kultura jezykowa PT wybrana w UI dla danego usera
        /// </summary>
        public string UILanguageCode { get; set; }
        public MpkBrand Brand { get; set; }
        public string Email { get; set; }
        public string HashPassword { get; set; }
        public string ShopNumber { get; set; }
        /// <summary>
        /// Number of the terminal that is signing in.
        /// </summary>
        public int TerminalNumber { get; set; }

        /// <summary>
        /// Wskazuje czy jest logowanie do Desktop czy TT terminala
        /// </summary>
        public MpkTerminalProduct TerminalProduct { get; set; }
    }
}
