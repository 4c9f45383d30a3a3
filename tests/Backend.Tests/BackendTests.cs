/*
 * Exercises the backend end to end through the same service classes and token handling the app
 * uses. Every test makes its own tokens, users and baskets through the private helpers at the
 * bottom. The only state tests share is the fixture's seeded shops 1050 and 1051, plus the paid
 * flag of 1051, which one test switches on and off inside try/finally. A few steps reach storage
 * and the pay page with a plain HttpClient, and one test bypasses the services to show what the
 * backend itself refuses.
 */
using System.Net;
using System.Text;
using Azure;
using Azure.Storage.Blobs;
using DorroLor.Communication;
using LorlaRa.Client;
using LorlaRa.Client.Pages.Main.Components;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Mpk;
using SkiaSharp;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The app's own *ApiService classes, as AppTuning joins them, against the server replacement on
/// loopback. The tests share one class so the paid mark of shop 1051 is never seen by two at once.
/// </summary>
public class BackendTests(BackendFixture server) : IClassFixture<BackendFixture>
{
    /// <summary>
    /// Read from AppEnvironment, so every call carries the brand the app itself is built for.
    /// </summary>
    private static MpkBrand Brand => AppEnvironment.Brand;
    /// <summary>
    /// Expression-bodied, so the service is fetched from the fixture on every access; Orders and
    /// Subscriptions work the same way.
    /// </summary>
    private UserApiService Users => server.Api<UserApiService>();
    private OrderApiService Orders => server.Api<OrderApiService>();
    private SubscriptionApiService Subscriptions => server.Api<SubscriptionApiService>();

    [Fact]
    public async Task Handshake()
    {
        var maui = server.Api<MauiApiService>();
        var token = Guid.NewGuid().ToString();
        // The fresh GUID token belongs to no user yet, so the server answers UpToDate with an
        // empty shop number and server URL.
        var first = await maui.MauiHandshake(token, AppEnvironment.UserAgent.ApplicationVersion, Brand, "en-US");
        Assert.Equal((MauiHandshakeResponse.VersionResponses.UpToDate, "", ""), (first.VersionResponse, first.ShopNumber, first.ServerUrl));

        // Creating a native app user with this token in shop 1050 ties the token to that shop,
        // which the second handshake then reports.
        await AppUser(token, "1050");
        Assert.Equal("1050", (await maui.MauiHandshake(token, AppEnvironment.UserAgent.ApplicationVersion, Brand, "en-US")).ShopNumber);
    }

    [Fact]
    public async Task OpeningAShop()
    {
        // Shop 1050 is in the search list and 1051 is not, though both can still be opened by
        // number.
        var channels = await server.Api<MauiApiService>().GetSalesChannelSearchList(Brand, false);
        Assert.Contains(channels, c => c.ShopNumber == "1050");
        Assert.DoesNotContain(channels, c => c.ShopNumber == "1051");

        var shops = server.Api<ShopApiService>();
        var shop = await Shop("1050");
        Assert.Contains(shop.Channels, c => c.FriendlyId != 0);
        // Passing the current ETag back returns the same ETag when nothing has changed.
        Assert.Equal(shop.ETag, await shops.GetShopETagAsync("1050", shop.ETag, Brand, shop.SystemId));
        // An unknown shop number gives null rather than an exception.
        Assert.Null(await Shop("9999"));

        var subscription = await Subscriptions.GetSubscriptionAsync("1050", shop.SubscriptionId);
        Assert.Equal((PtSubscriptionKind.Demo, true, false), (subscription.Kind, subscription.CanBeUse, subscription.CanPlaceOrder));

        var logo = await server.Api<ResourceApiService>().GetResourceAsync(shop.Logo.ResourceUId);
        using var browser = new HttpClient();
        // The logo is fetched as a browser would: storage path, stored file name, then the
        // timestamp as query string. OK proves the file is really in storage.
        Assert.Equal(HttpStatusCode.OK, (await browser.GetAsync($"{logo.StoragePath}/{logo.OriginalFile.StorageFileName}?{logo.Timestamp}")).StatusCode);

        var providers = await server.Api<PaymentProviderApiService>().GetPaymentProvidersAsync("1050", false);
        Assert.Contains(providers.ShopPaymentProviderDisplays, p => p.Type == nameof(PaymentProviderType.WireTransfer));
    }

