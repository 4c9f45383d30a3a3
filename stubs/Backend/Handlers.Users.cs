// Stand-in for the app's server: user routes. Temporary users and native-app users (keyed by the
// installation's token) have no password; registered users log in by e-mail or phone and the
// password hash the client computes, and get a login token.
using DorroLor.Communication;
using LorlaRa.Shared.Communication;
using MelnoLia.CosmosDb.Model.Auth;
using MelnoLia.CosmosDb.Model.Mpk;

namespace Backend;

public sealed partial class Handlers
{
    private static readonly TimeSpan ShortLogin = TimeSpan.FromHours(3);

    private MpkAppUser User(Guid uid, MpkBrand? brand)
    {
        var user = state.User(uid);
        return brand == null || user.Brand == brand ? user : throw ApiError.NotFound;
    }

    /// <summary>
    /// Applies a change to a user and gives the user a new ETag.
    /// </summary>
    private MpkAppUser Change(Guid uid, MpkBrand? brand, Action<MpkAppUser> change)
    {
        var user = User(uid, brand);
        change(user);
        return BackendState.Touch(user);
    }

    private static MpkAppUserShopData ShopData(MpkAppUser user, string shopNumber)
    {
        if (!user.ShopsData.TryGetValue(shopNumber, out var data))
            user.ShopsData[shopNumber] = data = new MpkAppUserShopData { ShopNumber = shopNumber };
        return data;
    }

    /// <summary>
    /// Points an installation's app token at the user who signed in on it; signing out points it
    /// back at the installation's own user.
    /// </summary>
    private void LinkAppToken(string appToken, MpkAppUser user)
    {
        if (state.LoginOf(appToken) is { Auth.LorlaRaDefaultAppUser: not null } login && login.Auth.UserUid != user.Uid)
        {
            login.Auth.UserUid = user.Uid;
            BackendState.Touch(login.Auth);
        }
    }

    /// <summary>
    /// The mode is the group of fields that is set: a temporary user's id, a login token, or
    /// e-mail/phone with the password hash. No match is 404.
    /// </summary>
    private object Login(LoginRequest r, Call _)
    {
        MpkAppUser user;
        BackendState.Login login = null;
        if (r.TemporaryUserUId is { } temporaryUid)
            user = state.Users.GetValueOrDefault(temporaryUid) is { IsTempUser: true } temporary ? temporary : throw ApiError.NotFound;
        else if (!string.IsNullOrEmpty(r.AuthorizationToken))
        {
            login = state.LoginOf(r.AuthorizationToken) is { Auth.Action: UserAuthType.AutoLogin } found ? found : throw ApiError.NotFound;
            user = state.User(login.Auth.UserUid);
        }
        else
        {
            user = state.Registered(r.MpkBrand, r.StandardUserEmailOrPhone);
            if (user == null || string.IsNullOrEmpty(user.PasswordHash) || user.PasswordHash != r.StandardUserPasswordHash) throw ApiError.NotFound;
            login = state.AddLogin(user, r.StandardUserTokenTimeToLive ?? ShortLogin);
            login.Auth.ShopNumber = r.StandardShopNumber;
        }

        if (user.Brand != r.MpkBrand) throw ApiError.NotFound;
        LinkAppToken(r.NativeAppAuthorizationToken, user);
        return new LoginResponse { User = user, Authorization = login?.Auth };
    }

    private object CreateTempUser(CreateTempUserRequest r, Call _) =>
        new CreateTempUserResponse(state.AddUser(r.MpkBrand, u => { u.IsTempUser = true; u.DefaultShopNumber = r.DefaultShopNumber ?? string.Empty; }));

