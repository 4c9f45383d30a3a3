/*
 * Keeps session state on the device and in memory: small values in platform preferences, tokens
 * and the temporary user id in secure storage, and the editor draft, language cache and offline
 * shop cache as text files. An editor draft is stored as an index file, editorData.json, plus one
 * file per item and per used resource; the update methods write these parts and
 * GetEditorStandardData puts the draft back together from them. The language cache is
 * de-duplicated and aged out, written to disk, and then reloaded through InitializeCachedLng.
 * SetSettings loads LogSettings from the server, and LogEnabledTrace and CanSendLog use it to
 * decide how much is logged and sent.
 */
using System.Runtime.InteropServices;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using DorroLor.Communication;
using LorlaRa.Client.Extensions;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services.Api;
using LorlaRa.Client.Pages.Main.Components;
using LorlaRa.Shared.Communication;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using MelnoLia.CosmosDb.Model.MelnoLia;
using static MelnoLia.CosmosDb.Model.MelnoLia.MpkSolution;

namespace LorlaRa.Client.Services
{
    public partial class SessionService
    {
        /// <summary>
        /// Stays null until SetSettings stores the server's settings. While it is null,
        /// LogEnabledTrace returns false (outside beta) and CanSendLog lets only Error and above
        /// through.
        /// </summary>
        public LogSettings LogSettings { get; set; } = null;

