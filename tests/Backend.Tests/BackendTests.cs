using System.Net;
using System.Text;
using Azure;
using Azure.Storage.Blobs;
using DorroLor.Communication;
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Mpk;
using SkiaSharp;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The server stand-in on loopback, driven through BaseAlvarixClient as the app drives it.
/// </summary>
public class BackendTests(BackendFixture server) : IClassFixture<BackendFixture>
{
    private const MpkBrand Brand = MpkBrand.Target;

    [Fact]
    public async Task HandshakeTokensAndTheDemoShop()
    {
        using var raw = new HttpClient { BaseAddress = new Uri(server.Url) };
        Assert.Equal(HttpStatusCode.Unauthorized, (await raw.PostAsync("api/shop/Shop/get-shop", new StringContent("{}"))).StatusCode);
        var unknownToken = new HttpRequestMessage(HttpMethod.Post, "api/shop/Shop/get-shop") { Content = new StringContent("{}"), Headers = { { "Token", "forged" } } };
        Assert.Equal(HttpStatusCode.Unauthorized, (await raw.SendAsync(unknownToken)).StatusCode);
        var timestamp = DateTime.UtcNow.ToBinary();
        var forged = new HttpRequestMessage(HttpMethod.Post, "api/hub/authorize/v2/create") { Content = new FormUrlEncodedContent([new("TimeStamp", timestamp.ToString())]) };
        forged.Headers.Add("Signature", new HttpAuthentication().CalcSignature(timestamp, "another key"));
        Assert.Equal(HttpStatusCode.BadRequest, (await raw.SendAsync(forged)).StatusCode);

        var client = server.NewClient();
        var handshake = await client.PostAsync<MauiHandshakeResponse, MauiHandshakeRequest>("shop/MauiApp/handshake", new() { Brand = Brand, AppVersion = "1.0", UserToken = "installation-1" });
        Assert.Equal((MauiHandshakeResponse.VersionResponses.UpToDate, ""), (handshake.VersionResponse, handshake.ShopNumber));

        var shop = await Shop(client, "1050");
        Assert.False(string.IsNullOrEmpty(shop.ETag));
        Assert.Contains(shop.Channels, c => c.FriendlyId != 0);
        Assert.Null(await client.PostAsync<GetShopResponse, GetShopRequest>("SHOP/shop/GET-SHOP", new() { Brand = Brand, ShopNumber = "9999" }));

        var subscription = await Subscription(client, shop);
        Assert.Equal(PtSubscriptionKind.Demo, subscription.Kind);
        Assert.True(subscription.CanBeUse);
        Assert.False(subscription.CanPlaceOrder);

        var link = shop.Categories[0].Products[0];
        var product = await client.PostAsync<GetProductResponse, GetProductRequest>("shop/Product/get-product", new() { ShopNumber = "1050", Id = link.Id, Version = link.CurrentVersion });
        Assert.Equal(("Print 10x15", 0.49m), (product.Product.Name, product.MinimalPriceFrom30Days));

        var logo = (await client.PostAsync<GetResourceResponse, GetResourceRequest>("shop/Resource/get-resource", new() { ResourceUId = shop.Logo.ResourceUId }, checkAuthentication: false)).Resource;
        Assert.Equal(HttpStatusCode.OK, (await raw.GetAsync($"{logo.StoragePath}/{logo.OriginalFile.StorageFileName}")).StatusCode);

        var providers = await client.PostAsync<GetPaymentProvidersResponse, GetPaymentProvidersRequest>("shop/PaymentProvider/get-payment-providers", new() { ShopNumber = "1050" });
        Assert.Contains(providers.ShopPaymentProviderDisplays, p => p.Type == nameof(PaymentProviderType.WireTransfer));
    }

