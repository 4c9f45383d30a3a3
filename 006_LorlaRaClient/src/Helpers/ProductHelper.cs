using LorlaRa.Client.Services;
using NodaTime;
using MpkProduct = MelnoLia.CosmosDb.Model.Mpk.MpkProduct;
using ItemPtmpk = MelnoLia.CosmosDb.Model.Mpk.Item;
using CategoryPtmpk = MelnoLia.CosmosDb.Model.Mpk.Category;
using ProductPtmpk = MelnoLia.CosmosDb.Model.Mpk.Product;

namespace LorlaRa.Client.Helpers;

/// <summary>
/// Contains helper functions for app pricing.
/// </summary>
public static class ProductHelper
{
    /// <summary>
    /// billing category levels are: low, medium, and high based on the product pixel area
    /// </summary>
    public static decimal[] BillingFileCostLevels = new decimal[] { 6026412.0528241056482112964227m, 24105648.211296422592845185690m, 60264120.528241056482112964227m };

    /// <summary>
    /// Calculates the actual cost of a billing segment (group of files in filesize range).
    /// </summary>
    /// <param name="product">file related product</param>
    /// <param name="fileSizeMB">filesize in MB</param>
    /// <returns></returns>
    public static int GetBillingFileCost(MpkProduct product, double fileSizeMB)
    {
        // Adds one level per started 25 MB above 50 MB: 50 MB or less gives 0 (negative values
        // truncate toward zero and are clamped), 50.5 MB gives 1, 75 MB gives 1, 75.5 MB gives 2.
        int addCost = (int)((fileSizeMB - 50d + 24.999d) / 25d);
        int parsedFileSizeMB = Math.Max(0, addCost);

        // Pixel area of the printed product: millimetres are turned into inches (25.4 mm each),
        // then multiplied by Dpi, for each side. For example, 152.4 x 101.6 mm at 300 dpi is 1800
        // x 1200 = 2,160,000 px.
        decimal productArea = (decimal)product.WidthMm / 25.4m * product.Dpi * ((decimal)product.HeightMm / 25.4m * product.Dpi);

        // The levels must stay sorted ascending; the first level above the area decides the
        // result, so an unsorted array would yield a lower level than intended.
        for (int i = 0; i < BillingFileCostLevels.Length; i++)
        {
            if (BillingFileCostLevels[i] > productArea)
            {
                // Levels are 1-based: an area below the first threshold gives 1, plus the file
                // size surcharge.
                return i + 1 + parsedFileSizeMB;
            }
        }
        // An area at or above the last threshold gets one level beyond the array, 4 with three
        // thresholds.
        return (BillingFileCostLevels.Length) + 1 + parsedFileSizeMB;
    }

    /// <summary>
    /// Returns the categories and products by connected to the current salesChannel from sessionService.Shop.Items
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="items"></param>
    /// <returns>queryable list of Items</returns>
    public static IQueryable<ItemPtmpk> GetCategoriesAndProductsFromSessionSalesChannelQuery(SessionService sessionService, List<ItemPtmpk> items)
    {
        // Passes false as a third argument to IsAvailable, unlike the List overload below, so the
        // two methods can return different items for the same input.
        return items.AsQueryable().Where(c => c.Availability.IsAvailable(sessionService.SalesChannel.Uid, AppEnvironment.GetPtPlatform(), false));
    }

    /// <summary>
    /// Returns the categories and products by connected to the current salesChannel from sessionService.Shop.Items
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="items"></param>
    /// <returns></returns>
    public static List<ItemPtmpk> GetCategoriesAndProductsFromSessionSalesChannel(SessionService sessionService, List<ItemPtmpk> items)
    {
        // The result is a new list; the caller's list is never modified.
        return items.Where(c => c.Availability.IsAvailable(sessionService.SalesChannel.Uid, AppEnvironment.GetPtPlatform())).ToList();
    }

