/*
 * Reads session data that the client keeps in local storage, in preferences or in memory: the
 * editor state rebuilt from separate JSON files, a few preference values, and products fetched
 * from the product API and held in CacheProducts under a product id and version key. A product
 * read reuses its cached entry and asks the server for an ETag only when a non-snapshot entry was
 * last used over two minutes ago or the caller forces it, downloading the full product only when
 * that ETag differs. Most methods catch exceptions, log them and return null instead of throwing;
 * GetProduct and SetSalesChannel do not catch.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Storage;
using ZXing.Rendering;
using MelnoLia.Common;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.Extensions;
using LorlaRa.Client.Extensions;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services.Api;
using Newtonsoft.Json;

namespace LorlaRa.Client.Services
{
    public partial class SessionService
    {
        /// <summary>
        /// The main editor file carries lists of item and resource uids, and each uid names its own
        /// file whose content is appended to Items or UsedResources. A missing or empty file, or
        /// one that deserializes to null, is skipped without logging, so the result can hold fewer
        /// entries than its uid lists.
        /// </summary>
        public async Task<EditorStandard?> GetEditorData2()
        {
            try
            {
                string data = Storage.RestoreText("Editor", "editorData.json");
                // A missing editor file gives null, the same result as a failure, so callers
                // cannot tell the two apart.
                if (string.IsNullOrEmpty(data))
                {
                    return null;
                }

                var editor = JsonConvert.DeserializeObject<EditorStandard>(data);
                if (editor != null)
                {
                    foreach (var itemUid in editor.ItemsCacheUid)
                    {
                        string itemData = Storage.RestoreText("Editor", $"{PATH_EDITORITEM}_{itemUid}.json");
                        if (!string.IsNullOrEmpty(itemData))
                        {
                            var item = JsonConvert.DeserializeObject<EditorStandardItem>(itemData);
                            if (item != null)
                            {
                                editor.Items.Add(item);
                            }
                        }
                    }

                    foreach (var resourceUid in editor.UsedResourcesCacheUid)
                    {
                        string resourceData = Storage.RestoreText("Editor", $"{PATH_EDITORUSEDRESOURCES}_{resourceUid}.json");
                        if (!string.IsNullOrEmpty(resourceData))
                        {
                            var resource = JsonConvert.DeserializeObject<OrderResource>(resourceData);
                            if (resource != null)
                            {
                                editor.UsedResources.Add(resource);
                            }
                        }
                    }
                }
                return editor;
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "GetEditorData2 -> throw an unexpected exception.");
                return null;
            }
        }

        public async Task<string?> GetInstantRedirectUrl()
        {
            try
            {
                string url = Preferences.Default.Get(PATH_INSTANT_SOCIAL_REDIRECT_URL, string.Empty);
                // Removing the value right after reading it makes the redirect one-shot: a second
                // call returns null.
                Preferences.Default.Remove(PATH_INSTANT_SOCIAL_REDIRECT_URL);
                return string.IsNullOrEmpty(url) ? null : url;
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "GetInstantRedirectUrl -> throw an unexpected exception.");
                return null;
            }
        }

        public async Task<MpkProduct?> GetProduct(Guid productId, int productVersion, bool ignoreLastUse = false)
        {
            var key = new KeyValuePair<Guid, int>(productId, productVersion);

            // The key pairs id and version, so version 3 and version 4 of one product are cached
            // separately.
            if (CacheProducts.TryGetValue(key, out var productCache))
            {
                // Snapshot products are never rechecked. For others, with LastUse at 10:00, a call
                // at 10:01 returns the cache while a call at 10:03 asks for the ETag;
                // ignoreLastUse forces the check.
                if (productCache.Product?.SnapshotType != SnapshotType.Snapshot
                    && (productCache.LastUse.AddMinutes(2) < DateTime.Now || ignoreLastUse))
                {
                    string etag = await productApiService.GetProductETagAsync(Shop.ShopNumber, productId, productVersion, CancellationToken.None);
                    // An empty ETag or one equal to the cached one, ignoring case, keeps the
                    // cached entry and falls through to the cache-hit path; a cached entry with no
                    // product never matches and is re-downloaded.
                    if (!string.IsNullOrEmpty(etag) && !etag.Equals(productCache.Product?.ETag, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var (updatedProduct, updatedMinimalPrice) = await productApiService.GetProductAsync(Shop.ShopNumber, productId, productVersion, CancellationToken.None);
                        productCache = new MpkProductCache
                        {
                            Product = updatedProduct,
                            MinimalPriceFrom30Days = updatedMinimalPrice,
                            LastUse = DateTime.Now
                        };
                        // Pro features are refreshed against the current Subscription on every
                        // return path, so a subscription change also applies to cached products.
                        productCache.Product?.RefreshProFeatures(Subscription);
                        CacheProducts[key] = productCache;
                        return productCache.Product;
                    }
                }

                // LastUse is reset on every hit, so the two-minute window counts from the last
                // read and steady reads keep postponing the ETag check.
                productCache.LastUse = DateTime.Now;
                productCache.Product?.RefreshProFeatures(Subscription);
                return productCache.Product;
            }

            // On a miss the product is downloaded in full. TryAdd keeps any entry another call
            // stored first; this product is still returned but not cached.
            var (product, minimalPrice) = await productApiService.GetProductAsync(Shop.ShopNumber, productId, productVersion, CancellationToken.None);
            productCache = new MpkProductCache
            {
                Product = product,
                MinimalPriceFrom30Days = minimalPrice,
                LastUse = DateTime.Now
            };
            productCache.Product?.RefreshProFeatures(Subscription);
            CacheProducts.TryAdd(key, productCache);
            return productCache.Product;
        }

        public async Task<string?> GetOrderETag()
        {
            try
            {
                // Without an order no server call is made.
                if (Order == null)
                {
                    return null;
                }
                return await orderApiService.GetOrderETagV2(Order.SystemId, Order.ShopNumber, CancellationToken.None);
            }
            catch (Exception ex)
            {
                // The failure is logged with the order's shop number, uid and document link, and
                // the method then returns null.
                PtMpkLogger.Create("Unexpected exception - get order etag", this, "GetOrderETag")
                    .AddParams("Order.ShopNumber", Order?.ShopNumber)
                    .AddParams("Order.Uid", Order?.Uid.ToString())
                    .AddParams("Order.DocumentLink", ObjectExtension.GetStringLog(Order?.DocumentLink, true))
                    .Send(null, ex, "SessionService.GetOrderETag", PtLogLevel.Error);
            }
            return null;
        }

        public async Task<bool?> GetRegisteredUserRememberStatus()
        {
            try
            {
                // A value never stored reads as false; null comes only from an exception.
                return Preferences.Default.Get(PATH_USER_REG_REMEMBER, false);
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "GetRegisteredUserRememberStatus -> throw an unexpected exception.");
            }
            return null;
        }

        public async Task<string?> GetShopDefaultNumber()
        {
            try
            {
                string shopNumber = Preferences.Default.Get(PATH_LAST_MPK_SHOP_NUMBER, string.Empty);
                return string.IsNullOrEmpty(shopNumber) ? null : shopNumber;
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "GetShopDefaultNumber -> throw an unexpected exception.");
                return null;
            }
        }

        public async Task RemoveApiLng()
        {
            try
            {
                // Errors are only logged, so callers get no sign that the removal failed.
                Storage.RemoveText("Cache", PATH_API_LNG + ".lng");
            }
            catch (Exception ex)
            {
                Logger.ErrorConsole(ex, "RemoveApiLng -> throw an unexpected exception.");
            }
        }

        public async Task<bool> SetSalesChannel(Guid salesChannelUId)
        {
            // SalesChannel is assigned even when no match exists, so a failed call clears any
            // earlier selection; a null Shop or Channels list also leads to false.
            SalesChannel = Shop?.Channels?
                .Where(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform(), false))
                .FirstOrDefault(x => x.Uid == salesChannelUId);

            if (SalesChannel == null)
            {
                return false;
            }
            return true;
        }
    }
}
