/*
 * Converts stored resource records into a flat transfer shape and back, and wraps them in single
 * and batch get responses. MpkResourceSimple copies the path, ids, shop number and original file,
 * and turns the stored Unix-seconds timestamp into a UTC DateTime. It copies each scaled file only
 * when that file is present. GetMpkResource reverses every step, so the copied fields survive both
 * conversions, except that a DateTime set with fractions of a second loses them on the way back.
 */
using DorroLor.Communication;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Communication
{

    public class MpkResourceSimple
    {
        /// <summary>
        /// Carries only the storage file name, and no other ResourceFile member is copied in either
        /// direction.
        /// </summary>
        public class ResourceFileSimple
        {
            public string StorageFileName { get; set; }

            public ResourceFileSimple()
            {

            }

            /// <summary>
            /// Dereferences resourceFile directly, so a null argument throws. That is why the
            /// callers check each scaled file before calling.
            /// </summary>
            public ResourceFileSimple(ResourceFile resourceFile)
            {
                StorageFileName = resourceFile.StorageFileName;
            }

            /// <summary>
            /// Builds a new ResourceFile on each call, so edits to the result do not touch this
            /// object.
            /// </summary>
            public ResourceFile GetResourceFile()
            {
                return new ResourceFile
                {
                    StorageFileName = this.StorageFileName,
                };
            }
        }

        
        public string ShopNumber { get;  set; }
        public string StoragePath { get; set; }
        
        
        public Guid Uid { get; set; }
        public string SystemId { get; set; }

        /// <summary>
        /// A UTC DateTime for the record's timestamp, which MpkResource holds as whole seconds
        /// since 1970-01-01 UTC.
        /// </summary>
        public DateTime Timestamp { get; set; }
        
        public ResourceFileSimple OriginalFile { get; set; }
       
        /// <summary>
        /// Dodatkowy plik logo - skalowany na 128px
        /// </summary>
        public ResourceFileSimple File128 { get; set; }
        /// <summary>
        /// Dodatkowy plik logo - skalowany na 256px
        /// </summary>
        public ResourceFileSimple File256 { get; set; }
        /// <summary>
        /// Dodatkowy plik logo - skalowany na 512px
        /// </summary>
        public ResourceFileSimple File512 { get; set; }
        /// <summary>
        /// Dodatkowy plik logo - skalowany na 1024px
        /// </summary>
        public ResourceFileSimple File1024 { get; set; }
        /// <summary>
        /// Dodatkowy plik logo - skalowany na 2048px
        /// </summary>
        public ResourceFileSimple File2048 { get; set; }

        public MpkResourceSimple()
        {
        }

        /// <summary>
        /// The original file is copied without a null check, so a resource whose OriginalFile is
        /// null throws here. Absent scaled files leave the matching property null.
        /// </summary>
        public MpkResourceSimple(MpkResource mpkResource)
        {
            StoragePath = mpkResource.StoragePath;
            Uid = mpkResource.Uid;
            SystemId = mpkResource.SystemId;
            // Example: a stored value of 86400 becomes 1970-01-02 00:00:00 UTC.
            Timestamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(mpkResource.Timestamp);
            ShopNumber = mpkResource.ShopNumber;
            OriginalFile = new ResourceFileSimple(mpkResource.OriginalFile);
            if (mpkResource.File128 is not null)
            {
                File128 = new ResourceFileSimple(mpkResource.File128);
            }
            if (mpkResource.File256 is not null)
            {
                File256 = new ResourceFileSimple(mpkResource.File256);
            }
            if (mpkResource.File512 is not null)
            {
                File512 = new ResourceFileSimple(mpkResource.File512);
            }
            if (mpkResource.File1024 is not null)
            {
                File1024 = new ResourceFileSimple(mpkResource.File1024);
            }
            if (mpkResource.File2048 is not null)
            {
                File2048 = new ResourceFileSimple(mpkResource.File2048);
            }

        }

        /// <summary>
        /// Reverses the constructor. Calling it with a null OriginalFile throws, because
        /// GetResourceFile is called on it unconditionally.
        /// </summary>
        public MpkResource GetMpkResource()
        {
            // The timestamp goes back as TotalSeconds cast to long, which truncates. Example:
            // 1970-01-02 00:00:00.9 UTC gives 86400.9, stored as 86400.
            MpkResource mpkResource = new MpkResource
            {
                StoragePath = this.StoragePath,
                Uid = this.Uid,
                SystemId = this.SystemId,
                Timestamp = (long)(this.Timestamp - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds,
                ShopNumber = this.ShopNumber,
                OriginalFile = this.OriginalFile.GetResourceFile(),
            };
            // Each scaled size is handled separately, so one missing size does not affect the
            // others.
            if (this.File128 is not null)
            {
                mpkResource.File128 = this.File128.GetResourceFile();
            }
            if (this.File256 is not null)
            {
                mpkResource.File256 = this.File256.GetResourceFile();
            }
            if (this.File512 is not null)
            {
                mpkResource.File512 = this.File512.GetResourceFile();
            }
            if (this.File1024 is not null)
            {
                mpkResource.File1024 = this.File1024.GetResourceFile();
            }
            if (this.File2048 is not null)
            {
                mpkResource.File2048 = this.File2048.GetResourceFile();
            }
            return mpkResource;
        }

    }

    public class GetResourceRequest : BaseRequest
    {
        /// <summary>
        /// Keyed in source generation
        /// </summary>
        public Guid ResourceUId { get; set; }
    }
    public class GetResourceResponse : BaseResponse
    {
        public MpkResourceSimple Resource { get; set; }

        public GetResourceResponse()
        {
        }

        /// <summary>
        /// Converts the record at once. A null resource throws inside the MpkResourceSimple
        /// constructor.
        /// </summary>
        public GetResourceResponse(MpkResource resource)
        {
            Resource = new MpkResourceSimple(resource);
        }
    }

    public class GetResourcesRequest : BaseRequest
    {
        /// <summary>
        /// Keyed in source generation
        /// </summary>
        public List<Guid> ResourcesUId { get; set; }
    }
    public class GetResourcesResponse : BaseResponse
    {
        public List<MpkResourceSimple> Resource { get; set; }
        public GetResourcesResponse()
        {
        }

        /// <summary>
        /// Converts each record in order, one output per input. An empty list gives an empty list,
        /// and a null list throws in the foreach.
        /// </summary>
        public GetResourcesResponse(List<MpkResource> resources)
        {
            Resource = new List<MpkResourceSimple>();
            foreach (var r in resources)
            {
                Resource.Add(new MpkResourceSimple(r));
            }
        }
    }

}
