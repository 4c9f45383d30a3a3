// Stand-in for the app's server: order and coupon routes. An order is the app's basket until
// checkout gives it a number and a payment ticket; nothing here takes money, so an online payment
// the app starts stays unpaid.
using DorroLor.Communication;
using LorlaRa.Shared.Communication;
using LorlaRa.Shared.Interfaces;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Mpk;
using Newtonsoft.Json;

namespace Backend;

public sealed partial class Handlers
{
    /// <summary>
    /// An order by id; the shop number, when given, must be the order's.
    /// </summary>
    private MpkOrder ShopOrder(string shopNumber, Guid uid)
    {
        var order = state.Order(uid);
        return string.IsNullOrEmpty(shopNumber) || order.ShopNumber.Equals(shopNumber, StringComparison.OrdinalIgnoreCase) ? order : throw ApiError.NotFound;
    }

    private MpkOrder OrderByDocumentId(string shopNumber, string documentId) =>
        state.Orders.Values.FirstOrDefault(o => o.SystemId == documentId) is { } order ? ShopOrder(shopNumber, order.Uid) : throw ApiError.NotFound;

    private static MpkOrder OnlyInStatus(MpkOrder order, OrderStatus? status) =>
        status == null || order.OrderStatus == status ? order : throw ApiError.NotFound;

    /// <summary>
    /// The server's own fields of an order: its document id, shop, brand and blob container.
    /// </summary>
    private static void KeepServerFields(MpkOrder order, MpkOrder stored)
    {
        (order.SystemId, order.ShopNumber, order.Brand, order.StorageUri) = (stored.SystemId, stored.ShopNumber, stored.Brand, stored.StorageUri);
        // Only the billing service marks a priced order paid.
        if (order.PaymentStatus == PaymentStatus.Paid && stored.PaymentStatus != PaymentStatus.Paid && order.TotalValue > 0)
            order.PaymentStatus = stored.PaymentStatus;
    }

    private void Number(MpkOrder order)
    {
        if (!string.IsNullOrEmpty(order.OrderNumber)) return;
        order.OrderNumberValue = state.Orders.Values.Where(o => o.ShopNumber == order.ShopNumber).Select(o => o.OrderNumberValue).DefaultIfEmpty().Max() + 1;
        order.OrderNumber = order.OrderNumberValue.ToString();
    }

    private object CreateOrder(CreateOrderRequest r, Call _)
    {
        var order = r.Order ?? throw ApiError.BadRequest("no order");
        var shop = state.Shop(order.ShopNumber);
        state.User(order.UserUId);
        if (state.Orders.ContainsKey(order.Uid)) throw ApiError.Fail(ErrorCode.DataAlreadyExists, "The order exists.");
        order.SystemId = Guid.NewGuid().ToString();
        order.ShopNumber = shop.ShopNumber;
        order.Brand = shop.Brand;
        order.OrderNumber = null;
        order.StorageUri = storage.ContainerUri(BlobStore.ContainerName(order));
        return new CreateOrderResponse(state.Orders[order.Uid] = BackendState.Touch(order));
    }

    /// <summary>
    /// Replaces the stored order if the app holds its current ETag, and gives it a new one.
    /// </summary>
    private object ReplaceOrder(ReplaceOrderRequest r, Call _)
    {
        var order = r.Order ?? throw ApiError.BadRequest("no order");
        var stored = state.Order(order.Uid);
        if (order.ETag != stored.ETag) throw ApiError.Fail(ErrorCode.Concurrency, "The order was changed meanwhile.");
        KeepServerFields(order, stored);
        if (r.SetOrderNumber) Number(order);
        return new ReplaceOrderResponse(state.Orders[order.Uid] = BackendState.Touch(order));
    }

    private object GetOrder(GetOrderRequest r, Call _)
    {
        var order = OnlyInStatus(ShopOrder(r.ShopNumber, r.OrderUId), r.QueryOnlyStatus);
        return new GetOrderResponse(order) { OrderStatus = order.OrderStatus };
    }