    /// <summary>
    /// The installation's own user, keyed by its token; the person's data, when given, becomes its
    /// contact address.
    /// </summary>
    private object CreateNativeAppUser(CreateNativeAppUserRequest r, Call _)
    {
        if (string.IsNullOrEmpty(r.Token)) throw ApiError.BadRequest("no token");
        if (state.LoginOf(r.Token) != null) throw ApiError.Fail(ErrorCode.DataAlreadyExists, "This app token already has a user.");
        var user = state.AddUser(r.MpkBrand, u =>
        {
            u.IsNativeAppUser = true;
            u.DefaultShopNumber = r.ShopNumber ?? string.Empty;
            var address = new CustomerData { FirstName = r.FirstName, LastName = r.LastName, Phone = r.Phone, Email = r.Email, Address = r.Address, PostCode = r.PostCode, City = r.City, CountryIsoCode = r.Country };
            if (new[] { r.FirstName, r.LastName, r.Phone, r.Email, r.Address, r.PostCode, r.City, r.Country }.Any(v => !string.IsNullOrWhiteSpace(v)))
            {
                u.Addresses.Add(address);
                u.AddressContactDefaultUid = address.UId;
            }
        });
        return new CreateNativeAppUserResponse(user) { Authorization = AppLogin(user, r.Token, r.TimeToLive, r.ShopNumber).Auth };
    }

    private BackendState.Login AppLogin(MpkAppUser user, string token, TimeSpan lifetime, string shopNumber)
    {
        var login = state.AddLogin(user, lifetime > TimeSpan.Zero ? lifetime : TimeSpan.FromDays(1825), token: token);
        login.Auth.LorlaRaDefaultAppUser = user.Uid;
        login.Auth.ShopNumber = shopNumber;
        return login;
    }

    /// <summary>
    /// Registers the session's user (see BackendState.Register) with a password and a login token.
    /// </summary>
    private object CreateUserByNotRegistered(CreateUserByNotRegisteredRequest r, Call _)
    {
        var user = User(r.TempUserUId, r.MpkBrand);
        if (!user.IsNotRegisteredUser) throw ApiError.Fail(ErrorCode.DataAlreadyExists, "The user is registered already.");
        if (string.IsNullOrWhiteSpace(r.Email) || string.IsNullOrEmpty(r.PasswordHash)) throw ApiError.BadRequest("e-mail and password are needed");
        if (state.Registered(r.MpkBrand, r.Email) != null || state.Registered(r.MpkBrand, r.PhoneNumber) != null)
            throw ApiError.Fail(ErrorCode.DataAlreadyExists, "A user with this e-mail or phone exists.");

        var now = DateTimeOffset.UtcNow;
        state.Register(user, r.Email);
        user.Phone = r.PhoneNumber;
        SetPassword(user, r.PasswordHash);
        if (r.CustomerData != null) PutAddress(user, r.CustomerData);
        user.AddressContactDefaultUid ??= user.Addresses.FirstOrDefault()?.UId;
        user.ConsentSystem = new() { TermsAndConditionsAcceptationDate = now, PrivacyPolicyAcceptationDate = now, NewsletterAcceptationDate = r.ConsentToNewsletter ? now : null };
        BackendState.Touch(user);

        var login = state.AddLogin(user, r.TokenTimeToLive > TimeSpan.Zero ? r.TokenTimeToLive : TimeSpan.FromDays(30));
        LinkAppToken(r.AuthorizationToken, user);
        return new CreateUserByNotRegisteredResponse(user) { AuthenticationToken = login.Auth.Token };
    }

    private object UpdateAuthorizationToken(UpdateUserAuthenticationTokenRequest r, Call _)
    {
        var login = state.LoginOf(r.AuthenticationToken) ?? throw ApiError.NotFound;
        login.Expires = DateTimeOffset.UtcNow + (r.TokenTimeToLive > TimeSpan.Zero ? r.TokenTimeToLive : ShortLogin);
        return new UpdateUserAuthenticationTokenResponse(true);
    }

