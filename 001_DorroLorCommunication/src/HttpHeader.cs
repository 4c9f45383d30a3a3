/*
 * Reads and writes three custom headers, Signature, Token and AuthToken, with overloads for
 * HttpHeaders and for ASP.NET Core's IHeaderDictionary. Writers add the raw value under the fixed
 * name. Readers differ when a header is missing: the Signature getters return null, while the
 * token getters return an empty string. The try-style token getters report presence as a bool. For
 * HttpHeaders only the first value is read, and the try-style getters also treat an empty first
 * value as missing.
 */
using System.Linq;
using Microsoft.AspNetCore.Http;
using System.Net.Http.Headers;

namespace DorroLor.Communication
{
    public static class HttpHeader
    {
        public static void AddSignature(HttpHeaders headers, string signature)
        {
            // HttpHeaders.Add appends to any values already stored under the name instead of
            // replacing them.
            headers.Add("Signature", signature);
        }

        public static void AddSignatureToken(HttpHeaders headers, string token)
        {
            headers.Add("Token", token);
        }

        public static void AddAuthorizationToken(HttpHeaders headers, string token)
        {
            headers.Add("AuthToken", token);
        }

        public static void AddSignature(IHeaderDictionary headers, string signature)
        {
            // IHeaderDictionary.Add throws if the name is already present, so each header can be
            // added only once per dictionary.
            headers.Add("Signature", signature);
        }

        public static void AddSignatureToken(IHeaderDictionary headers, string token)
        {
            headers.Add("Token", token);
        }

        public static void AddAuthorizationToken(IHeaderDictionary headers, string token)
        {
            headers.Add("AuthToken", token);
        }

        public static string GetSignature(IHeaderDictionary headers)
        {
            if (headers.TryGetValue("Signature", out var values))
                return values;

            return null;
        }

        public static string GetSignatureToken(IHeaderDictionary headers)
        {
            if (headers.TryGetValue("Token", out var values))
                return values;

            return string.Empty;
        }

        public static bool GetSignatureToken(IHeaderDictionary headers, out string token)
        {
            token = string.Empty;
            if (headers.TryGetValue("Token", out var values))
            {
                // A header that is present but empty still returns true here, unlike in the
                // HttpHeaders overload.
                token = values;
                return true;
            }

            return false;
        }

        public static string GetAuthorizationToken(IHeaderDictionary headers)
        {
            // A missing AuthToken yields an empty string, not the null used for Signature.
            if (headers.TryGetValue("AuthToken", out var values))
                return values;

            return string.Empty;
        }

        public static bool GetAuthorizationToken(IHeaderDictionary headers, out string token)
        {
            token = string.Empty;
            if (headers.TryGetValue("AuthToken", out var values))
            {
                token = values;
                return true;
            }

            return false;
        }

        public static string GetSignature(HttpHeaders headers)
        {
            if (headers.TryGetValues("Signature", out var values))
                return values.FirstOrDefault();

            return null;
        }

        public static string GetSignatureToken(HttpHeaders headers)
        {
            if (headers.TryGetValues("Token", out var values))
                return values.FirstOrDefault();

            return string.Empty;
        }

        public static bool GetSignatureToken(HttpHeaders headers, out string token)
        {
            token = string.Empty;
            if (headers.TryGetValues("Token", out var values))
            {
                var tokenString = values.FirstOrDefault();
                // A first value that is null or empty counts as absent, so token stays empty and
                // false is returned.
                if (!string.IsNullOrEmpty(tokenString))
                {
                    token = tokenString;
                    return true;
                }
            }

            return false;
        }

        public static string GetAuthorizationToken(HttpHeaders headers)
        {
            if (headers.TryGetValues("AuthToken", out var values))
                return values.FirstOrDefault();

            return string.Empty;
        }


        public static bool GetAuthorizationToken(HttpHeaders headers, out string token)
        {
            token = string.Empty;
            if (headers.TryGetValues("AuthToken", out var values))
            {
                var tokenString = values.FirstOrDefault();
                // Same rule as the Token overload: an empty first AuthToken value returns false.
                if (!string.IsNullOrEmpty(tokenString))
                {
                    token = tokenString;
                    return true;
                }
            }

            return false;
        }
    }
}
