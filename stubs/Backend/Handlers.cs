// Stand-in for the app's server: the one route table. Every route the app's *ApiService classes
// post to, each answered from the request and the in-memory state by a small handler in the
// Handlers.*.cs files.
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Texts;

namespace Backend;

public sealed partial class Handlers(BackendState state, BlobStore storage)
{
    public IEnumerable<Api.Route> Table() =>
    [
        // Start-up, shop, system
        On<MauiHandshakeRequest>("shop/MauiApp/handshake", Handshake),
        On<GetSalesChannelRequest>("shop/MauiApp/get-sales-channel-for-search", SalesChannelsForSearch),
        On<GetShopRequest>("shop/Shop/get-shop", GetShop),
        On<GetShopETagV2Request>("shop/Shop/get-shop-etag-v2", (r, _) => new GetShopETagV2Response(state.Shop(r.ShopNumber).ETag)),
        On<GetShopByCustomDomainRequest>("shop/Shop/get-shop-by-custom-domain", ShopByCustomDomain),
        On<GetShopNumbersByCustomDomainRequest>("shop/Shop/get-shop-numbers-by-custom-domain", ShopNumbersByCustomDomain),
        On<GetShopAllowedCountriesRequest>("shop/Shop/get-shop-countries", ShopCountries),
        On<GetSubscriptionRequest>("shop/Subscription/get-subscription", GetSubscription),
        On<GetSubscriptionTimestampV2Request>("shop/Subscription/get-subscription-etag-v2", GetSubscriptionETag),
        On<GetResourceRequest>("shop/Resource/get-resource", GetResource),
        On<GetResourcesRequest>("shop/Resource/get-resources", GetResources),
        On<GetTerminalsRequest>("shop/Terminal/get-terminals", GetTerminals),
        On<GetSettingsRequest>("shop/System/get-settings", (r, _) => new GetSettingsResponse { LogSettings = state.Data.Solution.LogSetting, InPostApiToken = state.Data.Solution.InPostApiToken }),
        On<GetLogSettingsRequest>("shop/System/get-log-settings", (r, _) => new GetLogSettingsResponse { LogSettings = state.Data.Solution.LogSetting }),
        On<GetDocumentsLastDateRequest>("shop/System/get-documents-last-date", DocumentsLastDate),
        On<GetDocumentRequest>("shop/System/get-document", GetDocument),
        On<GetBestTranslations3Request>("shop/Lng/get-best-translations-v3", (r, _) => new GetBestTranslations3Response(null, null, CountryNames(r.UserLanguages))),
        On<PtLogRequest>("shop/log/pt-mpk-log-v1", SaveLog),
        On<GetProductRequest>("shop/Product/get-product", GetProduct),
        On<GetProductRequest>("shop/System/get-preview-product", GetProduct),
        On<GetProductETagV2Request>("shop/Product/get-product-etag-v2", (r, _) => new GetProductETagV2Response(Product(r.ShopNumber, r.Id, r.Version).ETag)),
        On<GetPaymentProvidersRequest>("shop/PaymentProvider/get-payment-providers", GetPaymentProviders),
        On<GetPaymentWireTransferRequest>("shop/PaymentProvider/get-payment-wire-transfer", GetPaymentWireTransfer),

        // Users
        On<LoginRequest>("shop/User/login", Login),
        On<CreateTempUserRequest>("shop/User/create-temp-user", CreateTempUser),
        On<CreateNativeAppUserRequest>("shop/User/create-native-app-user", CreateNativeAppUser),
        On<CreateUserByNotRegisteredRequest>("shop/User/create-user-by-not-registered", CreateUserByNotRegistered),
        On<GetUserRequest>("shop/User/get-user", (r, _) => new GetUserResponse(User(r.UserUId, r.MpkBrand))),
        On<GetUserTimestampRequest>("shop/User/get-user-etag", (r, _) => new GetUserTimestampResponse(state.Users.GetValueOrDefault(r.UserUId)?.ETag ?? string.Empty)),
        On<UpdateUserAuthenticationTokenRequest>("shop/User/update-user-authorization-token", UpdateAuthorizationToken),
        On<RestoreDefaultNativeAppUserAuthenticationTokenRequest>("shop/User/restore-default-native-app-user-authorization-token", RestoreNativeAppToken),
        On<UpdateUserDefaultShopRequest>("shop/User/update-user-default-shop", (r, _) => new UpdateUserDefaultShopResponse(Change(r.UserUId, r.Brand, u => u.DefaultShopNumber = state.Shop(r.ShopNumber).ShopNumber))),
        On<UpdateUserCurrentOrderRequest>("shop/User/update-user-current-order", (r, _) => new UpdateUserCurrentOrderResponse(Change(r.UserUId, r.Brand, u => ShopData(u, r.ShopNumber).CurrentOrderUid = r.OrderUId))),
        On<UpdateUserShopDataRequest>("shop/User/update-user-shop-data", UpdateShopData),
        On<UpdateUserSystemConsentRequest>("shop/User/update-user-consent-system", (r, _) => new UpdateUserSystemConsentResponse { User = Change(r.UserUid, r.Brand, u => u.ConsentSystem = r.SystemConsent ?? new()) }),
        On<UpdateUserShopConsentRequest>("shop/User/update-user-consent-shops", UpdateShopConsents),
        On<AddUserAddressRequest>("shop/User/add-user-address", AddAddresses),
        On<UpdateUserAddressRequest>("shop/User/update-user-address", (r, _) => new UpdateUserAddressResponse { User = Change(r.UserUid, r.Brand, u => PutAddress(u, r.AddressData)) }),
        On<DeleteUserAddressRequest>("shop/User/delete-user-address", DeleteAddress),
        On<ChangeUserDefaultAddressRequest>("shop/User/change-user-default-address", ChangeDefaultAddress),
        On<UpdateUserEmailRequest>("shop/User/update-user-email", (r, _) => new UpdateUserEmailResponse { User = Change(r.UserUid, r.Brand, u => SetEmail(u, r.Email)) }),
        On<UpdateUserNickRequest>("shop/User/update-user-nick", (r, _) => new UpdateUserNickResponse { User = Change(r.UserUid, r.Brand, u => u.Nick = r.Nick) }),
        On<UpdateUserPhoneRequest>("shop/User/update-user-phone", (r, _) => new UpdateUserPhoneResponse { User = Change(r.UserUid, r.Brand, u => SetPhone(u, r.Phone)) }),
        On<UpdateUserPasswordRequest>("shop/User/update-user-password", (r, _) => new UpdateUserPasswordResponse { User = Change(r.UserUid, r.Brand, u => SetPassword(u, r.PasswordHash)) }),
        On<SetUserPasswordRequest>("shop/User/set-user-password", (r, _) => new SetUserPasswordResponse { User = Change(r.UserUid, r.Brand, u => SetPassword(u, r.PasswordHash)) }),
        On<CreatePasswordResetTokenRequest>("shop/User/create-password-reset-token", CreatePasswordResetToken),
        On<CheckPasswordResetTokenExistsRequest>("shop/User/check-password-reset-token-exists", (r, _) => new CheckPasswordResetTokenExistsResponse { Exists = ResetLogin(r.PasswordResetToken) != null }),
        On<UpdateUserPasswordByResetTokenRequest>("shop/User/update-user-password-by-reset-token", UpdatePasswordByResetToken),
        On<DeleteUserTempRequest>("shop/User/delete-user-temp", DeleteTempUser),
        On<DeleteUserRequest>("shop/User/delete-user", DeleteUser),
        On<UnlinkSocialAccountRequest>("shop/User/unlink-social-account", UnlinkSocialAccount),
        On<FacebookLoginRequest>("shop/Social/facebook-login", (r, c) => new FacebookLoginResponse { Url = SocialUrl(c, "facebook", r.TempUserUId, r.ShopNumber) }),
        On<GoogleLoginRequest>("shop/Social/google-login", (r, c) => new GoogleLoginResponse { Url = SocialUrl(c, "google", r.TempUserUId, r.ShopNumber) }),

        // Orders and coupons
        On<CreateOrderRequest>("shop/Order/create-order", CreateOrder),
        On<ReplaceOrderRequest>("shop/Order/replace-order", ReplaceOrder),
        On<GetOrderRequest>("shop/Order/get-order", GetOrder),
        On<GetOrderTimestampV2Request>("shop/Order/get-order-timestamp-v2", (r, _) => new GetOrderTimestampV2Response(OrderByDocumentId(r.ShopNumber, r.DocumentId).ETag)),
        On<GetOrderSharedRequest>("shop/Order/get-order-shared", GetSharedOrder),
        On<GetOrderBelongInfoRequest>("shop/Order/get-order-belong-info", (r, _) => new GetOrderBelongInfoResponse(state.Order(r.OrderUId).UserUId)),
        On<CheckoutOrderRequest>("shop/Order/checkout-order", Checkout),
        On<RemoveOrderV2Request>("shop/Order/remove-order-v2", RemoveOrder),
        On<IsOrderEmptyRequest>("shop/Order/is-order-empty", (r, _) => new IsOrderEmptyResponse { IsEmpty = ShopOrder(r.ShopNumber, r.OrderUid).Products.Count == 0 }),
        On<RewriteOrderRequest>("shop/Order/rewrite-order", RewriteOrder),
        On<CountOrdersCustomerRequest>("shop/Order/count-orders-customer", (r, _) => new CountOrdersCustomerResponse { Count = CustomerOrders(r.UserUId).Count() }),
        On<GetOrderCustomerInfoRequest>("shop/Order/get-orders-customer-info", CustomerOrdersInfo),
        On<GetCouponRequest>("shop/Coupon/get-coupon", (r, _) => new GetCouponResponse(Coupons(r.ShopNumber, r.CouponCode).FirstOrDefault() ?? throw ApiError.NotFound)),
        On<GetCouponsRequest>("shop/Coupon/get-coupons", (r, _) => new GetCouponsResponse(Coupons(r.ShopNumber, r.CouponCode).ToList())),
        On<IsCouponAvailableV2Request>("shop/Coupon/is-coupon-available-v2", CouponAvailable),
        On<IsAnyCouponRequest>("shop/Coupon/get-isany_coupon", AnyCoupon),

        // Blob storage (Azurite)
        Api.OnAsync<MergeOrderRequest>("shop/Order/merge-order", MergeOrder),
        Api.OnAsync<GetSasTokenRequest>("shop/File/generate-azure-storage-sas-token", SasToken),
        Api.OnAsync<UploadToAzureStorageRequest>("shop/File/processing-file-azure-storage", ProcessFile),
    ];

    /// <summary>
    /// The app's texts are compiled in; only the country names (for address forms) come from here, as the reference resource
    /// builds them (in English): named by the user's first English culture, else as the reference.
    /// </summary>
    private static LngCountryService CountryNames(string[] userLanguages)
    {
        var countries = new LngCountryService();
        countries.RefInitialize();
        countries.SelectedLng = countries.LngIsoCode = userLanguages?.FirstOrDefault(l => l.StartsWith("en-", StringComparison.OrdinalIgnoreCase)) ?? LngResource.ReferenceResourceKey;
        return countries;
    }

    private Api.Route On<TReq>(string path, Func<TReq, Call, object> handler) => Api.On(state, path, handler);
}