    private object RestoreNativeAppToken(RestoreDefaultNativeAppUserAuthenticationTokenRequest r, Call _)
    {
        var login = state.LoginOf(r.AuthenticationToken) is { Auth.LorlaRaDefaultAppUser: not null } found ? found : throw ApiError.NotFound;
        login.Auth.UserUid = login.Auth.LorlaRaDefaultAppUser.Value;
        BackendState.Touch(login.Auth);
        return new RestoreDefaultNativeAppUserAuthenticationTokenResponse(true);
    }

    private object UpdateShopData(UpdateUserShopDataRequest r, Call _) => new UpdateUserShopDataResponse
    {
        User = Change(r.UserUid, r.Brand, u =>
        {
            var data = r.ShopData ?? throw ApiError.BadRequest("no shop data");
            data.ShopNumber ??= r.ShopNumber;
            u.ShopsData[r.ShopNumber] = data;
        }),
    };

    private object UpdateShopConsents(UpdateUserShopConsentRequest r, Call _) => new UpdateUserShopConsentResponse
    {
        User = Change(r.UserUid, r.Brand, u =>
        {
            foreach (var (shopNumber, consent) in r.ShopsData ?? [])
                ShopData(u, shopNumber).NewsletterAcceptationDate = consent?.NewsletterAcceptationDate;
        }),
    };

    private static void PutAddress(MpkAppUser user, CustomerData address)
    {
        if (address == null) throw ApiError.BadRequest("no address");
        var index = user.Addresses.FindIndex(a => a.UId == address.UId);
        if (index >= 0) user.Addresses[index] = address;
        else user.Addresses.Add(address);
    }

    private object AddAddresses(AddUserAddressRequest r, Call _) => new AddUserAddressResponse
    {
        User = Change(r.UserUid, r.Brand, u =>
        {
            foreach (var address in r.Addresses ?? []) PutAddress(u, address);
            if (r.AddressContactDefaultUid != null) u.AddressContactDefaultUid = r.AddressContactDefaultUid;
            if (r.AddressDeliveryDefaultUid != null) u.AddressDeliveryDefaultUid = r.AddressDeliveryDefaultUid;
            u.AddressContactDefaultUid ??= u.Addresses.FirstOrDefault()?.UId;
        }),
    };

    private object DeleteAddress(DeleteUserAddressRequest r, Call _) => new DeleteUserAddressResponse
    {
        User = Change(r.UserUid, r.Brand, u =>
        {
            if (u.Addresses.RemoveAll(a => a.UId == r.AddressUId) == 0) throw ApiError.NotFound;
            if (u.AddressContactDefaultUid == r.AddressUId) u.AddressContactDefaultUid = u.Addresses.FirstOrDefault()?.UId;
            if (u.AddressDeliveryDefaultUid == r.AddressUId) u.AddressDeliveryDefaultUid = null;
        }),
    };

    private object ChangeDefaultAddress(ChangeUserDefaultAddressRequest r, Call _) => new ChangeUserDefaultAddressResponse
    {
        IsSuccess = true,
        User = Change(r.UserUid, r.Brand, u =>
        {
            if (u.Addresses.All(a => a.UId != r.AddressUId)) throw ApiError.NotFound;
            if (r.Type == ChangeUserDefaultAddressRequest.AddressType.Contact) u.AddressContactDefaultUid = r.AddressUId;
            else u.AddressDeliveryDefaultUid = r.AddressUId;
        }),
    };

    private void SetEmail(MpkAppUser user, string email)
    {
        if (string.IsNullOrWhiteSpace(email) || !email.Contains('@')) throw ApiError.BadRequest("no e-mail");
        if (state.Registered(user.Brand, email) is { } other && other.Uid != user.Uid) throw ApiError.Fail(ErrorCode.EmailExists, "Another user has this e-mail.");
        user.Email = email;
    }

    private void SetPhone(MpkAppUser user, string phone)
    {
        if (state.Registered(user.Brand, phone) is { } other && other.Uid != user.Uid) throw ApiError.Fail(ErrorCode.PhoneExists, "Another user has this phone.");
        user.Phone = phone;
    }

