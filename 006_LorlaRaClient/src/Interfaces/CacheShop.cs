/*
 * Holds one cached shop record, keyed by shop number, whose payload is stored as Base64 of
 * Newtonsoft JSON. SetValue writes that payload from any object, and GetValue reads it back as an
 * MpkShop.
 */
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Text;
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace LorlaRa.Client.Interfaces
{
    public class CacheShop
    {
        public string ShopNumber { get; set; }
        public DateTimeOffset? DateCreate { get; set; }
        public Guid? UId { get; set; }
        public string ETag { get; set; }
        public string Value { get; set; }

        public void SetValue(object val)
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(val);
            var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
            Value = base64;
        }

        public MpkShop GetValue()
        {
            // Unlike CacheLng.GetValue, an empty payload returns null, so callers must null-check
            // the shop.
            if (string.IsNullOrEmpty(Value))
            {
                return null;
            }

            var base64 = Convert.FromBase64String(Value);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<MpkShop>(Encoding.UTF8.GetString(base64));
        }
    }
}