    [Fact]
    public async Task LoadingAProduct()
    {
        var link = (await Shop("1050")).Categories[0].Products[0];
        var products = server.Api<ProductApiService>();
        var (product, minimalPrice) = await products.GetProductAsync("1050", link.Id, link.CurrentVersion);
        Assert.Equal(("Print 10x15", 0.49m), (product.Name, minimalPrice));
        Assert.Equal(product.ETag, await products.GetProductETagAsync("1050", link.Id, link.CurrentVersion));
    }

    [Fact]
    public async Task ProductPageHasTheMinimalPrice()
    {
        // The second product of the first category, version 1; its from-price of 0.99 comes with
        // the from label turned on.
        var product = await server.Api<SystemApiService>().GetPreviewProductAsync((await Shop("1050")).Categories[0].Products[1].Id, 1);
        Assert.Equal((0.99m, true), (product.MinimalPrice, product.ShowFromLabel));
    }

    [Fact]
    public async Task CountryListForAddressForms()
    {
        // Asked for pl-PL with en-GB as the other culture, the list resolves to en-GB, so PL's
        // display text is the English name.
        var countries = (await server.Api<LngApiService>().GetBestTranslations3Async(null, null, null, "pl-PL", "en-GB"))!.Value.ResourceLngCountry!;
        Assert.Equal(("en-GB", "Poland"), (countries.SelectedCulture!.Name, countries.GetDisplayText("PL")));
    }

    [Fact]
    public async Task SearchListCountsProductsPerKind()
    {
        var channel = (await server.Api<MauiApiService>().GetSalesChannelSearchList(Brand, false))!.First(c => c.ShopNumber == "1050");
        Assert.Contains(channel.ProductsStats, s => (s.Kind, s.Quantity) == (ProductKind.Prints_Standard, 2));
        Assert.Equal(("Demo Photo Lab - Market Square", true, true, 9.99m), (channel.DisplayName, channel.DisplayCanParcelPointPickup, channel.DisplayCanStorePickup, channel.DisplayMinimalShippingCost));
        Assert.EndsWith("/resources/logo-1050.svg", channel.DisplayIconLink);

        (channel.DisplayCanStorePickup, channel.DisplayMinimalShippingCost, channel.DisplayOpenHourDescription) = (false, null, "Mon-Fri 9-17");
        // With store pickup off and no shipping cost but opening hours set, the presenter still
        // has something to show.
        Assert.True(new ShopSearchItemPresenter { SalesChannel = channel }.IsAnyInfo);
    }

    [Fact]
    public async Task CreatingAndReplacingAnOrder()
    {
        var (shop, _, order) = await Basket("1050");
        // The order's container is in Azurite, and its name starts with the shop number and a
        // hyphen.
        Assert.StartsWith($"{BlobStore.AzuriteEndpoint}/1050-", order.StorageUri);

        order.Comments = "matte please";
        var replaced = await Orders.ReplaceOrderAsync(order);
        // The replace returns a new ETag while order still holds the old one.
        Assert.NotEqual(order.ETag, replaced.ETag);
        Assert.Equal("matte please", (await Orders.GetOrderAsync("1050", order.Uid, shop)).Comments);

        // Sending order again with its old ETag is refused with Concurrency.
        var stale = await Assert.ThrowsAsync<MpkRestException>(() => Orders.ReplaceOrderAsync(order));
        Assert.Equal(ErrorCode.Concurrency, stale.Code);
    }