    [Fact]
    public async Task AppUserBasketAndPasswordLogin()
    {
        var client = server.NewClient();
        var appUser = (await client.PostAsync<CreateNativeAppUserResponse, CreateNativeAppUserRequest>("shop/User/create-native-app-user",
            new() { MpkBrand = Brand, ShopNumber = "1050", Token = "installation-2", TimeToLive = TimeSpan.FromDays(1) })).User;
        var byToken = await client.PostAsync<LoginResponse, LoginRequest>("shop/User/login", new() { MpkBrand = Brand, AuthorizationToken = "installation-2" });
        Assert.Equal(appUser.Uid, byToken.User.Uid);
        var handshake = await client.PostAsync<MauiHandshakeResponse, MauiHandshakeRequest>("shop/MauiApp/handshake", new() { Brand = Brand, AppVersion = "1.0", UserToken = "installation-2" });
        Assert.Equal("1050", handshake.ShopNumber);

        var order = await CreateOrder(client, await Shop(client, "1050"), appUser.Uid);
        Assert.StartsWith($"{BlobStore.AzuriteEndpoint}/1050-", order.StorageUri);
        var firstETag = order.ETag;
        order.Comments = "matte please";
        order = (await client.PostAsync<ReplaceOrderResponse, ReplaceOrderRequest>("shop/Order/replace-order", new() { Order = order })).Order;
        Assert.NotEqual(firstETag, order.ETag);
        order.ETag = firstETag;
        var stale = await Assert.ThrowsAsync<MpkRestException>(() => client.PostAsync<ReplaceOrderResponse, ReplaceOrderRequest>("shop/Order/replace-order", new() { Order = order }));
        Assert.Equal(ErrorCode.Concurrency, stale.Code);

        var registered = await client.PostAsync<CreateUserByNotRegisteredResponse, CreateUserByNotRegisteredRequest>("shop/User/create-user-by-not-registered",
            new() { MpkBrand = Brand, TempUserUId = appUser.Uid, Email = "ada@example.org", PasswordHash = "hash-1", AuthorizationToken = "installation-2", TokenTimeToLive = TimeSpan.FromHours(1) });
        Assert.Equal(appUser.Uid, registered.User.Uid);
        var byPassword = await client.PostAsync<LoginResponse, LoginRequest>("shop/User/login",
            new() { MpkBrand = Brand, StandardUserEmailOrPhone = "ada@example.org", StandardUserPasswordHash = "hash-1", StandardUserTokenTimeToLive = TimeSpan.FromHours(1) });
        Assert.Equal(appUser.Uid, byPassword.User.Uid);
        Assert.False(string.IsNullOrEmpty(byPassword.Authorization.Token));
        Assert.Null(await client.PostAsync<LoginResponse, LoginRequest>("shop/User/login", new() { MpkBrand = Brand, StandardUserEmailOrPhone = "ada@example.org", StandardUserPasswordHash = "hash-2" }));

        Assert.True((await client.PostAsync<CreatePasswordResetTokenResponse, CreatePasswordResetTokenRequest>("shop/User/create-password-reset-token", new() { Brand = Brand, Email = "ada@example.org", ShopNumber = "1050" })).IsSuccess);
        var resetToken = server.State.Outbox.Last(m => m.To == "ada@example.org").Body.Split("token-reset=")[1];
        Assert.True((await client.PostAsync<CheckPasswordResetTokenExistsResponse, CheckPasswordResetTokenExistsRequest>("shop/User/check-password-reset-token-exists", new() { PasswordResetToken = resetToken })).Exists);
        await client.PostAsync<UpdateUserPasswordByResetTokenResponse, UpdateUserPasswordByResetTokenRequest>("shop/User/update-user-password-by-reset-token", new() { Brand = Brand, PasswordResetToken = resetToken, PasswordHash = "hash-2" });
        Assert.NotNull(await client.PostAsync<LoginResponse, LoginRequest>("shop/User/login", new() { MpkBrand = Brand, StandardUserEmailOrPhone = "ada@example.org", StandardUserPasswordHash = "hash-2" }));

        var guest = (await client.PostAsync<CreateTempUserResponse, CreateTempUserRequest>("shop/User/create-temp-user", new() { MpkBrand = Brand, DefaultShopNumber = "1050" })).User;
        var taken = await Assert.ThrowsAsync<MpkRestException>(() => client.PostAsync<CreateUserByNotRegisteredResponse, CreateUserByNotRegisteredRequest>("shop/User/create-user-by-not-registered",
            new() { MpkBrand = Brand, TempUserUId = guest.Uid, Email = "ADA@example.org", PasswordHash = "hash-3" }));
        Assert.Equal(ErrorCode.DataAlreadyExists, taken.Code);
    }

