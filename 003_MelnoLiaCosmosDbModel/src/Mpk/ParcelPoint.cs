/*
 * Describes a parcel pickup point with value equality and exposes it as a Cosmos DB document.
 * ParcelPoint compares and hashes the same nine properties, obsolete ones included. MpkParcelPoint
 * adds Cosmos DB system fields: its id comes from Operator and PointID, and its partition key from
 * Operator. Its own added fields, such as Uid and LastRefresh, take no part in equality.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class ParcelPoint
    {
        public string Operator { get; set; }

        public string PointID { get; set; }
        public string Name { get; set; }

        [Obsolete("2024.05.06")]
        public string CountryIsoCode { get; set; }
        public GpsLocation Location { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Description { get; set; }
        
        [Obsolete("2024.05.06")]
        public bool PaymentAvailable { get; set; }
        
        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// Strings are compared by value with ==, and Location with object.Equals, which accepts
        /// null on either side.
        /// </summary>
        protected bool Equals(ParcelPoint other) {
            return Operator == other.Operator && PointID == other.PointID && Name == other.Name && CountryIsoCode == other.CountryIsoCode && object.Equals(Location, other.Location) && AddressLine1 == other.AddressLine1 && AddressLine2 == other.AddressLine2 && Description == other.Description && PaymentAvailable == other.PaymentAvailable;
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // A ParcelPoint never equals an MpkParcelPoint, even when every compared property
            // matches, because the runtime types must be identical.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ParcelPoint) obj);
        }

        public override int GetHashCode() {
            // Hashes the same properties Equals compares, so equal points hash equally. Each step
            // multiplies by 397 and XORs the next hash, with null counting as 0, and unchecked
            // lets the product wrap instead of throwing.
            unchecked {
                var hashCode = (Operator != null ? Operator.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (PointID != null ? PointID.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (CountryIsoCode != null ? CountryIsoCode.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Location != null ? Location.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (AddressLine1 != null ? AddressLine1.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (AddressLine2 != null ? AddressLine2.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Description != null ? Description.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ PaymentAvailable.GetHashCode();
                return hashCode;
            }
        }
    }
    
    public class MpkParcelPoint : ParcelPoint, ICosmosDocument
    {
        [JsonProperty(PropertyName = "id")]
        [XmlIgnore]
        public string SystemId
        {
            // Derived from Operator and PointID: for example, Operator "A" and PointID "12" give
            // the id "A-12". The setter discards input, so an id read from JSON does not change
            // this value.
            get => Operator + "-" + PointID;
            set { }
        }

        /// <summary>
        ///     Autoamatyczne ETag nadawany przez CosmosDb
        /// </summary>
        [JsonProperty(PropertyName = "_etag")]
        [XmlIgnore]
        public string ETag { get; set; }

        #region CosmosDb system fields

        /// <summary>
        ///     Time to live
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "ttl")]
        [XmlIgnore]
        public int? TimeToLive { get; set; }

        /// <summary>
        ///     Timestamp TT
        /// </summary>
        [JsonProperty(PropertyName = "_ts")]
        [XmlIgnore]
        public long Timestamp { get; set; } = 1;

        /// <summary>
        ///     Partition Key - tega KUR UWAGA!!! nazywam tenat property PartitionKey, natomiast
        ///     kolekcja ma partiton key = /PartitionKye
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string PartitionKey => Operator.ToString();

        #endregion

        #region Mpk fields

        /// <summary>
        /// Each new instance gets a fresh Guid, which is replaced by the stored value when JSON
        /// holding a "Uid" property is deserialized.
        /// </summary>
        [JsonProperty(PropertyName = "Uid")]
        [XmlIgnore]
        public Guid Uid { get; set; } = Guid.NewGuid();

        /// <summary>
        /// moment refreshu danych - trzeba uwazac jak aktpdejtuje refresh to odpala synchro z Cosmosem, jak jest zbyt duzo zapisow to dostaje wariacji
        /// 
        /// </summary>
        public DateTimeOffset LastRefresh { get; set; }

        [Obsolete("Nie ma w CosmosDb3")]
        [JsonProperty(PropertyName = "_self")]
        [JsonIgnore]
        [XmlIgnore]
        public string SelfLink { get; set; }

        /// <summary>
        /// Builds a new CosmosDocumentLink from SelfLink and PartitionKey on every read.
        /// PartitionKey calls Operator.ToString(), so Operator must be set.
        /// </summary>
        [Obsolete("Nie ma w CosmosDb3")]
        [JsonIgnore]
        [XmlIgnore]
        public CosmosDocumentLink DocumentLink =>
            new CosmosDocumentLink(SelfLink, PartitionKey);

        #endregion
    }
}