    private static void SetPassword(MpkAppUser user, string passwordHash)
    {
        if (string.IsNullOrEmpty(passwordHash)) throw ApiError.BadRequest("no password");
        user.PasswordHash = passwordHash;
        user.DatePasswordLastChange = DateTimeOffset.UtcNow;
    }

    /// <summary>
    /// The reset link would go out by e-mail; here it goes to the outbox, shown on the console.
    /// </summary>
    private object CreatePasswordResetToken(CreatePasswordResetTokenRequest r, Call _)
    {
        var user = state.Registered(r.Brand, r.Email);
        if (user == null) return new CreatePasswordResetTokenResponse(false);
        var login = state.AddLogin(user, TimeSpan.FromDays(1), UserAuthType.PasswordReset);
        login.Auth.ShopNumber = r.ShopNumber;
        state.Send(user.Email, "Password reset", $"{(string.IsNullOrEmpty(r.ShopNumber) ? "" : r.ShopNumber + "/")}user/sign-in?token-reset={login.Auth.Token}");
        return new CreatePasswordResetTokenResponse(true);
    }

    private BackendState.Login ResetLogin(string token) => state.LoginOf(token) is { Auth.Action: UserAuthType.PasswordReset } login ? login : null;

    private object UpdatePasswordByResetToken(UpdateUserPasswordByResetTokenRequest r, Call _)
    {
        var login = ResetLogin(r.PasswordResetToken) ?? throw ApiError.NotFound;
        Change(login.Auth.UserUid, r.Brand, u => SetPassword(u, r.PasswordHash));
        state.Logins.Remove(r.PasswordResetToken);
        return new UpdateUserPasswordByResetTokenResponse();
    }

    private object DeleteTempUser(DeleteUserTempRequest r, Call _)
    {
        if (!state.Users.TryGetValue(r.UserUId, out var user)) return new DeleteUserTempResponse();
        if (!user.IsTempUser) return new DeleteUserTempResponse { IsNotTempUser = true };
        state.Users.Remove(user.Uid);
        return new DeleteUserTempResponse { Status = true };
    }

    /// <summary>
    /// Removes the user and its logins; an app token signed in as this user falls back to its own.
    /// </summary>
    private object DeleteUser(DeleteUserRequest r, Call _)
    {
        var user = User(r.UserUId, r.Brand);
        state.Users.Remove(user.Uid);
        foreach (var (token, login) in state.Logins.ToList())
        {
            if (login.Auth.LorlaRaDefaultAppUser is { } own && own != user.Uid && login.Auth.UserUid == user.Uid) login.Auth.UserUid = own;
            else if (login.Auth.UserUid == user.Uid || login.Auth.LorlaRaDefaultAppUser == user.Uid) state.Logins.Remove(token);
        }
        return new DeleteUserResponse { Status = true };
    }

    private object UnlinkSocialAccount(UnlinkSocialAccountRequest r, Call _) => new UnlinkSocialAccountResponse
    {
        User = Change(r.UserUId, r.Brand, u =>
        {
            var now = DateTimeOffset.UtcNow;
            if (r.Google == true) (u.GoogleId, u.GooglePictureUrl, u.DateGoogleUnlinked) = (null, null, now);
            if (r.Facebook == true) (u.FacebookId, u.FacebookPictureUrl, u.DateFacebookUnlinked) = (null, null, now);
            if (r.Apple == true) (u.AppleId, u.ApplePictureUrl, u.DateAppleUnlinked) = (null, null, now);
        }),
    };

    /// <summary>
    /// The provider's sign-in page is a page of this server (see Pages).
    /// </summary>
    private static string SocialUrl(Call c, string provider, Guid userUid, string shopNumber) =>
        $"{c.BaseUrl}social/{provider}?user={userUid}&shop={Uri.EscapeDataString(shopNumber ?? string.Empty)}";
}
