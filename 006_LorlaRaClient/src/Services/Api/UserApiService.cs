/*
 * Wraps the shop's user endpoints for the client: each public method copies its arguments into a
 * request object, posts it through the inherited PostAsync to a fixed "shop/User/..." route, and
 * returns one field of the response. Most methods return null, or false, when PostAsync yields no
 * response, so callers can tell a failed call from a real result. The three public Login overloads
 * all go through one private Login, which builds a single LoginRequest with only one credential
 * group filled in. Plain passwords are hashed with PasswordHasher before they enter a request,
 * while the password update methods expect a value that is already hashed. The native-app
 * time-to-live is put into every login request and every native-app user creation.
 */
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.Extensions;

namespace LorlaRa.Client.Services.Api;

/// <summary>
/// Holds no state of its own beyond the static lifetimes, so one instance can serve any number of
/// calls; transport, serialization and the null-on-failure result all come from the MpkClient
/// passed to the base class.
/// </summary>
public class UserApiService : BaseApiService
{
    /// <summary>
    /// 1825 days, which is 5 × 365. The private Login always sends this as
    /// NativeAppUserTokenTimeToLive, and CreateNativeAppUser sends it as TimeToLive.
    /// </summary>
    public static readonly TimeSpan AuthorizationTokenTimeToLiveNativeApp = new TimeSpan(1825, 0, 0, 0);
    /// <summary>
    /// 30 days; a value callers can pass as authorizationTokenTimeToLive to the password Login or
    /// to CreateUserByNotRegistered.
    /// </summary>
    public static readonly TimeSpan AuthorizationTokenTimeToLiveLong = new TimeSpan(30, 0, 0, 0);
    /// <summary>
    /// TimeSpan(days, hours, minutes, seconds), so (0, 3, 0, 0) is 3 hours, not 3 days.
    /// </summary>
    public static readonly TimeSpan AuthorizationTokenTimeToLiveShort = new TimeSpan(0, 3, 0, 0);
    
    public UserApiService(MpkClient mpkClient):base(mpkClient)
    {
    }
    
    /// <summary>
    /// documentLink is nullable and is forwarded as given, so a call may identify the user by UId
    /// and brand alone.
    /// </summary>
    public async Task<MpkAppUser?> GetUser(Guid userUId, MpkBrand brand, CosmosDocumentLink? documentLink, CancellationToken cancellationToken = default)
    {
        var request = new GetUserRequest
        {
            DocumentLink = documentLink,
            UserUId = userUId,
            MpkBrand = brand
        };

        // ConfigureAwait(false) lets the code after the await run without returning to the
        // caller's synchronization context; the same pattern is used throughout this class.
        var response = await PostAsync<GetUserResponse, GetUserRequest>("shop/User/get-user", request).ConfigureAwait(false);

        if(response == null) return null;

        return response.User;
    }
    
    /// <summary>
    /// Returns null both when no response arrives and when the response carries no ETag, so callers
    /// cannot tell these two cases apart from the result.
    /// </summary>
    public async Task<string?> GetUserETag(Guid userUId, MpkBrand brand, CancellationToken cancellationToken = default)
    {
        var request = new GetUserTimestampRequest
        {
            MpkBrand = brand,
            UserUId = userUId
        };

        var response = await PostAsync<GetUserTimestampResponse, GetUserTimestampRequest>("shop/User/get-user-etag", request).ConfigureAwait(false);

        return response?.ETag;
    }
    
    
    /// <summary>
    /// Turns the anonymous session user into a registered account and returns the new user together
    /// with the authentication token issued for it.
    /// </summary>
    public async Task<(MpkAppUser, string)> CreateUserByNotRegistered(string email, string? phoneNumber, string password, bool consentToNewsletter,
        CustomerData customerData, MpkAppUser userSession, string? authorizationToken, TimeSpan authorizationTokenTimeToLive,
        MpkBrand brand, CancellationToken cancellationToken = default)
    {
        var request = new CreateUserByNotRegisteredRequest
        {
            TokenTimeToLive =  authorizationTokenTimeToLive,
            AuthorizationToken = authorizationToken,
            MpkBrand = brand,
            Email = email?.ToLower(),
            PhoneNumber = phoneNumber?.ToLower(),
            CustomerData = customerData,
            PasswordHash = PasswordHasher.HashPassword(password),
            TempUserUId = userSession.Uid,
            TempUserDocumentLink = userSession.DocumentLink,
            ConsentToNewsletter = consentToNewsletter
        };

        var response = await PostAsync<CreateUserByNotRegisteredResponse, CreateUserByNotRegisteredRequest>("shop/User/create-user-by-not-registered", request, cancellationToken: cancellationToken).ConfigureAwait(false);

        // The response is read without a null check, so a null response ends in a
        // NullReferenceException instead of a null tuple.
        return (response!.User,response!.AuthenticationToken)!;
    }
    
