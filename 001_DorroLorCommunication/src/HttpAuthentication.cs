/*
 * Builds and attaches a time-based signature. The secret key and a timestamp are joined, hashed
 * with SHA-256 and Base64-encoded, and the result is written through HttpHeader after all existing
 * headers are cleared. Derived request and response classes inherit these helpers, along with a
 * random-string generator and a private JSON contract resolver that drops collection-typed
 * properties.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using Newtonsoft.Json.Serialization;

namespace DorroLor.Communication
{
    public class HttpAuthentication
    {
        public string CalcSignature(long timestamp, string key)
        {
            // The same key and timestamp always give the same signature, so anyone holding the key
            // can recompute it from the timestamp.
            var str = key + "_&$_" + timestamp;
            var arr = Encoding.UTF8.GetBytes(str);
            using (SHA256 sha256 = SHA256.Create())
            {
                var bytes = sha256.ComputeHash(arr);
                // A SHA-256 digest is 32 bytes, so the Base64 signature is always 44 characters.
                var signature = System.Convert.ToBase64String(bytes);

                return signature;
            }
        }

        public void Sign(HttpHeaders headers, long timestamp, string key)
        {
            // Clear removes every header, not just an earlier signature, so only the Signature
            // header remains afterwards.
            headers.Clear();
            HttpHeader.AddSignature(headers, CalcSignature(timestamp, key));
        }

        public void Sign(IHeaderDictionary headers, long timestamp, string key)
        {
            headers.Clear();
            HttpHeader.AddSignature(headers, CalcSignature(timestamp, key));
        }

        [JsonIgnore]
        private static readonly JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = ShouldSerializeContractResolver.Instance
        };

        protected static string RandomString(int length)
        {
            // Each of the length characters is drawn on its own, with a cryptographic random index
            // into the 36-symbol alphabet; a length of 0 gives an empty string.
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length)
            .Select(s => s[RandomNumberGenerator.GetInt32(s.Length)]).ToArray());
        }

        private class ShouldSerializeContractResolver : DefaultContractResolver
        {
            public static readonly ShouldSerializeContractResolver Instance = new ShouldSerializeContractResolver();

            protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member,
                MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);

                // Strings implement IEnumerable, so they are excluded first; any other enumerable
                // property, such as a list or array, is never serialized.
                if (property.PropertyType != typeof (string))
                    if (property.PropertyType?.GetInterface(nameof(System.Collections.IEnumerable)) != null)
                        property.ShouldSerialize = instance => false;

                return property;
            }
        }
    }
}