    /// <summary>
    /// Returns the products by connected to the current salesChannel from the products in a Category
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="products"></param>
    /// <param name="productFriendlyId">Product FriendlyId (View QRCode)</param>
    /// <returns></returns>
    public static ProductPtmpk? GetProductFromSessionSalesChannel(SessionService sessionService, List<ProductPtmpk> products, int? productFriendlyId)
    {
        if (productFriendlyId is null)
        {
            return null;
        }

        // Returns the first match only, so duplicate FriendlyIds resolve to whichever comes first
        // in the list.
        return products.FirstOrDefault(c => c.FriendlyId == productFriendlyId && c.Availability.IsAvailable(sessionService.SalesChannel.Uid, AppEnvironment.GetPtPlatform()));
    }

    /// <summary>
    /// Returns the products by connected to the current salesChannel from the products in a Category
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="products"></param>
    /// <param name="productUId"></param>
    /// <returns></returns>
    public static ProductPtmpk? GetProductFromSessionSalesChannel(SessionService sessionService, List<ProductPtmpk> products, Guid? productUId)
    {
        if (productUId is null)
        {
            return null;
        }

        return products.FirstOrDefault(c => c.Id == productUId && c.Availability.IsAvailable(sessionService.SalesChannel.Uid, AppEnvironment.GetPtPlatform()));
    }

    /// <summary>
    /// Returns the product/Categories by connected to the current salesChannel from a Category's products
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="categoryFriendlyId">Category FriendlyId (IdFriendly in QrCode, if 0 search all categories)</param>
    /// <param name="productFriendlyId"></param>
    /// <returns></returns>
    public static ProductPtmpk? GetProductFromSessionSalesChannel(SessionService sessionService, int? categoryFriendlyId, int? productFriendlyId)
    {
        if (productFriendlyId is null)
        {
            return null;
        }

        ProductPtmpk? product = null;

        // Null and 0 both mean "all categories": the shop's top-level products are checked first,
        // then the category tree.
        if (categoryFriendlyId == null || categoryFriendlyId == 0)
        {
            product = GetProductFromSessionSalesChannel(sessionService, sessionService.Shop.Products, productFriendlyId);
            if (product is null)
            {
                ProductPtmpk? found = SearchProduct(sessionService, null, productFriendlyId.Value);
                if (found is not null)
                {
                    product = GetProductFromSessionSalesChannel(sessionService, new List<ProductPtmpk> { found }, productFriendlyId);
                }
            }
        }
        else
        {
            // Finds the category at any depth, but then checks only that category's own products,
            // not its subcategories.
            CategoryPtmpk? category = SearchCategory(sessionService, null, categoryFriendlyId.Value);
            if (category is not null)
            {
                product = GetProductFromSessionSalesChannel(sessionService, category.Products, productFriendlyId);
            }
        }
        return product;
    }

    /// <summary>
    /// Returns the product/Categories by connected to the current salesChannel from a Category's products
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="categoryFriendlyId">Category FriendlyId (IdFriendly in QrCode, if 0 search all categories)</param>
    /// <param name="productUId"></param>
    /// <returns></returns>
    public static ProductPtmpk? GetProductFromSessionSalesChannel(SessionService sessionService, int? categoryFriendlyId, Guid? productUId)
    {
        if (productUId is null)
        {
            return null;
        }

        ProductPtmpk? product = null;

        if (categoryFriendlyId == null || categoryFriendlyId == 0)
        {
            // Top-level shop products are checked first, then each root category in order; the
            // first hit wins.
            product = GetProductFromSessionSalesChannel(sessionService, sessionService.Shop.Products, productUId);
            if (product is null)
            {
                foreach (CategoryPtmpk category in sessionService.Shop.Categories)
                {
                    // Recursion goes through the FriendlyId overload, so every step repeats a full
                    // SearchCategory walk from the shop root. Duplicate category FriendlyIds
                    // resolve to the first one found.
                    product = GetProductFromSessionSalesChannel(sessionService, category.FriendlyId, productUId);
                    if (product is not null)
                    {
                        break;
                    }
                }
            }

        }
        else
        {
            CategoryPtmpk? category = SearchCategory(sessionService, null, categoryFriendlyId.Value);
            if (category is not null)
            {
                product = GetProductFromSessionSalesChannel(sessionService, category.Products, productUId);
                if (product is null)
                {
                    // Descends one level per call; deeper levels are reached because this overload
                    // calls itself for each subcategory.
                    foreach (CategoryPtmpk subCategory in category.Categories)
                    {
                        product = GetProductFromSessionSalesChannel(sessionService, subCategory.FriendlyId, productUId);
                        if (product is not null)
                        {
                            break;
                        }
                    }
                }
            }
        }
        return product;
    }