    /// <summary>
    /// Login for a temporary (anonymous) user: only TemporaryUserUId is filled in, and the
    /// native-app token stays null.
    /// </summary>
    public async Task<LoginResponse?> Login(Guid temporaryUserUId, MpkBrand mpkBrand, CancellationToken cancellationToken = default)
    {
        return await Login(temporaryUserUId, null, null, null, null, null, mpkBrand, null, cancellationToken);
    }

    /// <summary>
    /// Login with a stored authorization token, optionally together with a native-app token; no
    /// credentials and no standard lifetime are sent.
    /// </summary>
    public async Task<LoginResponse?> Login(string authorizationToken, MpkBrand mpkBrand, string nativeAppAuthorizationToken = null, CancellationToken cancellationToken = default)
    {
        return await Login(null, authorizationToken, null, null, null, null, mpkBrand, nativeAppAuthorizationToken, cancellationToken);
    }

    /// <summary>
    /// Login with credentials: the login name is lower-cased and the password is hashed before
    /// being passed on, so the private method only ever sees the hash.
    /// </summary>
    public async Task<LoginResponse?> Login(string emailOrPhone, string password, string shopNumber, TimeSpan authorizationTokenTimeToLive, string nativeAppAuthorizationToken, MpkBrand mpkBrand, CancellationToken cancellationToken = default)
    {
        return await Login(null, null, emailOrPhone?.ToLower(), PasswordHasher.HashPassword(password), shopNumber, authorizationTokenTimeToLive, mpkBrand, nativeAppAuthorizationToken, cancellationToken);
    }
    
    /// <summary>
    /// Each public overload fills exactly one credential group and passes null for the others,
    /// which is how the request tells the three login kinds apart. standardTokenTimeToLive is null
    /// for the temporary and token logins.
    /// </summary>
    private async Task<LoginResponse?> Login(Guid? temporaryUserUId, string? authorizationToken, string? standardEmailOrPhone, string? standardPasswordHash, string standardShopNumber, TimeSpan? standardTokenTimeToLive, MpkBrand mpkBrand, string? nativeAppAuthorizationToken, CancellationToken cancellationToken = default)
    {
        var request = new LoginRequest
        {
            MpkBrand = mpkBrand,
            TemporaryUserUId = temporaryUserUId,
            
            AuthorizationToken = authorizationToken,
            
            StandardUserEmailOrPhone = standardEmailOrPhone,
            StandardUserPasswordHash = standardPasswordHash,
            StandardShopNumber = standardShopNumber,
            StandardUserTokenTimeToLive = standardTokenTimeToLive,
            
            
            
            NativeAppAuthorizationToken = nativeAppAuthorizationToken,
            NativeAppUserTokenTimeToLive = AuthorizationTokenTimeToLiveNativeApp,
        };

        var response = await PostAsync<LoginResponse, LoginRequest>("shop/User/login", request, cancellationToken: cancellationToken).ConfigureAwait(false);

        // Returned as is, so a null from PostAsync reaches the caller as null.
        return response;
    }
    