    [Fact]
    public async Task PhotoUploadedToAzuriteAndProcessed()
    {
        var (_, _, order) = await Basket("1050");
        var files = server.Api<FileApiService>();
        var sas = await files.GetAzureStorage2SasToken("1050", order.Uid, new Uri(order.StorageUri));
        var container = new BlobContainerClient(new Uri(sas.StorageUri), new AzureSasCredential(sas.SasToken), new BlobClientOptions());

        var photo = new OrderResource { UId = Guid.NewGuid(), FileExt = ".JPG" };
        // The blob name is the resource GUID plus its extension, the same name passed to
        // UploadOrderResource2 so the server finds the upload.
        await container.GetBlobClient($"{photo.UId}{photo.FileExt}").UploadAsync(new BinaryData(Jpeg(640, 480, "2024:05:17 10:30:00")));
        var processed = await files.UploadOrderResource2($"{photo.UId}{photo.FileExt}", photo.UId, "1050", order.Uid, "harbour.JPG", photo.FileExt, null, new Uri(order.StorageUri));
        Assert.Equal((640, 480), (processed.Width, processed.Height));
        // The capture date is read from the EXIF DateTimeOriginal that Jpeg writes, and is taken
        // as UTC.
        Assert.Equal(new DateTimeOffset(2024, 5, 17, 10, 30, 0, TimeSpan.Zero), processed.CaptureDate);
        // From a 640-pixel-wide source the 128 and 512 sizes are made and the 1024 size is not.
        Assert.Equal((true, true, false), (processed.Storage.Has128, processed.Storage.Has512, processed.Storage.Has1024));

        photo.Storage = processed.Storage;
        using var thumbnail = SKBitmap.Decode((await container.GetBlobClient(photo.GetStorageFile(OrderResourceSize.File128)).DownloadContentAsync()).Value.Content.ToArray());
        // The thumbnail keeps the 4:3 shape: 640x480 scaled to a long side of 128 gives 128x96.
        Assert.Equal((128, 96), (thumbnail.Width, thumbnail.Height));
    }

    [Fact]
    public async Task LoginByPassword()
    {
        var (user, token) = await Registered("Ada@Example.org", "secret-1");
        // The address was registered with capitals and logs in lower-case, so matching ignores
        // case.
        var login = await Users.Login("ada@example.org", "secret-1", "1050", UserApiService.AuthorizationTokenTimeToLiveShort, token, Brand);
        Assert.Equal(user.Uid, login.User.Uid);
        // The authorization token from the first login is enough to log in on its own.
        Assert.Equal(user.Uid, (await Users.Login(login.Authorization.Token, Brand, token)).User.Uid);
        // A wrong password yields null, not an exception.
        Assert.Null(await Users.Login("ada@example.org", "secret-2", "1050", UserApiService.AuthorizationTokenTimeToLiveShort, token, Brand));

        var guest = await Users.CreateTemporaryUser(Brand, "1050");
        // A guest registering the same address in other capitals fails with DataAlreadyExists.
        var taken = await Assert.ThrowsAsync<MpkRestException>(() => Users.CreateUserByNotRegistered("ADA@example.org", null, "secret-3", false, null, guest, null,
            UserApiService.AuthorizationTokenTimeToLiveShort, Brand));
        Assert.Equal(ErrorCode.DataAlreadyExists, taken.Code);
    }

    [Fact]
    public async Task PasswordReset()
    {
        await Registered("grace@example.org", "secret-1");
        Assert.True(await Users.CreatePasswordResetToken("grace@example.org", "en-US", "1050", Brand));
        // The reset token is the text after token-reset= in the last mail the fixture's outbox
        // holds for this address.
        var reset = server.State.Outbox.Last(m => m.To == "grace@example.org").Body.Split("token-reset=")[1];
        Assert.True(await Users.CheckPasswordResetTokenExists(reset));
        // The new password is hashed on the client with PasswordHasher before it is sent.
        await Users.UpdateUserPasswordByResetToken(reset, PasswordHasher.HashPassword("secret-2"), Brand);
        Assert.NotNull(await Users.Login("grace@example.org", "secret-2", "1050", UserApiService.AuthorizationTokenTimeToLiveShort, null, Brand));
    }