    /// <summary>
    /// Checks if a product exists in a Category's products
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="categoryFriendlyId">Category FriendlyId (IdFriendly in QrCode, if 0 search all categories)</param>
    /// <param name="productId">Product Guid</param>
    /// <returns></returns>
    public static bool IsProductExistsInSessionSalesChannel(SessionService sessionService, int? categoryFriendlyId, Guid productId)
    {
        return GetProductFromSessionSalesChannel(sessionService, categoryFriendlyId, productId) is not null;
    }

    /// <summary>
    /// Checks if a product exists in any Category's products (recursive, parent Categories do not have products)
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="productId">Product Guid</param>
    /// <returns></returns>
    public static bool IsProductExistsInSessionSalesChannel(SessionService sessionService, Guid productId)
    {
        return SearchProduct(sessionService, null, productId) is not null;
    }

    /// <summary>
    /// Search for a category in the sourceCategory Subcategories (Recursive)
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="sourceCategory">The Category to search his Subcategories (if null will search in sessionService.Shop.Categories)</param>
    /// <param name="categoryFriendlyId">Category FriendlyId(IdFriendly in QrCode, if null return null)</param>
    /// <returns></returns>
    public static CategoryPtmpk? SearchCategory(SessionService sessionService, CategoryPtmpk? sourceCategory, int? categoryFriendlyId)
    {
        if (categoryFriendlyId is null)
        {
            return null;
        }

        // Depth-first, pre-order: a category is compared before its children, and siblings are
        // searched in list order.
        foreach (CategoryPtmpk category1 in (sourceCategory is null ? sessionService.Shop.Categories : sourceCategory.Categories))
        {
            if (category1.FriendlyId.Equals(categoryFriendlyId))
            {
                return category1;
            }
            else
            {
                CategoryPtmpk? category2 = SearchCategory(sessionService, category1, categoryFriendlyId);
                if (category2 is not null)
                {
                    return category2;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Search for a category in the sourceCategory Subcategories (Recursive) or parent categories
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="sourceCategory">The Category to search in his products and Subcategories products (if null will search in sessionService.Shop.Categories)</param>
    /// <param name="productId">Product Guid (if null return null)</param>
    /// <returns></returns>
    public static CategoryPtmpk? SearchCategory(SessionService sessionService, CategoryPtmpk? sourceCategory, Guid? productId)
    {
        if (sourceCategory is null)
        {
            // A product sitting directly on the shop belongs to no category, so null is returned
            // on purpose, and the category tree is never searched for it.
            if (sessionService.Shop.Products.Any(x => productId != null && x.Id == productId))
            {
                return null;
            }

            foreach (CategoryPtmpk category1 in sessionService.Shop.Categories)
            {
                // A null productId matches nothing, so the whole tree is walked and null comes
                // back.
                if (category1.Products.Any(x => productId != null && x.Id == productId))
                {
                    return category1;
                }
                else
                {
                    CategoryPtmpk? category2 = SearchCategory(sessionService, category1, productId);
                    if (category2 is not null)
                    {
                        return category2;
                    }
                }
            }
        }
        else
        {
            if (sourceCategory.Products.Any(x => productId != null && x.Id == productId))
            {
                return sourceCategory;
            }
            else
            {
                // Each child's products are checked before the recursive call, which checks them
                // again as its sourceCategory. The result is the same, at extra cost.
                foreach (CategoryPtmpk category1 in sourceCategory.Categories)
                {
                    if (category1.Products.Any(x => productId != null && x.Id == productId))
                    {
                        return category1;
                    }
                    else
                    {
                        CategoryPtmpk? category2 = SearchCategory(sessionService, category1, productId);
                        if (category2 is not null)
                        {
                            return category2;
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Search for a product in the source category Subcategories (Recursive)
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="sourceCategory">The Category to search Products and in his Subcategories Products (If null will search in sessionService.Shop.Categories)</param>
    /// <param name="productFriendlyId">Product FriendlyId (IdFriendly in QrCode)</param>
    /// <returns></returns>
    public static ProductPtmpk? SearchProduct(SessionService sessionService, CategoryPtmpk? sourceCategory, int productFriendlyId)
    {
        if (sourceCategory is null)
        {
            // The shop's direct products take priority over any product in a category with the
            // same FriendlyId.
            ProductPtmpk? product = sessionService.Shop.Products.FirstOrDefault(x => x.FriendlyId == productFriendlyId);
            if (product is not null)
            {
                return product;
            }

            foreach (CategoryPtmpk category in sessionService.Shop.Categories)
            {
                ProductPtmpk? product2 = SearchProduct(sessionService, category, productFriendlyId);

                if (product2 is not null)
                {
                    return product2;
                }
            }
        }
        else
        {
            ProductPtmpk? product = sourceCategory.Products.FirstOrDefault(x => x.FriendlyId == productFriendlyId);
            if (product is not null)
            {
                return product;
            }

            // Depth-first: a subcategory's entire subtree is searched before its next sibling.
            foreach (CategoryPtmpk category in sourceCategory.Categories)
            {
                ProductPtmpk? product2 = SearchProduct(sessionService, category, productFriendlyId);

                if (product2 is not null)
                {
                    return product2;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Search for a product in the source category Subcategories (Recursive)
    /// </summary>
    /// <param name="sessionService"></param>
    /// <param name="sourceCategory">The Category to search Products and in his Subcategories Products (If null will search in sessionService.Shop.Categories)</param>
    /// <param name="productUId">Product Guid</param>
    /// <returns></returns>
    public static ProductPtmpk? SearchProduct(SessionService sessionService, CategoryPtmpk? sourceCategory, Guid productUId)
    {
        if (sourceCategory is null)
        {
            // Same search order as the FriendlyId overload: shop products first, then categories
            // depth-first.
            ProductPtmpk? product = sessionService.Shop.Products.FirstOrDefault(x => x.Id == productUId);
            if (product is not null)
            {
                return product;
            }

            foreach (CategoryPtmpk category in sessionService.Shop.Categories)
            {
                ProductPtmpk? product2 = SearchProduct(sessionService, category, productUId);

                if (product2 is not null)
                {
                    return product2;
                }
            }
        }
        else
        {
            ProductPtmpk? product = sourceCategory.Products.FirstOrDefault(x => x.Id == productUId);
            if (product is not null)
            {
                return product;
            }

            foreach (CategoryPtmpk category in sourceCategory.Categories)
            {
                ProductPtmpk? product2 = SearchProduct(sessionService, category, productUId);

                if (product2 is not null)
                {
                    return product2;
                }
            }
        }

        return null;
    }

    public static CategoryPtmpk? SearchCategoryBySummedQuantityPriceTiers(CategoryPtmpk? category)
    {
        // If category is null, return null
        if (category is null)
        {
            return null;
        }

        // If current category belongs to a parent category and this use sum quantity in price tiers,
        // search in parent category
        if (category.Parent is not null && category.Parent.SummedQuantityPriceTiers)
        {
            // Climbs while the parent sums quantities, so the topmost ancestor in an unbroken
            // summing chain is returned.
            return SearchCategoryBySummedQuantityPriceTiers(category.Parent);
        }

        // if current category use sum quantity in price tiers, return it
        if (category.SummedQuantityPriceTiers)
        {
            // Reached when there is no parent or the parent does not sum; only then is the
            // category's own flag checked.
            return category;
        }

        // By default return null
        return null;
    }

    public static CategoryPtmpk? SearchCategoryBySummedQuantityParcelSizeTiers(CategoryPtmpk? category)
    {
        // If category is null, return null
        if (category is null)
        {
            return null;
        }

        // If current category belongs to a parent category and this use sum quantity in parcel size tiers,
        // search in parent category
        if (category.Parent is not null && category.Parent.SummedQuantityParcelSizeTiers)
        {
            // Same climb as the price-tier lookup, but driven by the parcel size flag.
            return SearchCategoryBySummedQuantityParcelSizeTiers(category.Parent);
        }

        // if current category use sum quantity in parcel size tiers, return it
        if (category.SummedQuantityParcelSizeTiers)
        {
            return category;
        }

        // By default return null
        return null;
    }
}