    /// <summary>
    /// shopNumber is optional and is sent as DefaultShopNumber; the created user comes back from
    /// the response, or null if there is no response.
    /// </summary>
    public async Task<MpkAppUser?> CreateTemporaryUser(MpkBrand mpkBrand, string? shopNumber, CancellationToken cancellationToken = default)
    {
        var request = new CreateTempUserRequest
        {
            MpkBrand = mpkBrand,
            DefaultShopNumber = shopNumber
        };

        var response = await PostAsync<CreateTempUserResponse, CreateTempUserRequest>("shop/User/create-temp-user", request).ConfigureAwait(false);

        if(response == null) return null;

        return response.User;
    }
    
    /// <summary>
    /// Unlike most calls here, this returns the whole response rather than only its User, so the
    /// caller can read every field the endpoint returns.
    /// </summary>
    public async Task<CreateNativeAppUserResponse?> CreateNativeAppUser(MpkBrand mpkBrand , string shopNumber, string token,
        string firstName, string lastName, string phone, string email, string address, string postCode,
        string city, string country, CancellationToken cancellationToken = default)
    {
        var request = new CreateNativeAppUserRequest
        {
            MpkBrand = mpkBrand,
            ShopNumber = shopNumber,
            Token = token,
            FirstName = firstName,
            LastName = lastName,
            Phone = phone,
            Email = email,
            Address = address,
            PostCode = postCode,
            City = city,
            Country = country,
            TimeToLive = AuthorizationTokenTimeToLiveNativeApp
        };

        var response = await PostAsync<CreateNativeAppUserResponse, CreateNativeAppUserRequest>("shop/User/create-native-app-user", request, cancellationToken: cancellationToken).ConfigureAwait(false);

        // Returns null when there is no response, and otherwise the same object that came back.
        if(response == null) return null;

        return response;
    }
    