    [Fact]
    public async Task PaidKindShopAnswersUnpaidUnlessMarkedPaid()
    {
        var (shop, _, order) = await Basket("1051");
        var subscription = await Subscriptions.GetSubscriptionAsync("1051", shop.SubscriptionId);
        // The Pro subscription of 1051 is locked for overdue payment, so it cannot be used and
        // checkout answers ErrorSubscriptionExpired.
        Assert.Equal((PtSubscriptionKind.Pro, true, false), (subscription.Kind, subscription.PaymentOverdueLock, subscription.CanBeUse));
        Assert.Equal(CheckoutOrderResponse.ResponseStates.ErrorSubscriptionExpired, (await Checkout(order)).ResponseState);
    }

    [Fact]
    public async Task CheckoutOnAShopMarkedPaid()
    {
        var (shop, user, order) = await Basket("1051");
        // The unpaid ETag is kept to show that marking the shop paid changes the subscription the
        // client sees.
        var unpaidETag = await Subscriptions.GetSubscriptionETag("1051", shop.SubscriptionId, null, null);
        // This is static state; the finally block resets it so the unpaid test still finds 1051
        // locked.
        BackendState.SetSubscriptionPaid("1051");
        try
        {
            Assert.NotEqual(unpaidETag, await Subscriptions.GetSubscriptionETag("1051", shop.SubscriptionId, null, null));
            Assert.True((await Subscriptions.GetSubscriptionAsync("1051", shop.SubscriptionId)).CanPlaceOrder);

            var placed = await Checkout(order);
            Assert.Equal(CheckoutOrderResponse.ResponseStates.Success, placed.ResponseState);
            Assert.False(string.IsNullOrEmpty(placed.Order.OrderNumber));
            // Online payment hands back the backend's pay page and leaves the order Pending.
            Assert.Equal((server.Url + "pay/", PaymentStatus.Pending), (placed.OnlinePayUrl, placed.Order.PaymentStatus));
            using var browser = new HttpClient();
            Assert.Contains("stays unpaid", await browser.GetStringAsync($"{placed.OnlinePayUrl}init?ticket={placed.Order.PaymentTicketUId}&lng=en"));
            // The temporary user was made for this basket alone, so exactly one order counts for
            // them.
            Assert.Equal(1, await Orders.CountOrdersCustomer(user.Uid, user.IsNativeAppUser));
        }
        finally
        {
            BackendState.SetSubscriptionPaid("1051", false);
        }
    }

    /// <summary>
    /// What the app's client never sends: no token, an unknown token, a handshake signed with
    /// another key.
    /// </summary>
    [Fact]
    public async Task RefusedTokenAndSignature()
    {
        using var raw = new HttpClient { BaseAddress = new Uri(server.Url) };
        // No Token header at all gets 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await raw.PostAsync("api/shop/Shop/get-shop", new StringContent("{}"))).StatusCode);
        var unknownToken = new HttpRequestMessage(HttpMethod.Post, "api/shop/Shop/get-shop") { Content = new StringContent("{}"), Headers = { { "Token", "forged" } } };
        Assert.Equal(HttpStatusCode.Unauthorized, (await raw.SendAsync(unknownToken)).StatusCode);
        var timestamp = DateTime.UtcNow.ToBinary();
        // The TimeStamp field holds the binary form of the current UTC time, signed with a key the
        // server does not hold, so the server answers 400 instead of issuing a token.
        var forged = new HttpRequestMessage(HttpMethod.Post, "api/hub/authorize/v2/create") { Content = new FormUrlEncodedContent([new("TimeStamp", timestamp.ToString())]) };
        forged.Headers.Add("Signature", new HttpAuthentication().CalcSignature(timestamp, "another key"));
        Assert.Equal(HttpStatusCode.BadRequest, (await raw.SendAsync(forged)).StatusCode);
    }