        /// <summary>
        /// The checks run in order and the first match wins: a beta build always traces, then a
        /// minimum level at or below Trace, then the shop list. A list of "*" matches every shop.
        /// Otherwise the current shop matches when its number appears anywhere in the setting text.
        /// </summary>
        public bool LogEnabledTrace
        {
            get
            {
                if (IsBetaVersion) return true;

                if (LogSettings == null) return false;

                if (LogSettings.MinimumLogLevel <= PtLogLevel.Trace) return true;

                if (!string.IsNullOrEmpty(LogSettings.EnableTraceShopNumbers))
                {
                    if (LogSettings.EnableTraceShopNumbers.Equals("*")) return true;
                    if (Shop != null)
                    {
                        if (LogSettings.EnableTraceShopNumbers.Contains(Shop.ShopNumber)) return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Fetches only the resources that neither ShopResources nor SharedResources holds yet, all
        /// in one API call, and stores the results in ShopResources. Requested ids that the server
        /// did not return go into CacheListResourcesNotFound with the current time. Errors are
        /// logged and not rethrown.
        /// </summary>
        public async Task InitLinkAsync(List<ResourceLink> resourceLinks)
        {
            try
            {
                var tempLinkToInit = new List<ResourceLink>();
                foreach (var item in resourceLinks)
                {
                    if (!ShopResources.ContainsKey(item.ResourceUId) && !SharedResources.ContainsKey(item.ResourceUId))
                    {
                        tempLinkToInit.Add(item);
                    }
                }

                if (tempLinkToInit.Count > 0)
                {
                    // Only called when something is missing, so a fully cached set of links causes
                    // no request.
                    var resources = await resourceApiService.GetResourcesAsync(tempLinkToInit.Select(x => x.ResourceUId).ToList());
                    foreach (var resource in resources)
                    {
                        // TryAdd leaves an existing entry in place, so a resource added meanwhile
                        // under the same Uid is not replaced.
                        ShopResources.TryAdd(resource.Uid, resource);
                    }

                    foreach (var mpkResource in tempLinkToInit)
                    {
                        // Example: links A and B are requested and only A comes back, so B is
                        // recorded as not found with DateTime.Now.
                        if (!resources.Any(x => x.Uid == mpkResource.ResourceUId))
                        {
                            if (!CacheListResourcesNotFound.ContainsKey(mpkResource.ResourceUId))
                            {
                                CacheListResourcesNotFound.TryAdd(mpkResource.ResourceUId, DateTime.Now);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "InitLinkAsync -> throw an unexpected exception.");
            }
        }

        /// <summary>
        /// The product is looked up by the (productId, productVersion) pair in CacheProducts. On a
        /// miss it is fetched as a preview from the API and returned without being added to the
        /// cache, so the next call fetches it again.
        /// </summary>
        public async Task<MpkProduct> GetMpkProduct(Guid productId, int productVersion, bool ignoreLastUse = false)
        {
            var cacheKey = new KeyValuePair<Guid, int>(productId, productVersion);
            if (CacheProducts.TryGetValue(cacheKey, out MpkProductCache productCache))
            {
                return productCache.Product;
            }
            MpkProduct product = await systemApiService.GetPreviewProductAsync(productId, productVersion);
            return product;
        }            

        /// <summary>
        /// Gives the stored 30-day minimum price only for a product already in CacheProducts. For
        /// any other product it returns null, the same result as a cached entry with no price.
        /// </summary>
        public decimal? GetMpkProductMinPriceFrom30Days(Guid productId, int productVersion)
        {
            var cacheKey = new KeyValuePair<Guid, int>(productId, productVersion);
            if (CacheProducts.TryGetValue(cacheKey, out MpkProductCache productCache))
            {
                return productCache.MinimalPriceFrom30Days;
            }
            return null;
        }

        #region Urls

        /// <summary>
        /// The value is written to Preferences straight away; the method has no await and completes
        /// at once.
        /// </summary>
        public async Task SaveInstantSocialRedirectUrl(string currentUrl)
        {
            Preferences.Default.Set(PATH_INSTANT_SOCIAL_REDIRECT_URL, currentUrl);
        }

        public async Task<string> GetInstantSocialRedirectUrl()
        {
            // Gives null when no redirect URL has been saved.
            return Preferences.Default.Get<string>(PATH_INSTANT_SOCIAL_REDIRECT_URL, null);
        }

        public async Task SaveShopLastNumber(string shopNumber)
        {
            Preferences.Default.Set(PATH_LAST_MPK_SHOP_NUMBER, shopNumber);
        }

        /// <summary>
        /// Gives null until SaveShopLastNumber has stored a number.
        /// </summary>
        public async Task<string> GetShopLastNumber()
        {
            return Preferences.Default.Get<string>(PATH_LAST_MPK_SHOP_NUMBER, null);
        }
        #endregion

        #region Registered User

        /// <summary>
        /// Clears only the remember-me flag, the registered-user token and the temporary user id.
        /// The native app token, the editor draft and the caches are left as they are.
        /// </summary>
        public async Task RemoveAllUserData()
        {
            // Soft reset
            // Need clear only cookies token data
            await RemoveRegisteredUserRememberMeStatus();
            await RemoveRegisteredUserAuthorizationToken();
            await RemoveTemporaryUserUId();
        }

        public async Task SaveRegisteredUserRememberMeStatus(bool rememberMe)
        {
            Preferences.Default.Set(PATH_USER_REG_REMEMBER, rememberMe);
        }

        public async Task<bool?> GetRegisteredUserRememberMeStatus()
        {
            // The status is stored as a bool, so it is read as one (a null default would read it
            // as text, which fails); null still means nothing was stored.
            return Preferences.Default.ContainsKey(PATH_USER_REG_REMEMBER) ? Preferences.Default.Get(PATH_USER_REG_REMEMBER, false) : null;
        }

        public async Task RemoveRegisteredUserRememberMeStatus()
        {
            Preferences.Default.Remove(PATH_USER_REG_REMEMBER);
        }

        /// <summary>
        /// A null token is ignored and leaves any earlier token in storage; use
        /// RemoveRegisteredUserAuthorizationToken to clear it.
        /// </summary>
        public async Task SaveRegisteredUserAuthorizationToken(string? token)
        {
            if (token == null) return;
            await SecureStorage.Default.SetAsync(PATH_USER_REG_TOKEN, token);
        }

        /// <summary>
        /// A missing key and a failed secure-storage read both give null, so callers cannot tell
        /// them apart; the failure is only logged.
        /// </summary>
        public async Task<string> GetRegisteredUserAuthorizationToken()
        {
            try
            {
                return await SecureStorage.Default.GetAsync(PATH_USER_REG_TOKEN);
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "GetRegisteredUserAuthorizationToken -> throw an unexpected exception.");
            }
            return null;
        }

        public async Task RemoveRegisteredUserAuthorizationToken()
        {
            // Removal happens at once; the bool that SecureStorage.Remove returns is not used.
            SecureStorage.Default.Remove(PATH_USER_REG_TOKEN);
        }

        #endregion

        #region Native App User

        /// <summary>
        /// Same rules as the registered-user token but under its own key, so the two tokens never
        /// overwrite each other.
        /// </summary>
        public async Task SaveNativeAppUserAuthorizationToken(string? token)
        {
            if (token == null) return;
            await SecureStorage.Default.SetAsync(PATH_USER_NATIVE_TOKEN, token);
        }

        /// <summary>
        /// A missing key and a read error both give null.
        /// </summary>
        public async Task<string> GetNativeAppUserAuthorizationToken()
        {
            try
            {
                return await SecureStorage.Default.GetAsync(PATH_USER_NATIVE_TOKEN);
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "GetNativeAppUserAuthorizationToken -> throw an unexpected exception.");
            }
            return null;
        }

        public async Task RemoveNativeAppUserAuthorizationToken()
        {
            SecureStorage.Default.Remove(PATH_USER_NATIVE_TOKEN);
        }

        #endregion

        #region Temporary User

        /// <summary>
        /// The Guid is stored in its standard 36-character text form, which GetTemporaryUserUId
        /// parses back.
        /// </summary>
        public async Task SaveTemporaryUserUId(Guid uid)
        {
            await SecureStorage.Default.SetAsync(PATH_USER_TEMP_UID, uid.ToString());
        }

        public async Task<Guid?> GetTemporaryUserUId()
        {
            try
            {
                var tempUId = await SecureStorage.Default.GetAsync(PATH_USER_TEMP_UID);
                // If the stored text is not a valid Guid, the constructor throws; the catch below
                // logs it and the method returns null.
                return tempUId != null ? new Guid(tempUId) : null;
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "GetTemporaryUserUId -> throw an unexpected exception.");
            }
            return null;
        }

        public async Task RemoveTemporaryUserUId()
        {
            SecureStorage.Default.Remove(PATH_USER_TEMP_UID);
        }

        #endregion

        #region EditorData

        /// <summary>
        /// Writes one draft item to Editor/{PATH_EDITORITEM}_{UId}.json after GetHash(null) has
        /// run. It does nothing when the item's CacheNeedUpdate is false afterwards. An item saved
        /// for the first time is added to ItemsCacheUid and to Items, and the index file is
        /// rewritten only when the draft hash has changed.
        /// </summary>
        public async Task UpdateEditorStandardDataItem(EditorStandard editorData, EditorStandardItem item)
        {
            try
            {
                item.GetHash(null);

                if (!item.CacheNeedUpdate) return;

                var saveJson = JsonConvert.SerializeObject(item, SettingsNewtonsoft);
                // GetEditorStandardData finds item files by exactly this name, so the two formats
                // must stay the same.
                var LastName = $"{PATH_EDITORITEM}_{item.UId}";
                Storage.PreserveText(saveJson, "Editor", $"{LastName}.json", true);
                // Cleared after the write so that the next call skips the item until it changes
                // again.
                item.CacheNeedUpdate = false;

                if (!editorData.ItemsCacheUid.Contains(item.UId))
                {
                    editorData.ItemsCacheUid.Add(item.UId);
                    if (!editorData.Items.Any(x => x.UId == item.UId))
                    {
                        editorData.Items.Add(item);
                    }
                }

                var dataHash = editorData.GetHash();
                if (dataHash != editorData.CacheHash)
                {
                    editorData.CacheHash = dataHash;
                    Storage.PreserveText(JsonConvert.SerializeObject(editorData, SettingsNewtonsoft), "Editor", $"editorData.json", true);
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "UpdateEditorStandardDataItem -> throw an unexpected exception.");
            }
        }

        /// <summary>
        /// Saves the whole draft. If the index on disk belongs to a draft with another Uid,
        /// ClearEditorData runs first so that the two drafts do not mix. Usually only items with a
        /// photo that is not uploading are written; ignoreNeedUpdate writes every item, even those
        /// without a photo. Exceptions are logged and not rethrown.
        /// </summary>
        public async Task UpdateEditorStandardData(EditorStandard editorData, bool ignoreNeedUpdate = false)
        {
            try
            {
                // Check Uid

                EditorStandard checkEditorData = null;
                var jsonEditorData = Storage.RestoreText("Editor", "editorData.json");
                if (string.IsNullOrEmpty(jsonEditorData))
                {
                    checkEditorData = null;
                }
                else
                {
                    // This is read only to compare Uid, so the default Newtonsoft settings are
                    // used, not SettingsNewtonsoft.
                    checkEditorData = JsonConvert.DeserializeObject<EditorStandard>(jsonEditorData);
                }

                if (checkEditorData != null && checkEditorData.Uid != editorData.Uid)
                {
                    await ClearEditorData();
                }

                // Save ( only necessary )

                foreach (var item in editorData.Items)
                {
                    // Items whose photo is still uploading are skipped, so a later call saves them
                    // once the upload has finished.
                    if (ignoreNeedUpdate || (item.Photo != null && !item.Photo.IsUploading))
                    {
                        item.GetHash(null);

                        if (ignoreNeedUpdate || item.CacheNeedUpdate)
                        {
                            var saveJson = JsonConvert.SerializeObject(item, SettingsNewtonsoft);
                            var LastName = $"{PATH_EDITORITEM}_{item.UId}";
                            Storage.PreserveText(saveJson, "Editor", $"{LastName}.json", true);
                            item.CacheNeedUpdate = false;
                            if (!editorData.ItemsCacheUid.Contains(item.UId))
                            {
                                editorData.ItemsCacheUid.Add(item.UId);
                            }
                        }
                    }
                }

                // Save Used Resources

                foreach (var item in editorData.UsedResources)
                {
                    // A used resource is written only once: being listed in UsedResourcesCacheUid
                    // counts as being on disk, and later changes to that resource are not saved
                    // again.
                    if (!editorData.UsedResourcesCacheUid.Contains(item.UId))
                    {
                        var saveJson = JsonConvert.SerializeObject(item, SettingsNewtonsoft);
                        var LastName = $"{PATH_EDITORUSEDRESOURCES}_{item.UId}";
                        Storage.PreserveText(saveJson, "Editor", $"{LastName}.json", true);
                        editorData.UsedResourcesCacheUid.Add(item.UId);
                    }
                }

                // Save whole data

                var dataHash = editorData.GetHash();
                // The index file is rewritten only when GetHash gives a value different from the
                // stored CacheHash.
                if (dataHash != editorData.CacheHash)
                {
                    editorData.CacheHash = dataHash;
                    Storage.PreserveText(JsonConvert.SerializeObject(editorData, SettingsNewtonsoft), "Editor", $"editorData.json", true);
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "UpdateEditorData -> throw an unexpected exception.");
            }
        }

        /// <summary>
        /// Returns null when there is no index file, when it deserializes to null, or on any error.
        /// A missing Editor folder makes Directory.GetFiles throw, which ends in the catch below
        /// and also gives null.
        /// </summary>
        public async Task<EditorStandard> GetEditorStandardData()
        {
            try
            {
                // Need to rebuild from parts!

                EditorStandard cacheEditorData = null;
                var cacheEditorDataJson = Storage.RestoreText("Editor", "editorData.json");
                if (string.IsNullOrEmpty(cacheEditorDataJson))
                {
                    cacheEditorData = null;
                }
                else
                {
                    cacheEditorData = await JsonHelper.DeserializeAsync<EditorStandard>(cacheEditorDataJson);
                }

                if (cacheEditorData != null)
                {
                    var uploadProblem = false;
                    // Items are not taken from editorData.json. They are rebuilt from each file in
                    // the Editor folder, which UpdateEditorStandardData writes per item, in the
                    // order that ItemsCacheUid keeps.
                    cacheEditorData.Items = [];

                    // Files are sorted by the position of their Uid in ItemsCacheUid. Example:
                    // with ItemsCacheUid [B, A] the file for B gets 0 and the file for A gets 1.
                    // Files that are not listed get -1 and sort first, but the filter below skips
                    // them.
                    var files = Directory.GetFiles(Path.Combine(PlatformsBase.Storage.GetStoragePath(), "Editor"))
                        .OrderBy(fileName => cacheEditorData.ItemsCacheUid.FindIndex(uid => Path.GetFileName(fileName) == $"{PATH_EDITORITEM}_{uid}.json"));
                    // Directory.GetFiles never returns null, so only the Any check matters here.
                    if (files != null && files.Any())
                    {
                        foreach (var fileName in files)
                        {
                            // Only the item files that the index lists belong to this draft; the
                            // index itself, the used-resource files and another draft's items do not.
                            if (!cacheEditorData.ItemsCacheUid.Any(uid => Path.GetFileName(fileName) == $"{PATH_EDITORITEM}_{uid}.json"))
                                continue;
                            var itemJson = File.ReadAllText(fileName);
                            var item = await JsonHelper.DeserializeAsync<EditorStandardItem>(itemJson, SettingsNewtonsoft);
                            if (item != null && item.Photo != null)
                            {
                                // An upload cannot still be running after a restore. A photo left
                                // in an upload step gets that step's error state (as the editor
                                // does when its upload job stops), so it can be retried.
                                if (item.Photo.State == OrderResourcePhotoStates.UploadThumbnail)
                                    item.Photo.State = OrderResourcePhotoStates.ErrorUploadThumbnail;
                                else if (item.Photo.State == OrderResourcePhotoStates.UploadStorage || item.Photo.State == OrderResourcePhotoStates.UploadPrepare)
                                    item.Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
                                else if (item.Photo.State == OrderResourcePhotoStates.UploadServerProcessing)
                                    item.Photo.State = OrderResourcePhotoStates.ErrorUploadServerProcessing;
                                // A finished upload that the order does not hold yet is kept only by this
                                // saved draft: it comes back Temporary, which the resume offer looks for.
                                else if (item.Photo.State is OrderResourcePhotoStates.OnServer or OrderResourcePhotoStates.OnStorage && Order?.Files.Any(x => x.UId == item.Photo.UId) != true)
                                    item.Photo.State = OrderResourcePhotoStates.Temporary;
                            }
                            // The item is marked as in sync with what was just read, so the next
                            // save does not write it again unless it has changed.
                            if (item != null)
                            {
                                item.GetHash(null);
                                item.CacheNeedUpdate = false;
                                item.CacheHash = item.GetHash((EditorStandardItem.DisplayItem)null);
                                cacheEditorData.Items.Add(item);

                                // An item with an empty UId is given a new Guid, and uploadProblem
                                // sets off a full resave below so that it is written under the new
                                // id.
                                if (!(item.UId.ToString().Length == 36) || item.UId.ToString().Equals(Guid.Empty.ToString()))
                                {
                                    item.UId = Guid.NewGuid();
                                    uploadProblem = true;
                                }
                            }
                        }
                    }

                    // ToList makes a copy, so entries can be removed from the original while
                    // iterating. Entries with an empty UId are dropped.
                    foreach (var item in cacheEditorData.UsedResources.ToList())
                    {
                        if (item.UId == Guid.Empty)
                        {
                            cacheEditorData.UsedResources.Remove(item);
                        }
                    }

                    // Drops listed ids that no longer have a matching entry in UsedResources, so
                    // the list matches the resources kept above.
                    foreach (var item in cacheEditorData.UsedResourcesCacheUid.ToList())
                    {
                        if (!cacheEditorData.UsedResources.Any(x => x.UId == item))
                        {
                            cacheEditorData.UsedResourcesCacheUid.Remove(item);
                        }
                    }

                    if (uploadProblem)
                    {
                        // We have wrong item uid
                        Logger.ErrorConsole(null, "UpdateEditorData -> Wrong item uid");
                        // ignoreNeedUpdate true writes every item and resource, including items
                        // that just got a new UId, and then the index.
                        await UpdateEditorStandardData(cacheEditorData, true);
                    }
                }

                return cacheEditorData;
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "GetEditorData -> throw an unexpected exception.");
            }
            return null;
        }

        /// <summary>
        /// Within one language type, every culture that has more than one entry keeps only its last
        /// entry after sorting, and the rest are added to cacheToDelete. The second OrderBy sorts
        /// again by DateCreate and keeps earlier order on ties, so the newest entry is kept. A
        /// TranslationId without a "_" or with a non-numeric part after it throws, and
        /// UpdateApiCacheLng logs the exception.
        /// </summary>
        private void UpdateApiCacheLngHelper(List<CacheLng> cacheToDelete, CacheLng.LngType lngType)
        {
            if (CachedLng.Count(x => x.Type == lngType) > 1)
            {
                foreach (var grpItem in CachedLng.Where(x => x.Type == lngType).GroupBy(x => x.Culture))
                {
                    if (grpItem.Count() > 1)
                    {
                        // multiply, take the newest
                        var sortedItem = grpItem.OrderBy(x => Convert.ToInt32(x.TranslationId.Split("_")[1].Replace(".", ""))).OrderBy(x => x.DateCreate).ToList();
                        for (int i = 0; i < sortedItem.Count - 1; i++)
                        {
                            cacheToDelete.Add(sortedItem[i]);

                        }
                    }
                }
            }
        }

        #endregion

        #region Cache Lng

        /// <summary>
        /// Writes the whole CachedLng list to Cache/lng.json, replacing the existing file.
        /// </summary>
        public async Task SaveApiCacheLng()
        {
            Storage.PreserveText(await JsonHelper.SerializeAsync(CachedLng), "Cache", "lng.json", true);
        }

        /// <summary>
        /// Removes duplicate cultures for each language type, then entries older than 1440 hours
        /// (60 days). After that it saves the list and reloads it through InitializeCachedLng.
        /// Entries to remove are first collected and removed afterwards, because removing from the
        /// list while a foreach runs over it would throw. Any exception, such as a null DateCreate,
        /// stops the update before anything is saved.
        /// </summary>
        public async Task UpdateApiCacheLng()
        {
            try
            {
                var cacheToDelete = new List<CacheLng>();
                UpdateApiCacheLngHelper(cacheToDelete, CacheLng.LngType.Lng);
                UpdateApiCacheLngHelper(cacheToDelete, CacheLng.LngType.LngCommon);
                UpdateApiCacheLngHelper(cacheToDelete, CacheLng.LngType.LngCountries);

                if (cacheToDelete.Count > 0)
                {
                    // prze³adowaæ cache
                    foreach (var item in cacheToDelete)
                    {
                        Logger.LogConsole($"UpdateApiCacheLng.Remove lng: {item.TranslationId}-{item.Culture} (UId: {item.UId} eTag: {item.ETag})");

                        CachedLng.Remove(item);
                    }
                }

                cacheToDelete.Clear();

                foreach (var item in CachedLng)
                {
                    // new TimeSpan(1440, 0, 0) is hours, minutes and seconds, so an entry created
                    // 61 days ago is removed.
                    if (item.DateCreate.Value.Add(new TimeSpan(1440, 0, 0)) < DateTimeOffset.Now)
                    {
                        Logger.LogConsole($"UpdateApiCacheLng.Remove lng (time): {item.TranslationId}-{item.Culture} (UId: {item.UId} eTag: {item.ETag})");

                        cacheToDelete.Add(item);
                    }
                }

                if (cacheToDelete.Count > 0)
                {
                    // przeladowac cache
                    foreach (var item in cacheToDelete)
                    {
                        CachedLng.Remove(item);
                    }
                }

                await SaveApiCacheLng();
                await InitializeCachedLng();
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "SaveApiLng -> throw an unexpected exception.");
            }
        }

        /// <summary>
        /// Gives null when lng.json does not exist or cannot be read or deserialized; the error is
        /// only logged.
        /// </summary>
        public async Task<List<CacheLng>> GetApiCacheLng()
        {
            try
            {
                var cacheTextJson = Storage.RestoreText("Cache", "lng.json");
                if (cacheTextJson!= null)
                {
                    return await JsonHelper.DeserializeAsync<List<CacheLng>>(cacheTextJson);
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "GetApiLng -> throw an unexpected exception.");
            }

           return null;
        }

        /// <summary>
        /// Both the in-memory list and the file are cleared. CachedLng is null afterwards, not
        /// empty.
        /// </summary>
        public async Task RemoveApiCacheLng()
        {
            try
            {
                CachedLng = null;
                Storage.RemoveText("Cache", "lng.json");
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "RemoveApiLng -> throw an unexpected exception.");
            }
        }
        #endregion

        #region Cache - Offline Disconnected

        /// <summary>
        /// Zapis danych walidacyjnych do cache
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public async Task SaveCacheMpkShop(MpkShop value)
        {
            try
            {
                // Preview shops are never cached.
                if (value.IsPreview) return;

                // If the stored file cannot be read, this gives null, and the file is then
                // replaced by a new list holding only this shop.
                var caches = await GetCacheMpkShops();
                CacheShop cache;
                if (caches != null)
                {
                    var temp = caches.FirstOrDefault(x => x.ShopNumber == value.ShopNumber);
                    if (temp != null)
                    {
                        // Any earlier entry with the same ShopNumber is removed, so each shop
                        // appears at most once.
                        caches.Remove(temp);
                    }
                }
                else
                {
                    caches = new List<CacheShop>();
                }

                cache = new CacheShop()
                {
                    UId = value.Uid,
                    ETag = value.ETag,
                    ShopNumber = value.ShopNumber,
                    DateCreate = DateTimeOffset.Now,
                };
                cache.SetValue(value);
                caches.Add(cache);

                // 10 items max
                if (caches.Count > 10)
                {
                    // The newest ten by DateCreate are kept. Example: with 11 entries, Skip(10)
                    // leaves the single oldest one, which is removed.
                    var toRemove = caches.OrderByDescending(x => x.DateCreate).Skip(10).ToArray();
                    for (int i = 0; i < toRemove.Length; i++)
                    {
                        caches.Remove(toRemove[i]);
                    }
                }

                // Written with the default Newtonsoft settings and read back in GetCacheMpkShops
                // through JsonHelper.
                Storage.PreserveText(JsonConvert.SerializeObject(caches), "Cache", $"{PATH_MPKSHOP}.shp", true);
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "SaveCacheMpkShop -> throw an unexpected exception.");
                // Unlike the other methods here, a failure is rethrown to the caller after it is
                // logged.
                throw;
            }
        }

