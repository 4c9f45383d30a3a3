/*
 * Abstract request and response bases for version queries. The request names the program,
 * solution, beta flag and translation language. The response returns URLs, a version, a newsletter
 * link and a translation ETag.
 */
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;

namespace DorroLor.Communication
{
    public abstract class GetBaseInfoRequest : BaseRequest
    {
        public Programs? Program { get; set; }
        public SolutionCodes SolutionCode { get; set; }
        /// <summary>
        /// Explicitly defaults to false, so a request that omits the flag means non-beta.
        /// </summary>
        public bool IsBeta { get; set; } = false;

        public string TranslationName { get; set; }

        public string LanguageCode { get; set; }
        public string LanguageVersion { get; set; }
    }

    public abstract class GetBaseInfoResponse : BaseResponse
    {
        public string FullUrl { get; set; }
        public string UpdateUrl { get; set; }
        public string Version { get; set; }
        public string NewsletterLink { get; set; }
        public string TranslationEtag { get; set; }
    }
}
