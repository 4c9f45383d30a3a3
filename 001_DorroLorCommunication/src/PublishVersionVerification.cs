/*
 * Holds one process-wide publish token. It copies the token into, or reads it from, a PublishToken
 * header on both System.Net.Http and ASP.NET Core header collections.
 */
using Microsoft.AspNetCore.Http;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;

namespace DorroLor.Communication
{
    public static class PublishVersionVerification
    {
        private const string HeaderPublishToken = "PublishToken";

        /// <summary>
        /// The property is static and shared by all callers. While it is null or empty, both Add
        /// methods write nothing.
        /// </summary>
        public static string PublishToken { get; set; }

        public static void AddPublishToken(HttpHeaders headers)
        {
            // A PublishToken header that is already present is left unchanged, so repeated calls
            // never add a second value.
            if (!string.IsNullOrEmpty(PublishToken) && !headers.Contains(HeaderPublishToken))
            {
                headers.Add(HeaderPublishToken, PublishToken);
            }
        }

        public static void AddPublishToken(IHeaderDictionary headers)
        {
            if (!string.IsNullOrEmpty(PublishToken) && !headers.ContainsKey(HeaderPublishToken))
            {
                headers.Add(HeaderPublishToken, PublishToken);
            }
        }

        public static string GetPublishToken(IHeaderDictionary headers)
        {
            // A missing header leaves an empty StringValues, which converts to null. Several
            // values convert to one comma-joined string: "a" and "b" give "a,b", whereas the
            // HttpHeaders overload below returns just "a".
            headers.TryGetValue(HeaderPublishToken, out var header);
            return header;
        }

        public static string GetPublishToken(HttpHeaders headers)
        {
            if (headers.TryGetValues(HeaderPublishToken, out var header))
            {
                return header?.FirstOrDefault();
            }

            return null;
        }
    }
}