        /// <summary>
        /// Get cached shops from CacheShop
        /// </summary>
        /// <returns></returns>
        public async Task<List<CacheShop>> GetCacheMpkShops()
        {
            try
            {
                // Gives null when the file is missing or cannot be read; callers such as
                // SaveCacheMpkShop treat that as an empty cache.
                var cacheTextJson = Storage.RestoreText("Cache", $"{PATH_MPKSHOP}.shp");
                if (cacheTextJson!= null)
                {
                    return await JsonHelper.DeserializeAsync<List<CacheShop>>(cacheTextJson);
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "GetLastCacheMpkShop -> throw an unexpected exception.");
            }
            return null;
        }

        public async Task RemoveCacheMpkShop()
        {
            try
            {
                Storage.RemoveText("Cache", $"{PATH_MPKSHOP}.shp");
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "RemoveCachePreviewShop -> throw an unexpected exception.");
            }
        }

        #endregion

        #region Log
        /// <summary>
        /// Loads the brand's settings from the server. LogSettings is replaced even when the server
        /// sends none, which takes logging back to its defaults. The InPost token is changed only
        /// when a non-blank one arrives. Failures are reported through PtMpkLogger at Error level,
        /// not rethrown.
        /// </summary>
        public async Task SetSettings()
        {
            try
            {
                var settings = await systemApiService.GetSettings(Brand);
                if (settings != null)
                {
                    LogSettings = settings.LogSettings;
                    if(!String.IsNullOrWhiteSpace(settings.InPostApiToken))
                    {
                        InPostGeoWidgetModal.ApiToken = settings.InPostApiToken;
                    }
                }
            }
            catch (Exception ex)
            {
                PtMpkLogger.Create("Unexpected exception - set log settings", this)
                        .Send(null, ex, "SessionService.SetLogSettings", PtLogLevel.Error);
            }
        }

