/*
 * Holds one editor session for an ordered product: order and product identity, chosen options, an
 * optional image limit and the editor items. Computed properties read Items to count used photos
 * against ImageLimit, detect empty photo sets and decide whether the basket may accept the order,
 * with rules that depend on EditorTypes. A photo counts as used when it is on the server, on
 * storage or still uploading, and it is weighted by its item's Quantity. Items and UsedResources
 * are skipped by both JSON serializers, while the Guid cache lists are serialized, and GetHash
 * builds a string key from the scalar fields plus those lists.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LorlaRa.Client.Interfaces
{
    public class EditorStandard
    {
        /// <summary>
        /// Each new instance gets a fresh Guid, and a deserialized value replaces it.
        /// </summary>
        public Guid Uid { get; set; } = Guid.NewGuid();

        public string ShopNumber { get; set; }

        public Guid OrderUid { get; set; }

        public long OrderTimestamp2 { get; set; }

        public Guid ProductId { get; set; }

        public Guid? DownloadLocationUid { get; set; }

        public int ProductVersion { get; set; }
        public Guid? OrderProductUId { get; set; }

        public MelnoLia.CosmosDb.Model.Mpk.EditorTypes EditorTypes { get; set; }

        public string OptionCodes { get; set; }

        public string OptionKeywords { get; set; }

        public string OptionNames { get; set; }

        public string ProductName { get; set; }
        public int? ImageLimit { get; set; }

        /// <summary>
        /// Defaults to 1. For AdvanceEditor, a value of zero or less blocks the basket.
        /// </summary>
        public int SetQuantity { get; set; }=1;


        /// <summary>
        /// Gives the number of packs the used photos need: their summed Quantity divided by
        /// ImageLimit and rounded up. For example, quantities totalling 25 with a limit of 10 give
        /// ceil(2.5) = 3. It is null for editors other than PrintPackEditor or when ImageLimit is
        /// null. Unlike the other derived properties it has no JsonIgnore, so serializers read it.
        /// </summary>
        public int? CountImagePack
        {
            get
            {
                if (EditorTypes == MelnoLia.CosmosDb.Model.Mpk.EditorTypes.PrintPackEditor)
                { 
                    if (ImageLimit != null)
                    { 
                        return (int)Math.Ceiling(Items.Where(x => x.Photo != null).Where(x => x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnServer || x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnStorage || x.Photo.IsUploading).Sum(x => x.Quantity)/ (double)ImageLimit);

                    }
                }
                return default; 
            
            }


        }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public int PrintsDrawingCroppers
        {
            get
            {
                // Items without CropInfo are skipped, and only croppers whose IsSet is true are
                // counted.
                return Items.Where(x=>x.CropInfo!=null).Where(x=>x.CropInfo.IsSet).Count();
            }


        }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public int? PrintsAvailableItems
        { 
            get 
            {
                if (ImageLimit != null)
                {
                    // An item with Quantity 3 uses three slots. Photos still uploading count, but
                    // deleted ones do not.
                    var used=Items.Where(x => x.Photo != null).Where(x => x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnServer || x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnStorage || x.Photo.IsUploading).Sum(x => x.Quantity);
                    // For example, a limit of 10 with 7 used gives 3, while 12 used gives -2,
                    // which is clamped to 0 below. The result is null when ImageLimit is null.
                    var count=( ImageLimit.Value - used);
                    if (count > 0)
                        return count;
                    return 0;
                }

                return default;

            }


        }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public int? PrintsExceededItems
        {
            get
            {
                if (ImageLimit != null)
                {


                    var totalCount = ImageLimit.Value - Items.Where(x => x.Photo != null).Where(x => x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnServer || x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnStorage || x.Photo.IsUploading).Sum(x => x.Quantity);
                    if (totalCount < 0)
                    {
                        // Negates the shortfall. For example, a limit of 10 with 13 used gives
                        // totalCount -3, and -3 + 6 = 3 exceeded items. Within the limit the
                        // result is 0.
                        var count = totalCount + (-totalCount * 2);
                        return count;
                    }

                    return 0;
                }
                    
            

                // IsEnableAddToBasked checks ImageLimit before it compares this value.
                return default;

            }


        }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public bool IsEmptyPhotos
        {
            get
            {
                if (Items.Count > 0)
                {
                    // Reached only when at least one item has a photo. From here, any item without
                    // a photo makes the result false.
                    if (!Items.All(x => x.Photo == null))
                    { 
                        // Returns true when every item has a photo and every photo is deleted. It
                        // also returns true when there are no items or no item has a photo.
                        return Items.All(x=>x.Photo !=null &&  (x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.Deleted));
                    }
                }

                return true;


            }
        }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public bool IsEnableAddToBasked
        {
            get {

                // Checks run in order and the first failing one returns false. An empty list or
                // any photo still uploading blocks every editor type.
                if (Items.Count <= 0)
                    return false;

                if (Items.Any(x => x.Photo != null && x.Photo.IsUploading))
                    return false;

                // Print editors are blocked when over the limit, when any item with a photo on
                // server or storage has Quantity zero or less, or when no item has a photo on
                // server or storage.
                if (this.EditorTypes == MelnoLia.CosmosDb.Model.Mpk.EditorTypes.PrintPackEditor
                    || this.EditorTypes==MelnoLia.CosmosDb.Model.Mpk.EditorTypes.PrintsEditor)
                { 
                    if(ImageLimit!=null)
                    { 
                        if(PrintsExceededItems >0 )
                            return false;
                    }

                    if (Items.Where(x=>x.Photo !=null &&(x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnServer || x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnStorage)  ).Any(x => x.Quantity <= 0))
                        return false;

                    if (Items.Where(x => x.Photo != null && (x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnServer || x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnStorage)).Count()==0)
                        return false;
                    


                }    

                // Other editor types that pass the two common checks return true. Here the
                // ProductItem of each item is read.
                if (this.EditorTypes == MelnoLia.CosmosDb.Model.Mpk.EditorTypes.AdvanceEditor)
                {

                    // A cropper error blocks the basket only once the photo has reached the server
                    // or storage.
                    if (Items.Any(x => x.Photo != null && (x.Photo.State ==MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnServer || x.Photo.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnStorage ) && x.IsCropperError))
                    { 
                        return false;
                    }

                    if (Items.All(x => x.Photo == null))
                    {
                        return false;
                    }

                    if (Items.Any(x=>x.ProductItem.Required && x.Photo == null))
                        return false;

                    // An upload error or cancellation on any photo blocks the basket, even when
                    // the item is not required.
                    if (Items.Any(x => x.Photo?.IsUploadError == true || x.Photo?.IsUploadCancelled== true))
                        return false;


                    // An item without custom text blocks the basket when its text option is
                    // Required and the product item is required or its photo is on the server or
                    // storage (the same rule as the item's "text required" message).
                    if (Items.Where(x => string.IsNullOrEmpty(x.CustomText)).Any(x => (x.ProductItem.Required || x.Photo?.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnServer || x.Photo?.State == MelnoLia.CosmosDb.Model.Mpk.OrderResourcePhotoStates.OnStorage) && x.ProductItem.CustomTextOption == MelnoLia.CosmosDb.Model.Mpk.CustomTextOption.Required))
                        return false;


                    // This check applies only to AdvanceEditor.
                    if (SetQuantity <= 0)
                        return false;

                }
                   
                return true;
            }


        }



        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public MelnoLia.CosmosDb.Model.Mpk.MpkProduct ShopProduct { get; set; }

        /// <summary>
        /// Excluded from both serializers. The Guid lists below are serialized instead, and nothing
        /// in this class fills them from Items or UsedResources.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public List<EditorStandardItem> Items { get; set; } = new List<EditorStandardItem>();
        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public List<MelnoLia.CosmosDb.Model.Mpk.OrderResource> UsedResources { get; set; } = new List<MelnoLia.CosmosDb.Model.Mpk.OrderResource>();

        public List<Guid> ItemsCacheUid { get; set; }=new List<Guid>();
        public List<Guid> UsedResourcesCacheUid { get; set; } = new List<Guid>();


        /// <summary>
        /// Calls DisplayItemsRefreshUi on each item in list order. An empty list does nothing.
        /// </summary>
        public void RefreshItemsUi()
        {
            foreach (var item in Items)
            { 
                item.DisplayItemsRefreshUi();
            }
        }

        /// <summary>
        /// Excluded from serialization and never assigned in this class.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public string CacheHash { get; set; }
        public string GetHash()
        {

           // Joins fields with no separator between them. A null nullable field adds nothing,
           // because string concatenation treats null as empty. Items and UsedResources affect the
           // result only through the cache Uid lists, each joined with commas. Because Uid is
           // included, two instances with equal content still differ unless their Uid matches.
           return Uid.ToString()
            + ShopNumber
            + OrderUid.ToString()
            + OrderTimestamp2.ToString()
            + ProductId.ToString()
            +DownloadLocationUid?.ToString()
            + ProductVersion.ToString()
            + OrderProductUId?.ToString()
            + EditorTypes.ToString()
            + OptionCodes
            + OptionKeywords
            + OptionNames
            + ProductName
            + ImageLimit?.ToString()
            + SetQuantity.ToString()
            + string.Join(",", ItemsCacheUid.Select(x => x.ToString()))
            + string.Join(",", UsedResourcesCacheUid.Select(x => x.ToString()))

            ;

        }
    }
}
