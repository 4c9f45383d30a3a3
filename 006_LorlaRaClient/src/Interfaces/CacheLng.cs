/*
 * Holds one cached language entry, identified by culture, translation id and type, and stores its
 * payload in Value as Base64 of Newtonsoft JSON. SetValue encodes any object that way. GetValue<T>
 * reverses the encoding into a LngBaseService-derived type. CultureInfo is computed on each read
 * and is left out by both JSON serializers.
 */
using MelnoLia.CosmosDb.Model.Lng;
using System;
using System.Globalization;
using System.Text;
using System.Text.Json.Serialization;

namespace LorlaRa.Client.Interfaces
{
    public class CacheLng
    {
        public CacheLng()
        {
        }


        public string Culture { get; set; }

        public DateTimeOffset? DateCreate { get; set; }

        public string TranslationId { get; set; }
        public LngType? Type { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore] 
        public CultureInfo CultureInfo
        {
            get
            {
                // The constructor throws for a null or unknown culture name, and both cases end up
                // here, so callers get null instead of an exception.
                try
                {
                    return new CultureInfo(Culture);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }


        public string ETag { get; set; }

        public Guid? UId { get; set; }

        public string Value { get; set; }

        public void SetValue(object val)
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(val);
            // The JSON is encoded as UTF-8 before Base64, and GetValue must decode in the same
            // order.
            var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
            Value = base64;
        }

        public T GetValue<T>() where T : LngBaseService, new()
        {
            if (string.IsNullOrEmpty(Value))
            {
                // An empty payload yields a default-constructed T rather than null, so callers can
                // use the result directly.
                return new T();
            }

            // A Value that is not valid Base64 throws FormatException here, because it is not
            // caught.
            var base64 = Convert.FromBase64String(Value);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(base64));
        }


        public enum LngType
        {
            Lng,
            LngCommon,
            LngCountries
        }
    }
}
