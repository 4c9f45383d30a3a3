using DorroLor.Communication;
using static MelnoLia.CosmosDb.Model.MelnoLia.MpkSolution;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Returns the brand's log settings together with its optional InPost API token.
    /// </summary>
    public class GetSettingsResponse : BaseResponse
    {
        public LogSettings LogSettings { get; set; }

        /// <summary>
        /// Jeżeli jest ustawiony to znaczy ze jest API INPOST. <br />
        /// Jezeli jest pusty to znaczy, ze go po prostu nie ma w Brands.
        /// </summary>
        public string InPostApiToken { get; set; }
    }
}