    private Task<MpkShop> Shop(string number) => server.Api<ShopApiService>().GetShopAsync(number, Brand, false);

    /// <summary>
    /// The user is tied to the installation token and shop; only the user is kept from the result.
    /// </summary>
    private async Task<MpkAppUser> AppUser(string token, string shopNumber) =>
        (await Users.CreateNativeAppUser(Brand, shopNumber, token, null, null, null, null, null, null, null, null)).User;

    /// <summary>An installation's user registered with e-mail and password, and the installation's token.</summary>
    private async Task<(MpkAppUser User, string Token)> Registered(string email, string password)
    {
        var token = Guid.NewGuid().ToString();
        // A fresh native app user in shop 1050 is upgraded to an e-mail registration with the long
        // token lifetime.
        var (user, _) = await Users.CreateUserByNotRegistered(email, null, password, false, null, await AppUser(token, "1050"), token,
            UserApiService.AuthorizationTokenTimeToLiveLong, Brand);
        return (user, token);
    }

    /// <summary>A guest's empty basket in a shop, as the app makes it.</summary>
    private async Task<(MpkShop Shop, MpkAppUser User, MpkOrder Order)> Basket(string shopNumber)
    {
        var shop = await Shop(shopNumber);
        var user = await Users.CreateTemporaryUser(Brand, shopNumber);
        // A new temporary user per call, on the shop's first channel, so each basket belongs to a
        // separate customer.
        return (shop, user, await Orders.CreateOrderAsync(user, shop, shop.Channels[0]));
    }

    /// <summary>An online payment for three prints.</summary>
    private Task<CheckoutOrderResponse> Checkout(MpkOrder order)
    {
        // Three prints at 0.69 make 2.07, and TotalValue is set to match.
        order.Products.Add(new OrderProduct { ProductName = "Print 10x15", Quantity = 3, Price = 0.69m, Value = 2.07m });
        (order.TotalValue, order.PaymentMethod) = (2.07m, PaymentMethod.Online);
        return Orders.CheckoutOrderAsync(order, "en-US", false);
    }

    /// <summary>A JPEG with an EXIF DateTimeOriginal, as a phone's camera writes it.</summary>
    private static byte[] Jpeg(int width, int height, string taken)
    {
        using var bitmap = new SKBitmap(width, height);
        bitmap.Erase(SKColors.SteelBlue);
        // A one-colour bitmap encoded at quality 90 gives the image data; the EXIF segment is
        // spliced in afterwards.
        var jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();

        // A little-endian TIFF block: the 8-byte header, then IFD0 (2-byte count + one 12-byte
        // entry + 4-byte next offset = 18 bytes, ending at 26), then an Exif IFD of the same size
        // ending at 44, where the date string starts.
        using var tiff = new MemoryStream();
        using (var w = new BinaryWriter(tiff))
        {
            w.Write("II"u8); w.Write((ushort)42); w.Write(8u);                                   // header, IFD0 at 8
            w.Write((ushort)1); w.Write((ushort)0x8769); w.Write((ushort)4); w.Write(1u); w.Write(26u); w.Write(0u); // IFD0: Exif IFD at 26
            // Type 2 is ASCII, and the count of 20 is the 19-character date plus its closing NUL.
            w.Write((ushort)1); w.Write((ushort)0x9003); w.Write((ushort)2); w.Write(20u); w.Write(44u); w.Write(0u); // Exif IFD: DateTimeOriginal at 44
            w.Write(Encoding.ASCII.GetBytes(taken + "\0"));
        }
        var app1 = "Exif\0\0"u8.ToArray().Concat(tiff.ToArray()).ToArray();
        // The JPEG segment length counts its own two bytes but not the marker.
        var length = app1.Length + 2;
        // The segment goes right after the first two bytes, the start-of-image marker, with the
        // length written high byte first.
        return jpeg[..2].Concat(new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length }).Concat(app1).Concat(jpeg[2..]).ToArray();
    }
}