    [Fact]
    public async Task PhotoUploadedToAzuriteIsReadBack()
    {
        var client = server.NewClient();
        var guest = (await client.PostAsync<CreateTempUserResponse, CreateTempUserRequest>("shop/User/create-temp-user", new() { MpkBrand = Brand, DefaultShopNumber = "1050" })).User;
        var order = await CreateOrder(client, await Shop(client, "1050"), guest.Uid);
        var sas = await client.PostAsync<GetSasTokenResponse, GetSasTokenRequest>("shop/File/generate-azure-storage-sas-token",
            new() { ShopNumber = "1050", OrderUId = order.Uid, StorageBaseUri = new Uri(order.StorageUri) }, timeout: TimeSpan.FromSeconds(20));
        var container = new BlobContainerClient(new Uri(sas.StorageUri), new AzureSasCredential(sas.SasToken), new BlobClientOptions(BlobClientOptions.ServiceVersion.V2024_08_04));

        var photo = new OrderResource { UId = Guid.NewGuid(), FileExt = ".JPG" };
        await container.UploadBlobAsync($"{photo.UId}{photo.FileExt}", new BinaryData(Jpeg(640, 480, "2024:05:17 10:30:00")));
        var processed = await client.PostAsync<UploadToAzureStorageResponse, UploadToAzureStorageRequest>("shop/File/processing-file-azure-storage", new()
        {
            ShopNumber = "1050", OrderUId = order.Uid, StorageBaseUri = new Uri(order.StorageUri), StorageFileName = $"{photo.UId}{photo.FileExt}",
            FileUId = photo.UId, OrgFileName = "harbour.JPG", OrgFileExtension = photo.FileExt,
        });
        Assert.Equal((640, 480), (processed.Width, processed.Height));
        Assert.Equal(new DateTimeOffset(2024, 5, 17, 10, 30, 0, TimeSpan.Zero), processed.CaptureDate);
        Assert.Equal((true, true, false), (processed.Storage.Has128, processed.Storage.Has512, processed.Storage.Has1024));

        photo.Storage = processed.Storage;
        using var thumbnail = SKBitmap.Decode((await container.GetBlobClient(photo.GetStorageFile(OrderResourceSize.File128)).DownloadContentAsync()).Value.Content.ToArray());
        Assert.Equal((128, 96), (thumbnail.Width, thumbnail.Height));
        Assert.True((await container.GetBlobClient(photo.GetStorageFile(OrderResourceSize.FileOriginal)).ExistsAsync()).Value);
    }

    [Fact]
    public async Task PaidKindShopIsClosedUntilPaidAndItsOnlinePaymentStaysUnpaid()
    {
        var client = server.NewClient();
        var shop = await Shop(client, "1051");
        var unpaid = await Subscription(client, shop);
        Assert.Equal((PtSubscriptionKind.Pro, true, false), (unpaid.Kind, unpaid.PaymentOverdueLock, unpaid.CanBeUse));

        var guest = (await client.PostAsync<CreateTempUserResponse, CreateTempUserRequest>("shop/User/create-temp-user", new() { MpkBrand = Brand, DefaultShopNumber = "1051" })).User;
        var order = await CreateOrder(client, shop, guest.Uid);
        order.Products.Add(new OrderProduct { ProductName = "Print 10x15", Quantity = 3, Price = 0.69m, Value = 2.07m });
        (order.TotalValue, order.PaymentMethod, order.PaymentStatus) = (2.07m, PaymentMethod.Online, PaymentStatus.Pending);
        var refused = await client.PostAsync<CheckoutOrderResponse, CheckoutOrderRequest>("shop/Order/checkout-order", new() { Order = order });
        Assert.Equal(CheckoutOrderResponse.ResponseStates.ErrorSubscriptionExpired, refused.ResponseState);

        try
        {
            BackendState.SetSubscriptionPaid("1051");
            var eTag = await client.PostAsync<GetSubscriptionTimestampV2Response, GetSubscriptionTimestampV2Request>("shop/Subscription/get-subscription-etag-v2",
                new() { ShopNumber = "1051", SubscriptionUId = shop.SubscriptionId });
            Assert.NotEqual(unpaid.ETag, eTag.ETag);
            Assert.True((await Subscription(client, shop)).CanPlaceOrder);

            var placed = await client.PostAsync<CheckoutOrderResponse, CheckoutOrderRequest>("shop/Order/checkout-order", new() { Order = order, LngIsoCode = "en-US" });
            Assert.Equal(CheckoutOrderResponse.ResponseStates.Success, placed.ResponseState);
            Assert.Equal("1", placed.Order.OrderNumber);
            Assert.Equal(server.Url + "pay/", placed.OnlinePayUrl);
            Assert.Equal(PaymentStatus.Pending, placed.Order.PaymentStatus);

            using var browser = new HttpClient();
            var payPage = await browser.GetStringAsync($"{placed.OnlinePayUrl}init?ticket={placed.Order.PaymentTicketUId}&lng=en");
            Assert.Contains("stays unpaid", payPage);
            var status = await browser.GetStringAsync($"{server.Url}order/status?order={order.Uid}&shop=1051&lng=en");
            Assert.Contains("Order 1 of shop 1051", status);
            Assert.Equal(1, (await client.PostAsync<CountOrdersCustomerResponse, CountOrdersCustomerRequest>("shop/Order/count-orders-customer", new() { UserUId = guest.Uid })).Count);
        }
        finally
        {
            BackendState.SetSubscriptionPaid("1051", false);
        }
    }