    private object GetSharedOrder(GetOrderSharedRequest r, Call _)
    {
        var order = OnlyInStatus(state.Orders.Values.FirstOrDefault(o => o.SharedUId == r.OrderSharedUId) ?? throw ApiError.NotFound, r.QueryOnlyStatus);
        return new GetOrderSharedResponse(order) { OrderStatus = order.OrderStatus };
    }

    /// <summary>
    /// Places the order: checks the shop's subscription and the order's ETag, gives it a number
    /// and a payment ticket, counts its coupon, and for an unpaid online payment names the pay
    /// page of this server.
    /// </summary>
    private object Checkout(CheckoutOrderRequest r, Call c)
    {
        var order = r.Order ?? throw ApiError.BadRequest("no order");
        var stored = state.Order(order.Uid);
        var shop = state.Shop(stored.ShopNumber);
        var subscription = state.Subscription(shop);
        if (!subscription.CanPlaceOrder)
            return new CheckoutOrderResponse($"Shop {shop.ShopNumber} cannot take orders now.", CheckoutOrderResponse.ResponseStates.ErrorSubscriptionExpired);
        if (order.ETag != stored.ETag) throw ApiError.Fail(ErrorCode.CheckoutConcurrencyDetectedOfMetadata, "The order was changed meanwhile.");

        var now = DateTimeOffset.UtcNow;
        KeepServerFields(order, stored);
        Number(order);
        (order.PaymentTicketUId, order.PaymentTicketCreateDate) = (Guid.NewGuid(), now);
        order.UploadDate ??= now;

        bool? couponApplied = null;
        if (!string.IsNullOrEmpty(order.DiscountCouponCode))
        {
            var coupon = Coupons(shop.ShopNumber, order.DiscountCouponCode).FirstOrDefault();
            couponApplied = coupon != null && coupon.IsAvailable(subscription, order.SalesChannel?.SalesChannelId);
            if (couponApplied == true && stored.PaymentTicketUId == null) BackendState.Touch(coupon).UsageCounter++;
        }

        if (state.Users.TryGetValue(order.UserUId, out var user))
        {
            user.OrderDateFirst ??= now;
            user.OrderDateLast = now;
            BackendState.Touch(user);
        }

        state.Orders[order.Uid] = BackendState.Touch(order);
        var toPay = order.PaymentMethod == PaymentMethod.Online && order.PaymentStatus != PaymentStatus.Paid && order.TotalValue > 0;
        return new CheckoutOrderResponse(order, null, toPay ? $"{c.BaseUrl}pay/" : null) { CouponApplied = couponApplied };
    }

    /// <summary>
    /// Drops a basket (placed orders stay) and any user's reference to it.
    /// </summary>
    private object RemoveOrder(RemoveOrderV2Request r, Call _)
    {
        var order = ShopOrder(r.ShopNumber, r.OrderUid);
        if (!string.IsNullOrEmpty(r.DocumentId) && r.DocumentId != order.SystemId) throw ApiError.Fail(ErrorCode.WrongTimestamp, "Another document of this order.");
        if (!string.IsNullOrEmpty(order.OrderNumber)) return new RemoveOrderV2Response { Status = false };
        Forget(order);
        return new RemoveOrderV2Response { Status = true };
    }

    private void Forget(MpkOrder order)
    {
        state.Orders.Remove(order.Uid);
        foreach (var user in state.Users.Values)
        foreach (var data in user.ShopsData.Values.Where(d => d.CurrentOrderUid == order.Uid))
        {
            data.CurrentOrderUid = null;
            BackendState.Touch(user);
        }
    }

    private object RewriteOrder(RewriteOrderRequest r, Call _)
    {
        var order = ShopOrder(r.ShopNumber, r.OrderUId);
        order.UserUId = state.User(r.UserUId).Uid;
        return new RewriteOrderResponse { Order = BackendState.Touch(order) };
    }