        /// <summary>
        /// Gives the current shop number, or "NoShop" when there is no shop; the folder prefix is
        /// empty.
        /// </summary>
        private string GetCustomLogFolder()
        {
            var folder = "";
            var name = Shop?.ShopNumber ?? "NoShop";
            return $"{folder}{name}";
        }

        /// <summary>
        /// Unlike LogEnabledTrace, a beta build does not pass every log here. Without settings only
        /// Error and above pass; with settings, a level at or above MinimumLogLevel passes, and so
        /// does any level for a shop matched by the trace list.
        /// </summary>
        public bool CanSendLog(PtMpkLog log)
        {
            if (LogSettings == null)
            {
                return log.Level >= PtLogLevel.Error;
            }
            else
            {
                if (log.Level >= LogSettings.MinimumLogLevel)
                    return true;

                if (!string.IsNullOrEmpty(LogSettings.EnableTraceShopNumbers))
                {
                    if (LogSettings.EnableTraceShopNumbers.Equals("*")) return true;
                    if (Shop != null)
                    {
                        if (LogSettings.EnableTraceShopNumbers.Contains(Shop.ShopNumber)) return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Every log is first written to the console. This method does not call CanSendLog, so the
        /// caller decides what reaches it. Failures are swallowed, so logging never throws to the
        /// caller.
        /// </summary>
        public async Task SendLog(PtMpkLog log)
        {
            Logger.LogConsole(log.GetAsMessage());

            try
            {
                // check If IsBetaVersion
                try
                {
                    // IsBeta runs in its own try so that a failure there skips only the prefix and
                    // the log is still sent.
                    if (IsBeta())
                    {
                        if (string.IsNullOrWhiteSpace(log.Source))
                        {
                            log.Source = $"(Beta) {log.Source}";
                        }
                        else if (!log.Source.StartsWith("(Beta)"))
                        {
                            log.Source = $"(Beta) {log.Source}";
                        }
                    }
                }
                catch (Exception) { }

                await LogApiService.SendLog(log, GetCustomLogFolder());
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