    private static async Task<MpkShop> Shop(BackendFixture.Client client, string number) =>
        (await client.PostAsync<GetShopResponse, GetShopRequest>("shop/Shop/get-shop", new() { Brand = Brand, ShopNumber = number })).Shop;

    private static async Task<PtSubscriptionTypeMpk> Subscription(BackendFixture.Client client, MpkShop shop) =>
        (await client.PostAsync<GetSubscriptionResponse, GetSubscriptionRequest>("shop/Subscription/get-subscription", new() { ShopNumber = shop.ShopNumber, SubscriptionUId = shop.SubscriptionId })).Subscription;

    /// <summary>
    /// An empty basket as OrderApiService.CreateOrderAsync makes one.
    /// </summary>
    private static async Task<MpkOrder> CreateOrder(BackendFixture.Client client, MpkShop shop, Guid userUid) =>
        (await client.PostAsync<CreateOrderResponse, CreateOrderRequest>("shop/Order/create-order", new()
        {
            Order = new MpkOrder
            {
                Brand = shop.Brand, ShopNumber = shop.ShopNumber, OrderDate = DateTimeOffset.UtcNow, StorageExpirationDate = DateTimeOffset.Now.AddDays(7), UserUId = userUid,
                Language = shop.LanguageCode, CurrencyCode = shop.CurrencyCode, CurrencySymbol = shop.CurrencySymbol, VatRate = shop.VatRate,
                SalesChannel = new Seller(shop.Channels[0], shop),
            },
        })).Order;

    /// <summary>
    /// A JPEG with an EXIF DateTimeOriginal, as a phone's camera writes it.
    /// </summary>
    private static byte[] Jpeg(int width, int height, string taken)
    {
        using var bitmap = new SKBitmap(width, height);
        bitmap.Erase(SKColors.SteelBlue);
        var jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();

        using var tiff = new MemoryStream();
        using (var w = new BinaryWriter(tiff))
        {
            w.Write("II"u8); w.Write((ushort)42); w.Write(8u);                                   // header, IFD0 at 8
            w.Write((ushort)1); w.Write((ushort)0x8769); w.Write((ushort)4); w.Write(1u); w.Write(26u); w.Write(0u); // IFD0: Exif IFD at 26
            w.Write((ushort)1); w.Write((ushort)0x9003); w.Write((ushort)2); w.Write(20u); w.Write(44u); w.Write(0u); // Exif IFD: DateTimeOriginal at 44
            w.Write(Encoding.ASCII.GetBytes(taken + "\0"));
        }
        var app1 = "Exif\0\0"u8.ToArray().Concat(tiff.ToArray()).ToArray();
        var length = app1.Length + 2;
        return jpeg[..2].Concat(new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length }).Concat(app1).Concat(jpeg[2..]).ToArray();
    }
}