    /// <summary>
    /// Moves the source basket's lines and photos into the destination basket; the photos' blobs
    /// are copied into the destination's container first.
    /// </summary>
    private async Task<object> MergeOrder(MergeOrderRequest r, Call _)
    {
        MpkOrder source, target;
        lock (state) (source, target) = (ShopOrder(r.ShopNumber, r.OrderSourceUid), ShopOrder(r.ShopNumber, r.OrderDestinationUid));
        await storage.CopyContainer(BlobStore.ContainerOf(source), BlobStore.ContainerOf(target));
        lock (state)
        {
            target.Products.AddRange(source.Products);
            target.Files.AddRange(source.Files.Where(f => target.Files.All(t => t.UId != f.UId)));
            target.AdditionalFiles.AddRange(source.AdditionalFiles);
            target.UserUId = r.UserUId;
            target.UpdateStatsAndTotals();
            Forget(source);
            return JsonConvert.SerializeObject(new MergeOrderResponse { Order = BackendState.Touch(target) }, Api.Json);
        }
    }

    private IEnumerable<MpkOrder> CustomerOrders(Guid userUid) =>
        state.Orders.Values.Where(o => o.UserUId == userUid && !string.IsNullOrEmpty(o.OrderNumber)).OrderByDescending(o => o.OrderDate);

    private object CustomerOrdersInfo(GetOrderCustomerInfoRequest r, Call _) => new GetOrderCustomerInfoResponse
    {
        Orders = CustomerOrders(r.UserUId).Skip(r.SkipElements).Take(r.TakeElements > 0 ? r.TakeElements : int.MaxValue).Select(o => new OrderShortCustomerInfo
        {
            ShopNumber = o.ShopNumber, OrderNumber = o.OrderNumber, SalesChannelFriendlyId = o.SalesChannel?.SalesChannelFriendlyId ?? 0,
            OrderUId = o.Uid, SystemId = o.SystemId, Brand = o.Brand, OrderDate = o.OrderDate, CurrencySymbol = o.CurrencySymbol,
            CurrencyCode = o.CurrencyCode, OrderStatus = o.OrderStatus, PaymentStatus = o.PaymentStatus, ProductsValue = o.ProductsValue,
            BaseChargeValue = o.BaseChargeValue, BaseChargeTitle = o.BaseChargeTitle, DeliveryMethodName = o.DeliveryMethodName,
            DeliveryProvider = o.DeliveryProvider, DeliveryCost = o.DeliveryCost, DiscountValue = o.DiscountValue, TotalValue = o.TotalValue,
            VatRate = o.VatRate, TotalVatValue = o.TotalVatValue, IsStorageUriExists = !string.IsNullOrEmpty(o.StorageUri),
            OrderSalesChannel = o.SalesChannel == null ? null : new OrderSalesChannelShortCustomerInfo(o.SalesChannel), ProductsCount = o.Products.Count,
        }).ToList(),
    };

    private IEnumerable<MpkCoupon> Coupons(string shopNumber, string code) =>
        state.Data.Coupons.Where(c => c.ShopNumber.Equals(shopNumber, StringComparison.OrdinalIgnoreCase)
                                      && (string.IsNullOrEmpty(code) || code.Trim().Equals(c.Code, StringComparison.OrdinalIgnoreCase)));

    /// <summary>
    /// The shop's subscription, in the edition the app says it works with; coupons need it usable.
    /// </summary>
    private PtSubscriptionTypeMpk CouponSubscription(string shopNumber, MpkEdition? edition)
    {
        var subscription = state.Subscription(state.Shop(shopNumber));
        if (edition != null) subscription.Edition = edition.Value;
        return subscription;
    }

    private object CouponAvailable(IsCouponAvailableV2Request r, Call _)
    {
        var coupon = Coupons(r.ShopNumber, null).FirstOrDefault(c => c.Uid == r.Uid) ?? throw ApiError.NotFound;
        var subscription = CouponSubscription(r.ShopNumber, r.MpkEdition);
        return new IsCouponAvailableV2Response { IsAvailable = subscription.CanBeUse && coupon.IsAvailable(subscription) };
    }

    private object AnyCoupon(IsAnyCouponRequest r, Call _)
    {
        var subscription = CouponSubscription(r.ShopNumber, r.MpkEdition);
        return new IsAnyCouponResponse(subscription.CanBeUse && Coupons(r.ShopNumber, null).Any(c => c.IsAvailable(subscription, r.SalesChannelUId)));
    }
}
