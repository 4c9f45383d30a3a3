/*
 * Describes a query about one named server-side cache and its text reply. The request says which
 * cache and, optionally, which user and which calling method asked.
 */
using System.Net.Http;


namespace DorroLor.Communication
{
    public class GetCacheInfoRequest : BaseRequest
    {
        /// <summary>
        /// No member has an explicit value, so each number comes from its position:
        /// ApiSignatureTokens is 0, TimeZones is 18 and LngTalreniaOnlyAppServices is 20. Inserting
        /// a member mid-list shifts the number of every member after it.
        /// </summary>
        public enum CacheTypes
        {
            ApiSignatureTokens,
            ApiAuthorizationDorroLorAdminTokens,
            ApiAuthorizationDorroLorDownloaderTokens,
            ApiAuthorizationDorroLorTerminalTokens,
            TerminalAuthorization,
            
            LngResources,

            LngAppServices,
            LngOnlyAppServices,
            LngWebsiteServices,
            LngCommonServices,
            LngCountriesServices,

            Shops,
            WaitingOrders,

            SalesChannels,

            ResourcesGlobal,
            PtDocumentsCurrent,
            PtDocumentsNext,
            Solutions,
            TimeZones,

            LngTalreniaAppServices,
            LngTalreniaOnlyAppServices
        };

        public Programs? Program { get; set; } 
        public CacheTypes CacheType { get; set; }
        public string? LoggedUserEmail { get; set; }
        public string? CallerMethodName { get; set; }
    }
    
    public class GetCacheInfoResponse : BaseResponse
    {
        public string Message { get; set; }
    }

}