    /// <summary>
    /// The methods from here onward share one shape: they address the user by document link, UId
    /// and brand, post one change, and return the updated user, or null when no response arrives.
    /// </summary>
    public async Task<MpkAppUser?> UpdateUserShopData(CosmosDocumentLink documentLink, string shopNumber, MpkAppUserShopData shopData, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new UpdateUserShopDataRequest()
        {
            UserCosmosDocumentLink = documentLink,
            ShopData = shopData,
            ShopNumber = shopNumber,
            UserUid = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<UpdateUserShopDataResponse, UpdateUserShopDataRequest>("shop/User/update-user-shop-data", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }

    public async Task<MpkAppUser?> UpdateUserConsentSystem(CosmosDocumentLink documentLink, MpkAppUserConsent systemConsent, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new UpdateUserSystemConsentRequest()
        {
            UserCosmosDocumentLink = documentLink,
            SystemConsent = systemConsent,
            UserUid = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<UpdateUserSystemConsentResponse, UpdateUserSystemConsentRequest>("shop/User/update-user-consent-system", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }

    /// <summary>
    /// Builds a fresh MpkAppUserShopData for each shop, keeping the same keys; only
    /// NewsletterAcceptationDate is copied, so any other shop fields in the input are not sent. A
    /// null dictionary makes Select throw.
    /// </summary>
    public async Task<MpkAppUser?> UpdateUserConsentShop(CosmosDocumentLink documentLink, Dictionary<string, MpkAppUserShopData> shopConsent, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new UpdateUserShopConsentRequest()
        {
            UserCosmosDocumentLink = documentLink,
            ShopsData = shopConsent.Select(x => new KeyValuePair<string, MpkAppUserShopData>(x.Key, new MpkAppUserShopData()
            {
                NewsletterAcceptationDate = x.Value.NewsletterAcceptationDate,
            })).ToDictionary(x=>x.Key, x=>x.Value),
            UserUid = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<UpdateUserShopConsentResponse, UpdateUserShopConsentRequest>("shop/User/update-user-consent-shops", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }
    
    /// <summary>
    /// Only addressData.UId is sent; the rest of the address is ignored, so the address must
    /// already exist on the user. A null addressData throws before any request is made.
    /// </summary>
    public async Task<MpkAppUser?> ChangeUserDefaultAddress(CosmosDocumentLink documentLink, CustomerData addressData, ChangeUserDefaultAddressRequest.AddressType addressType, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new ChangeUserDefaultAddressRequest()
        {
            UserCosmosDocumentLink = documentLink,
            AddressUId = addressData.UId,
            UserUid = userUId,
            Brand = mpkBrand,
            Type = addressType,
        };

        var response = await PostAsync<ChangeUserDefaultAddressResponse, ChangeUserDefaultAddressRequest>("shop/User/change-user-default-address", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }
    
    /// <summary>
    /// Unlike ChangeUserDefaultAddress, the full address object is sent here, so the endpoint
    /// receives every field of the edited address.
    /// </summary>
    public async Task<MpkAppUser?> UpdateUserAddress(CosmosDocumentLink documentLink, CustomerData addressData, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new UpdateUserAddressRequest()
        {
            UserCosmosDocumentLink = documentLink,
            AddressData = addressData,
            UserUid = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<UpdateUserAddressResponse, UpdateUserAddressRequest>("shop/User/update-user-address", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }
    
    /// <summary>
    /// Sends a whole list of addresses in one request; the two optional UIds choose the default
    /// contact and delivery address, and both are sent as null when they are not given.
    /// </summary>
    public async Task<MpkAppUser?> AddUserAddress(CosmosDocumentLink documentLink, List<CustomerData> addressesData, Guid userUId, MpkBrand mpkBrand, Guid? addressContactDefaultUid = null, Guid? addressDeliveryDefaultUid = null)
    {
        var request = new AddUserAddressRequest()
        {
            UserCosmosDocumentLink = documentLink,
            Addresses = addressesData,
            UserUid = userUId,
            Brand = mpkBrand,
            AddressContactDefaultUid = addressContactDefaultUid,
            AddressDeliveryDefaultUid = addressDeliveryDefaultUid,
        };

        var response = await PostAsync<AddUserAddressResponse, AddUserAddressRequest>("shop/User/add-user-address", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }
    
    /// <summary>
    /// Only the address UId is needed to remove it; the returned user reflects the list after
    /// deletion.
    /// </summary>
    public async Task<MpkAppUser?> DeleteUserAddress(CosmosDocumentLink documentLink, Guid addressUid, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new DeleteUserAddressRequest()
        {
            UserCosmosDocumentLink = documentLink,
            AddressUId = addressUid,
            UserUid = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<DeleteUserAddressResponse, DeleteUserAddressRequest>("shop/User/delete-user-address", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }

    public async Task<MpkAppUser?> UpdateUserEmail(CosmosDocumentLink documentLink, string email, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new UpdateUserEmailRequest()
        {
            UserCosmosDocumentLink = documentLink,
            Email = email,
            UserUid = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<UpdateUserEmailResponse, UpdateUserEmailRequest>("shop/User/update-user-email", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }

    public async Task<MpkAppUser?> UpdateUserNick(CosmosDocumentLink documentLink, string nick, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new UpdateUserNickRequest()
        {
            UserCosmosDocumentLink = documentLink,
            Nick = nick,
            UserUid = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<UpdateUserNickResponse, UpdateUserNickRequest>("shop/User/update-user-nick", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }
    
    public async Task<MpkAppUser?> UpdateUserPhone(CosmosDocumentLink documentLink, string phone, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new UpdateUserPhoneRequest()
        {
            UserCosmosDocumentLink = documentLink,
            Phone = phone,
            UserUid = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<UpdateUserPhoneResponse, UpdateUserPhoneRequest>("shop/User/update-user-phone", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }

    /// <summary>
    /// passwordHash is sent unchanged, so the caller must hash it first; no PasswordHasher call is
    /// made here. SetUserPassword below follows the same rule.
    /// </summary>
    public async Task<MpkAppUser?> UpdateUserPassword(CosmosDocumentLink documentLink, string passwordHash, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new UpdateUserPasswordRequest()
        {
            UserCosmosDocumentLink = documentLink,
            PasswordHash = passwordHash,
            UserUid = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<UpdateUserPasswordResponse, UpdateUserPasswordRequest>("shop/User/update-user-password", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }

    public async Task<MpkAppUser?> SetUserPassword(CosmosDocumentLink documentLink, string passwordHash, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new SetUserPasswordRequest()
        {
            UserCosmosDocumentLink = documentLink,
            PasswordHash = passwordHash,
            UserUid = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<SetUserPasswordResponse, SetUserPasswordRequest>("shop/User/set-user-password", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }
    
    /// <summary>
    /// The document link comes last and is optional here, unlike the update methods above, so the
    /// user may be addressed by UId alone.
    /// </summary>
    public async Task<MpkAppUser?> UpdateUserDefaultShop(Guid userUid, string shopNumber, MpkBrand mpkBrand, CosmosDocumentLink? cosmosDocumentLink = null)
    {
        var request = new UpdateUserDefaultShopRequest()
        {
            CosmosDocumentLink = cosmosDocumentLink,
            UserUId = userUid,
            Brand = mpkBrand,
            ShopNumber = shopNumber
        };

        var response = await PostAsync<UpdateUserDefaultShopResponse, UpdateUserDefaultShopRequest>("shop/User/update-user-default-shop", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }
    
    /// <summary>
    /// currentOrderUId is nullable and is forwarded as is, together with the shop the order belongs
    /// to.
    /// </summary>
    public async Task<MpkAppUser?> UpdateUserCurrentOrder(Guid userUid, Guid? currentOrderUId, string shopNumber, MpkBrand mpkBrand, CosmosDocumentLink? cosmosDocumentLink = null)
    {
        var request = new UpdateUserCurrentOrderRequest()
        {
            CosmosDocumentLink = cosmosDocumentLink,
            UserUId = userUid,
            Brand = mpkBrand,
            OrderUId = currentOrderUId,
            ShopNumber = shopNumber
        };

        var response = await PostAsync<UpdateUserCurrentOrderResponse, UpdateUserCurrentOrderRequest>("shop/User/update-user-current-order", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }
    
    /// <summary>
    /// Reports only whether any response arrived; the response content is not inspected, so true
    /// does not carry any detail from the server.
    /// </summary>
    public async Task<bool> UpdateUserAuthorizationToken(string authorizationToken, TimeSpan tokenTimeToLive)
    {
        var request = new UpdateUserAuthenticationTokenRequest()
        {
            AuthenticationToken = authorizationToken,
            TokenTimeToLive = tokenTimeToLive,
        };

        var response = await PostAsync<UpdateUserAuthenticationTokenResponse, UpdateUserAuthenticationTokenRequest>("shop/User/update-user-authorization-token", request).ConfigureAwait(false);

        if (response == null) return false;

        return true;
    }

    /// <summary>
    /// Same result rule as UpdateUserAuthorizationToken: true for any response, false for none.
    /// </summary>
    public async Task<bool> RestoreDefaultNativeAppUserAuthenticationToken(string authorizationToken)
    {
        var request = new RestoreDefaultNativeAppUserAuthenticationTokenRequest()
        {
            AuthenticationToken = authorizationToken,
        };

        var response = await PostAsync<RestoreDefaultNativeAppUserAuthenticationTokenResponse, RestoreDefaultNativeAppUserAuthenticationTokenRequest>("shop/User/restore-default-native-app-user-authorization-token", request).ConfigureAwait(false);

        if (response == null) return false;

        return true;
    }
    
    /// <summary>
    /// Three results are possible: null when there is no response, otherwise the server's IsSuccess
    /// flag.
    /// </summary>
    public async Task<bool?> CreatePasswordResetToken(string emailAddress, string lngIsoCode, string? shopNumber, MpkBrand mpkBrand)
    {
        var request = new CreatePasswordResetTokenRequest()
        {
            Email = emailAddress.Trim(),
            Brand = mpkBrand,
            LngCode = lngIsoCode,
            ShopNumber = shopNumber
        };

        var response = await PostAsync<CreatePasswordResetTokenResponse, CreatePasswordResetTokenRequest>("shop/User/create-password-reset-token", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.IsSuccess;
    }
    
    /// <summary>
    /// The hash must be computed by the caller; the result says only whether a response arrived,
    /// not whether the token was accepted.
    /// </summary>
    public async Task<bool> UpdateUserPasswordByResetToken(string passwordResetToken, string passwordHash, MpkBrand mpkBrand)
    {
        var request = new UpdateUserPasswordByResetTokenRequest()
        {
            Brand = mpkBrand,
            PasswordResetToken = passwordResetToken,
            PasswordHash = passwordHash,
        };

        var response = await PostAsync<UpdateUserPasswordByResetTokenResponse, UpdateUserPasswordByResetTokenRequest>("shop/User/update-user-password-by-reset-token", request).ConfigureAwait(false);

        if (response == null) return false;

        return true;
    }
    
    /// <summary>
    /// null means no answer, while false means the server answered that the token does not exist;
    /// callers must keep these cases apart.
    /// </summary>
    public async Task<bool?> CheckPasswordResetTokenExists(string passwordResetToken)
    {
        var request = new CheckPasswordResetTokenExistsRequest()
        {
            PasswordResetToken = passwordResetToken,
        };

        var response = await PostAsync<CheckPasswordResetTokenExistsResponse, CheckPasswordResetTokenExistsRequest>("shop/User/check-password-reset-token-exists", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.Exists;
    }
    
    /// <summary>
    /// Deletes a temporary user by UId and brand only, with no document link; the result is the
    /// response Status, or null when there is no response.
    /// </summary>
    public async Task<bool?> DeleteUserTemp(Guid userUId, MpkBrand mpkBrand)
    {
        var request = new DeleteUserTempRequest()
        {
            UserUId = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<DeleteUserTempResponse, DeleteUserTempRequest>("shop/User/delete-user-temp", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.Status;
    }
    
    /// <summary>
    /// Same result rule as DeleteUserTemp, but the registered user is also addressed by its
    /// document link.
    /// </summary>
    public async Task<bool?> DeleteUser(CosmosDocumentLink documentLink, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new DeleteUserRequest()
        {
            UserCosmosDocumentLink = documentLink,
            UserUId = userUId,
            Brand = mpkBrand,
        };

        var response = await PostAsync<DeleteUserResponse, DeleteUserRequest>("shop/User/delete-user", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.Status;
    }
    
    /// <summary>
    /// The three unlink methods post to the same route and differ only in which provider flag they
    /// set to true; the other flags keep their default values.
    /// </summary>
    public async Task<MpkAppUser?> UnlinkGoogleAccount(CosmosDocumentLink documentLink, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new UnlinkSocialAccountRequest()
        {
            UserCosmosDocumentLink = documentLink,
            UserUId = userUId,
            Brand = mpkBrand,
            Google = true,
        };

        var response = await PostAsync<UnlinkSocialAccountResponse, UnlinkSocialAccountRequest>("shop/User/unlink-social-account", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }
    
    public async Task<MpkAppUser?> UnlinkAppleAccount(CosmosDocumentLink documentLink, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new UnlinkSocialAccountRequest()
        {
            UserCosmosDocumentLink = documentLink,
            UserUId = userUId,
            Brand = mpkBrand,
            Apple = true,
        };

        var response = await PostAsync<UnlinkSocialAccountResponse, UnlinkSocialAccountRequest>("shop/User/unlink-social-account", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }
    
    public async Task<MpkAppUser?> UnlinkFacebookAccount(CosmosDocumentLink documentLink, Guid userUId, MpkBrand mpkBrand)
    {
        var request = new UnlinkSocialAccountRequest()
        {
            UserCosmosDocumentLink = documentLink,
            UserUId = userUId,
            Brand = mpkBrand,
            Facebook = true,
        };

        var response = await PostAsync<UnlinkSocialAccountResponse, UnlinkSocialAccountRequest>("shop/User/unlink-social-account", request).ConfigureAwait(false);

        if (response == null) return null;

        return response.User;
    }
}
