/*
 * Manages the signed-in user, the main layout reference and image resource links for the client
 * session. Every login, creation, reload and profile change ends by passing the user object
 * returned by `userApiService` to `UserInitialize`, which replaces the session `User`. The fields
 * `DateLastAuthorizationTokenRefresh` and `NativeAppUserAuthorizationToken` are shared between the
 * login methods and `UserUpdateAuthorizationToken`, which uses them to throttle token refreshes.
 * Layout helpers act only after `ReferenceSetLayout` has stored a `MainLayout`; before that they
 * do nothing. Resource lookups search the shop and shared dictionaries, fall back to the API, and
 * record misses in a 15-minute negative cache.
 */
#pragma warning disable CS4014

using Microsoft.AspNetCore.Components;
using MelnoLia.CosmosDb.Model.Auth;
using MelnoLia.CosmosDb.Model.MelnoLia;
using DorroLor.Communication;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Services.Api;
using LorlaRa.Client.Shared;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Shared.Communication;
using static LorlaRa.Shared.Communication.ChangeUserDefaultAddressRequest;

namespace LorlaRa.Client.Services
{
    public partial class SessionService
    {
        #region Method

        #region User

        /// <summary>
        /// Logs in with credentials. The shop number comes from the current `Shop` or, failing
        /// that, the registered base page. `rememberMe` selects the long or short token lifetime.
        /// When `withUserInitialize` is false, the raw response is returned and no session state
        /// changes, not even the refresh timestamp.
        /// </summary>
        public async Task<LoginResponse?> UserRegisteredLogin(string emailOrPhone, string password, bool rememberMe, bool withUserInitialize = true)
        {
            try
            {
                var loginResponse = await userApiService.Login(
                    emailOrPhone: emailOrPhone,
                    password: password,
                    shopNumber: Shop?.ShopNumber ?? ReferenceBasePage?.ShopNumber,
                    authorizationTokenTimeToLive: rememberMe ? UserApiService.AuthorizationTokenTimeToLiveLong : UserApiService.AuthorizationTokenTimeToLiveShort,
                    nativeAppAuthorizationToken: NativeAppUserAuthorizationToken,
                    mpkBrand: Brand);

                // A null response with initialization requested returns null. Without
                // initialization, the response is returned as is, even when it is null.
                if (withUserInitialize)
                {
                    if (loginResponse is not null)
                    {
                        // Initializes the session with the token the server just issued, not a
                        // token held by the client.
                        await UserInitialize(loginResponse.User, loginResponse.Authorization?.Token, rememberMe, false);

                        // Save last refresh date/time.
                        DateLastAuthorizationTokenRefresh = DateTime.UtcNow;

                        // Relies on `UserInitialize` having set `User`. If it did not, the null
                        // dereference is caught below, logged and rethrown.
                        Logger.LogConsole($"User logged: {User!.Email} (UId: {User.Uid})");
                        return loginResponse;
                    }
                    else
                        return null;
                }
                else
                    return loginResponse;
            }
            catch (Exception ex)
            {
                // The password is always logged as a mask. The exception is rethrown, so callers
                // still see the failure after it has been reported.
                PtMpkLogger.Create("Unexpected exception - login user by email/phone and password", this, nameof(UserRegisteredLogin))
                    .AddParams("EmailOrPhone", emailOrPhone)
                    .AddParams("Password", "***")
                    .AddParams("RememberMe", rememberMe.ToString())
                    .AddParams("WithUserInitialize", withUserInitialize.ToString())
                    .Send(null, ex, $"{nameof(SessionService)}.{nameof(UserRegisteredLogin)}");
                throw;
            }
        }

        /// <summary>
        /// Logs in with an existing authorization token. It first tries to learn the native app's
        /// own token, so the server can be told about it as a second token.
        /// </summary>
        public async Task<LoginResponse?> UserRegisteredLogin(string authorizationToken, bool rememberMe, bool withUserInitialize = true)
        {
            try
            {
                // Is user logged on native application ?
                if (string.IsNullOrEmpty(NativeAppUserAuthorizationToken))
                {
                    // The stored native token is only overwritten with a non-empty value, so a
                    // failed lookup never clears an earlier value.
                    var token = await GetNativeAppUserAuthorizationToken();
                    if (!string.IsNullOrEmpty(token))
                        NativeAppUserAuthorizationToken = token;
                }

                // Register user on server app
                var loginResponse = await userApiService.Login(authorizationToken,
                    Brand,
                    !string.IsNullOrEmpty(NativeAppUserAuthorizationToken) && !authorizationToken.Equals(NativeAppUserAuthorizationToken)
                        ? NativeAppUserAuthorizationToken : null);

                // Same result rules as the credential login: null when initialization is requested
                // and the server returns nothing, otherwise the raw response.
                if (withUserInitialize)
                {
                    if (loginResponse is not null)
                    {
                        // Initialize user
                        var userBeforeInitializeIsNull = User is null;
                        // Whether `User` was null is captured just before this call, because
                        // `UserInitialize` replaces `User`. The native app token is pushed only
                        // when this login starts the session, not when it replaces an existing
                        // user.
                        await UserInitialize(loginResponse.User, authorizationToken, rememberMe, false);

                        // Save last refresh date/time.
                        DateLastAuthorizationTokenRefresh = DateTime.UtcNow;

                        // If user isn't logged on native app
                        if (userBeforeInitializeIsNull)
                        {
                            // Update authorization token on native app
                            await UserUpdateAuthorizationToken(authorizationToken);
                        }

                        // The `User!` access assumes initialization produced a user. A null here
                        // is caught, logged and rethrown like any other failure.
                        Logger.LogConsole($"User logged: {User!.Email} (UId: {User.Uid})");
                        return loginResponse;
                    }
                    else
                        return null;
                }
                else
                    return loginResponse;
            }
            catch (Exception ex)
            {
                // The token is masked in the log. The exception is rethrown after reporting.
                PtMpkLogger.Create("Unexpected exception - login user authorization token", this, nameof(UserRegisteredLogin))
                    .AddParams("AuthorizationToken", "***")
                    .AddParams("RememberMe", rememberMe.ToString())
                    .AddParams("WithUserInitialize", withUserInitialize.ToString())
                    .Send(null, ex, $"{nameof(SessionService)}.{nameof(UserRegisteredLogin)}");
                throw;
            }
        }

        /// <summary>
        /// Logs in an anonymous user by its identifier. It returns false when the server returns
        /// nothing, and true after the session has been initialized with that user.
        /// </summary>
        public async Task<bool> UserTempLogin(Guid temporaryUserUId)
        {
            try
            {
                // Login user
                var loginResponse = await userApiService.Login(temporaryUserUId, Brand);
                if (loginResponse is not null)
                {
                    // Unlike the registered logins, this passes no token or remember-me flag and
                    // does not stamp the token refresh time.
                    await UserInitialize(loginResponse.User);
                    Logger.LogConsole("Temp user logged.");
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Failures are logged with the temporary identifier and rethrown.
                PtMpkLogger.Create("Unexpected exception - login temporary user", this, nameof(UserTempLogin))
                    .AddParams("TemporaryUserUId", temporaryUserUId.ToString())
                    .Send(null, ex, $"{nameof(SessionService)}.{nameof(UserTempLogin)}");
                throw;
            }
        }

        /// <summary>
        /// Logs in with a token from the native app. If the session had no user before this call,
        /// the token is sent back through `UserUpdateAuthorizationToken`.
        /// </summary>
        public async Task<bool> UserNativeAppLogin(string authorizationToken)
        {
            try
            {
                // Login user
                var loginResponse = await userApiService.Login(authorizationToken, Brand);

                // A null response returns false and leaves the current session user untouched.
                if (loginResponse is not null)
                {
                    // Captured before initialization, because `UserInitialize` overwrites `User`.
                    var userBeforeInitializeIsNull = User is null;
                    // This path does not set `DateLastAuthorizationTokenRefresh`. If the timestamp
                    // was never set, the later `UserUpdateAuthorizationToken` call passes its
                    // `MinValue` check and contacts the server.
                    await UserInitialize(loginResponse.User);

                    // If user isn't logged on native app
                    if (userBeforeInitializeIsNull)
                    {
                        // Update authorization token on native app
                        await UserUpdateAuthorizationToken(authorizationToken);
                    }

                    Logger.LogConsole("Native app user logged.");
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The token is masked in the log. The exception is rethrown.
                PtMpkLogger.Create("Unexpected exception - login native user by authorization token", this, nameof(UserNativeAppLogin))
                    .AddParams("AuthorizationToken", "***")
                    .Send(null, ex, $"{nameof(SessionService)}.{nameof(UserNativeAppLogin)}");
                throw;
            }
        }

        /// <summary>
        /// Asks the server to create an anonymous user for the given shop, then makes it the
        /// session user. It returns false when the server returns no user.
        /// </summary>
        public async Task<bool> UserTempCreate(string shopNumber)
        {
            try
            {
                // Create temporary user
                var user = await userApiService.CreateTemporaryUser(Brand, shopNumber);
                if (user is not null)
                {
                    await UserInitialize(user);
                    Logger.LogConsole($"Temp user created (UId: {User!.Uid})");
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The shop number is logged with the failure, which is then rethrown.
                PtMpkLogger.Create("Unexpected exception - create temporary user", this, nameof(UserTempCreate))
                    .AddParams("ShopNumber", shopNumber)
                    .Send(null, ex, $"{nameof(SessionService)}.{nameof(UserTempCreate)}");
                throw;
            }
        }

        /// <summary>
        /// Creates a user from native app profile data and makes it the session user. It uses the
        /// `brand` argument rather than the session `Brand`. There is no try/catch, so API
        /// exceptions reach the caller without being logged here.
        /// </summary>
        public async Task<bool> UserNativeAppCreate(string shopNumber, string token, string firstName, string lastName, string phone,
            string email, string address, string postCode, string city, string country, MpkBrand brand)
        {
            var createUserResponse = await userApiService.CreateNativeAppUser(brand, shopNumber, token,
                firstName, lastName, phone, email, address, postCode, city, country);
            if (createUserResponse is not null)
            {
                await UserInitialize(createUserResponse.User);
                Logger.LogConsole($"Native app user created (UId: {User!.Uid})");
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Asks the server to restore the native app user's default token, but only when a native
        /// token is stored. It does not clear `User` or the stored token.
        /// </summary>
        public async Task UserNativeAppLogout()
        {
            // Restore user on native app
            if (!string.IsNullOrEmpty(NativeAppUserAuthorizationToken))
                await userApiService.RestoreDefaultNativeAppUserAuthenticationToken(NativeAppUserAuthorizationToken);
        }

        /// <summary>
        /// Fetches a fresh copy of the current user by UId, Brand and document link. It returns
        /// false, keeping the current `User`, when there is no session user or the server returns
        /// null.
        /// </summary>
        public async Task<bool> UserReload()
        {
            if (User is not null)
            {
                // Get user by UId & Brand
                var user = await userApiService.GetUser(User.Uid, User.Brand, User.DocumentLink);
                if (user is not null)
                {
                    await UserInitialize(user);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Applies a user object returned by an update call. A null user returns false, which the
        /// address methods below treat as a failed update.
        /// </summary>
        public async Task<bool> UserChange(MpkAppUser? user)
        {
            if (user is not null)
            {
                await UserInitialize(user);
                return true;
            }

            return false;
        }

        #region User/Address

        /// <summary>
        /// All four address methods follow the same pattern: call the API, apply the returned user,
        /// and report failures through the layout's address error modal instead of throwing. If no
        /// layout is registered, failures only show up as a false return.
        /// </summary>
        public async Task<bool> UserAddressEdit(CustomerData customerData)
        {
            try
            {
                // `User!` and `DocumentLink!` assume a loaded user. If either is null, the
                // exception falls into the generic catch and shows the unexpected-error message.
                var user = await userApiService.UpdateUserAddress(User!.DocumentLink!, customerData, User.Uid, User.Brand);
                if (!await UserChange(user))
                {
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);
                    return false;
                }

                return true;
            }
            catch (MpkRestException exDorroLor)
            {
                // A concurrency-check error shows its own message and then reloads the user, so
                // the session holds the server's current copy before the next edit.
                if (exDorroLor.Code == ErrorCode.ConcurrencyCheck)
                {
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_ConcurrencyCheck);
                    // This runs inside a catch block, so any exception thrown by `UserReload`
                    // leaves this method instead of being turned into false.
                    await UserReload();
                }
                else
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);

                // Every `MpkRestException` returns false, whatever its code.
                return false;
            }
            catch (Exception)
            {
                // Any other exception shows the generic message and returns false.
                ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);
                return false;
            }
        }

        /// <summary>
        /// The API takes a list of addresses, so the single address is wrapped in a one-element
        /// list.
        /// </summary>
        public async Task<bool> UserAddressAdd(CustomerData customerData)
        {
            try
            {
                // Same null assumptions on `User` and `DocumentLink` as the edit method. A null
                // lands in the generic catch.
                var user = await userApiService.AddUserAddress(User!.DocumentLink!, new List<CustomerData>() { customerData }, User.Uid, User.Brand);
                if (!await UserChange(user))
                {
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);
                    return false;
                }

                return true;
            }
            catch (MpkRestException exDorroLor)
            {
                // Same handling as edit: the concurrency message plus a reload, or the generic
                // message for any other REST error code.
                if (exDorroLor.Code == ErrorCode.ConcurrencyCheck)
                {
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_ConcurrencyCheck);
                    // An exception from this reload escapes the catch block.
                    await UserReload();
                }
                else
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);

                return false;
            }
            catch (Exception)
            {
                ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);
                return false;
            }
        }

        /// <summary>
        /// The address to remove is identified only by `customerData.UId`. The other fields of
        /// `customerData` are not sent.
        /// </summary>
        public async Task<bool> UserAddressDelete(CustomerData customerData)
        {
            try
            {
                // The user returned by the delete call replaces the session user. A null return is
                // reported as an unexpected error.
                var user = await userApiService.DeleteUserAddress(User!.DocumentLink!, customerData.UId, User.Uid, User.Brand);
                if (!await UserChange(user))
                {
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);
                    return false;
                }

                return true;
            }
            catch (MpkRestException exDorroLor)
            {
                // A concurrency conflict triggers a reload. Other REST errors only show the
                // generic message.
                if (exDorroLor.Code == ErrorCode.ConcurrencyCheck)
                {
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_ConcurrencyCheck);
                    await UserReload();
                }
                else
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);

                return false;
            }
            catch (Exception)
            {
                ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);
                return false;
            }
        }

        /// <summary>
        /// Marks an address as the user's default for the given `addressType`, using the same error
        /// and reload rules as the other address methods.
        /// </summary>
        public async Task<bool> UserAddressDefaultSelect(CustomerData customerData, ChangeUserDefaultAddressRequest.AddressType addressType)
        {
            try
            {
                // The server returns the updated user, which becomes the session user through
                // `UserChange`.
                var user = await userApiService.ChangeUserDefaultAddress(User!.DocumentLink!, customerData, addressType, User.Uid, User.Brand);
                if (!await UserChange(user))
                {
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);
                    return false;
                }

                return true;
            }
            catch (MpkRestException exDorroLor)
            {
                // A concurrency conflict triggers a reload. Other REST errors only show the
                // generic message.
                if (exDorroLor.Code == ErrorCode.ConcurrencyCheck)
                {
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_ConcurrencyCheck);
                    await UserReload();
                }
                else
                    ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);

                return false;
            }
            catch (Exception)
            {
                ReferenceMainLayout?.ModalUserAddressErrorShow(Lng.CommonApp.ModalUserAddress_ErrorUpdate_Title, Lng.CommonApp.ModalUserAddress_ErrorUpdate_UnexpectedException);
                return false;
            }
        }

        #endregion // User/Address

        /// <summary>
        /// Returns false with no user. It returns true without a server call when the default shop
        /// already equals `shopNumber`. Otherwise it applies the user the server returns.
        /// </summary>
        public async Task<bool> UserUpdateDefaultShop(string shopNumber)
        {
            if (User is null)
                return false;

            // Update user default shop number
            if (User.DefaultShopNumber == shopNumber)
                return true;

            // A null return from the server leaves `User` unchanged and yields false.
            var user = await userApiService.UpdateUserDefaultShop(User.Uid, shopNumber, User.Brand, User.DocumentLink);
            if (user is not null)
            {
                await UserInitialize(user);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Skips the server call only when the shop already has an entry and its current order
        /// matches. For example, a saved order X with X passed returns true at once, and a saved
        /// null order with null passed also matches. A shop with no entry always goes to the
        /// server.
        /// </summary>
        public async Task<bool> UserUpdateCurrentOrder(string shopNumber, Guid? currentOrderUId)
        {
            if (User is null)
                return false;

            // Shop saved not found or current order are same
            User.ShopsData.TryGetValue(shopNumber, out var shopData);
            // `TryGetValue` leaves `shopData` null when the shop is missing, which forces the
            // update path.
            if (shopData is not null && shopData.CurrentOrderUid == currentOrderUId)
                return true;

            // Update user current order
            var user = await userApiService.UpdateUserCurrentOrder(User.Uid, currentOrderUId, shopNumber, User.Brand, User.DocumentLink);
            if (user is not null)
            {
                await UserInitialize(user);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Refreshes the server-side token lifetime at most once per interval. The interval is 9999
        /// minutes for unregistered users, 60 for remember-me, and 5 otherwise. It returns true
        /// when nothing was due or there was no token, and false only when an exception occurs.
        /// </summary>
        public async Task<bool> UserUpdateAuthorizationToken(string? token = null)
        {
            try
            {
                if (User is not null)
                {
                    // With no explicit token, the stored registered-user token is used. An empty
                    // result skips the refresh but still returns true.
                    var authorizationToken = token ?? await GetRegisteredUserAuthorizationToken();
                    if (!string.IsNullOrEmpty(authorizationToken))
                    {
                        // Check refresh time is elapsed
                        var isNotRegisteredUser = User?.IsNotRegisteredUser ?? true;
                        // A missing remember-me status counts as false, which gives the 5-minute
                        // interval and the short lifetime.
                        var rememberMe = (await GetRegisteredUserRememberMeStatus()) ?? false;
                        // `MinValue` means never refreshed, so the refresh always runs. For
                        // example, a registered user without remember-me refreshed at 10:00: a
                        // call at 10:04 is skipped, and a call at 10:06 refreshes. The timestamp
                        // is written before the server call, so a failed call also starts a new
                        // interval.
                        if (DateLastAuthorizationTokenRefresh == DateTime.MinValue || DateTime.UtcNow > DateLastAuthorizationTokenRefresh.AddMinutes(isNotRegisteredUser ? 9999 : rememberMe ? 60 : 5))
                        {
                            // Save last refresh date/time.
                            DateLastAuthorizationTokenRefresh = DateTime.UtcNow;

                            // The lifetime matches the throttle case: long or short for registered
                            // users, and the native app lifetime for unregistered ones.
                            return await userApiService.UpdateUserAuthorizationToken(authorizationToken, 
                                !isNotRegisteredUser
                                    ? rememberMe ? UserApiService.AuthorizationTokenTimeToLiveLong : UserApiService.AuthorizationTokenTimeToLiveShort
                                    : UserApiService.AuthorizationTokenTimeToLiveNativeApp);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Failures are logged with the token masked and reported as false, not rethrown.
                PtMpkLogger.Create("Unexpected exception - update authorization token", this, nameof(UserUpdateAuthorizationToken))
                    .AddParams("Token", "***")
                    .Send(null, ex, $"{nameof(SessionService)}.{nameof(UserUpdateAuthorizationToken)}");
                return false;
            }
        }

        /// <summary>
        /// Deletes a temporary user on the server, then removes its stored identifier. Because both
        /// calls share the try block, the identifier is kept if the delete fails. All exceptions
        /// are discarded.
        /// </summary>
        public async Task UserDeleteTemp(MpkAppUser user)
        {
            try
            {
                await userApiService.DeleteUserTemp(user.Uid, user.Brand);
                await RemoveTemporaryUserUId();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Drops the in-memory user first, then awaits removal of all stored user data.
        /// </summary>
        public async Task UserClear()
        {
            User = null;
            await RemoveAllUserData();
        }

        #endregion // User

        #region Layout

        /// <summary>
        /// Stores the current page. The page type is only replaced when route data is supplied, so
        /// a null keeps the previous type.
        /// </summary>
        public void ReferenceSetBasePage(BasePage basePage, RouteData? routeData)
        {
            ReferenceBasePage = basePage;

            if (routeData is not null)
                ReferenceBasePageType = routeData.PageType;
        }

        /// <summary>
        /// Updates only the page type, and only when route data is present.
        /// </summary>
        public void ReferenceSetBasePageType(RouteData? routeData)
        {
            if (routeData is not null)
                ReferenceBasePageType = routeData.PageType;
        }

        /// <summary>
        /// Layout helpers below do nothing until this has stored the main layout.
        /// </summary>
        public void ReferenceSetLayout(MainLayout mainLayout)
        {
            ReferenceMainLayout = mainLayout;
        }

        /// <summary>
        /// Restores the four header flags to their defaults, then triggers a single synchronous
        /// refresh.
        /// </summary>
        public void LayoutSetDefaultValue()
        {
            if (ReferenceMainLayout is not null)
            {
                ReferenceMainLayout.DisplayTop = true;
                ReferenceMainLayout.DisableAccountIcon = false;
                ReferenceMainLayout.DisableBasketButton = false;
                ReferenceMainLayout.EnabledGoBack = false;

                ReferenceMainLayout.Refresh();
            }
        }

        /// <summary>
        /// Same reset as `LayoutSetDefaultValue`, but awaits the layout's asynchronous refresh.
        /// </summary>
        public async Task LayoutSetDefaultValueAsync()
        {
            if (ReferenceMainLayout is not null)
            {
                ReferenceMainLayout.DisplayTop = true;
                ReferenceMainLayout.DisableAccountIcon = false;
                ReferenceMainLayout.DisableBasketButton = false;
                ReferenceMainLayout.EnabledGoBack = false;

                await ReferenceMainLayout.RefreshAsync();
            }
        }

        /// <summary>
        /// Does nothing when no layout is registered.
        /// </summary>
        public void LayoutRefresh()
        {
            if (ReferenceMainLayout is not null)
                ReferenceMainLayout.Refresh();
        }

        /// <summary>
        /// Awaits the layout's asynchronous refresh when a layout is registered.
        /// </summary>
        public async Task LayoutRefreshAsync()
        {
            if (ReferenceMainLayout is not null)
                await ReferenceMainLayout.RefreshAsync();
        }

        /// <summary>
        /// A null callback clears the layout's go-back handler. No refresh is triggered.
        /// </summary>
        public void LayoutSetOnGoBackEvent(EventCallback? callback)
        {
            if (ReferenceMainLayout is not null)
                ReferenceMainLayout.OnGoBack = callback;
        }

        /// <summary>
        /// Refreshes only when the flag actually changes, which avoids redundant re-renders on
        /// repeated calls with the same value.
        /// </summary>
        public void LayoutDisableAccountIcon(bool value)
        {
            if (ReferenceMainLayout is not null && ReferenceMainLayout.DisableAccountIcon != value)
            {
                ReferenceMainLayout.DisableAccountIcon = value;
                ReferenceMainLayout.Refresh();
            }
        }

        /// <summary>
        /// Same change-only rule for the basket button flag.
        /// </summary>
        public void LayoutDisableBasketButton(bool value)
        {
            if (ReferenceMainLayout is not null && ReferenceMainLayout.DisableBasketButton != value)
            {
                ReferenceMainLayout.DisableBasketButton = value;
                ReferenceMainLayout.Refresh();
            }
        }

        /// <summary>
        /// Same change-only rule for the go-back flag.
        /// </summary>
        public void LayoutEnableGoBack(bool value)
        {
            if (ReferenceMainLayout is not null && ReferenceMainLayout.EnabledGoBack != value)
            {
                ReferenceMainLayout.EnabledGoBack = value;
                ReferenceMainLayout.Refresh();
            }
        }

        #endregion // Layout

        #region Resources

        /// <summary>
        /// Drops the shared resource dictionary reference.
        /// </summary>
        public void SharedResourcesClear()
        {
            SharedResources = null;
        }

        /// <summary>
        /// Resolves a resource link to its original name without extension. It checks shared
        /// resources first, then shop resources, which is the reverse of `GetLinkAsync`. It never
        /// queries the API and returns an empty string when nothing is found.
        /// </summary>
        public string GetFileName(ResourceLink? resourceLink)
        {
            if (resourceLink is null)
                return string.Empty;

            MpkResource? mpkResource = null;

            // Get linked picture from shared resources
            if (mpkResource is null)
            {
                // `mpkResource` is always null at this point, so the shared dictionary is always
                // consulted.
                SharedResources.TryGetValue(resourceLink.ResourceUId, out mpkResource);

                // Shared not found, search in shop resources
                if (mpkResource is null)
                    ShopResources.TryGetValue(resourceLink.ResourceUId, out mpkResource);
            }

            // No picture found
            if (mpkResource is null)
                return string.Empty;

            // The `!` is redundant after the null check above.
            return mpkResource!.OriginalNameWithoutExtension;
        }

        /// <summary>
        /// Builds an image URL for a resource link. It looks in the shop dictionary, then the
        /// shared one, then the API. When nothing is found, it returns either the not-found image
        /// or an empty string when `allowEmpty` is true.
        /// </summary>
        public async Task<string> GetLinkAsync(ResourceLink? resourceLink, ResourceSize resourceSize, bool allowEmpty = false)
        {
            if (resourceLink is null)
            {
                if (allowEmpty)
                    return string.Empty;
                else
                    return AppEnvironment.ImageNoFound;
            }

            // Starts null, so every branch below runs on each call.
            MpkResource? mpkResource = null;

            // Get linked picture from shop resources (picture device column)
            if (mpkResource is null)
            {
                if (mpkResource is null)
                    ShopResources.TryGetValue(resourceLink.ResourceUId, out mpkResource);

                // Shop no found, search in shared resource
                if (mpkResource is null)
                    SharedResources.TryGetValue(resourceLink.ResourceUId, out mpkResource);

                // API lookups are rate-limited per resource by `CacheListResourcesNotFound`, which
                // records when a lookup last came back empty.
                if (mpkResource is null)
                {
                    // A `MpkRestException` is swallowed silently and other exceptions are only
                    // logged, so every failure ends in the not-found result.
                    try
                    {
                        // Not found, try to query API
                        var canExtractApi = CacheListResourcesNotFound.TryGetValue(resourceLink.ResourceUId, out DateTime dateTimeSaved);
                        // A cached miss is retried only after 15 minutes. For example, a miss at
                        // 12:00 followed by a call at 12:10 returns the fallback without a query,
                        // while a call at 12:16 queries and re-stamps 12:16 whatever the result.
                        if (canExtractApi && dateTimeSaved.AddMinutes(15) <= DateTime.Now)
                        {
                            // Extract infos
                            mpkResource = await resourceApiService.GetResourceAsync(resourceLink.ResourceUId);

                            // Update cache time saved
                            CacheListResourcesNotFound[resourceLink.ResourceUId] = DateTime.Now;
                        }
                        else if (!canExtractApi)
                        {
                            // Extract infos
                            mpkResource = await resourceApiService.GetResourceAsync(resourceLink.ResourceUId);
                            // Only a miss is recorded. `TryAdd` keeps an existing timestamp.
                            if (mpkResource is null)
                                CacheListResourcesNotFound.TryAdd(resourceLink.ResourceUId, DateTime.Now);
                        }

                        // A fetched resource is stored in the shop dictionary when it belongs to
                        // the current shop, and otherwise in the shared one, so later calls find
                        // it without the API.
                        if (mpkResource is not null)
                        {
                            if (mpkResource!.ShopNumber == Shop?.ShopNumber)
                                ShopResources.TryAdd(mpkResource.Uid, mpkResource);
                            else
                                SharedResources.TryAdd(mpkResource.Uid, mpkResource);
                        }
                    }
                    catch (MpkRestException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged to the console only. The method then falls through to
                        // the not-found result.
                        Logger.ErrorConsole(ex, "ResourceExtractHelper.Refresh throw an unexpected exception.");
                    }
                }
            }
                
            // No picture found
            if (mpkResource is null)
            {
                // Same fallback as for a null link: an empty string or the not-found image.
                if (allowEmpty)
                    return string.Empty;
                else
                    return AppEnvironment.ImageNoFound;
            }

            // Define url picture
            var resourceFile = mpkResource.GetFile(resourceSize);
            // The URL is storage path, file name and a timestamp query. For example, path "p",
            // file "a.jpg" and timestamp 7 give "p/a.jpg?7", so a changed timestamp yields a
            // different URL.
            return $"{mpkResource.StoragePath}/{resourceFile.StorageFileName}?{mpkResource.Timestamp}";
        }

        /// <summary>
        /// Synchronous variant for a resource that is already resolved. It does no lookup and
        /// builds the URL in the same format as `GetLinkAsync`.
        /// </summary>
        public string GetLink(MpkResource? mpkResource, ResourceSize resourceSize, bool allowEmpty = false)
        {
            // No picture found
            if (mpkResource is null)
            {
                if (allowEmpty)
                    return string.Empty;
                else
                    return AppEnvironment.ImageNoFound;
            }

            // Define url picture
            var resourceFile = mpkResource.GetFile(resourceSize);
            return $"{mpkResource.StoragePath}/{resourceFile.StorageFileName}?{mpkResource.Timestamp}";
        }

        #endregion // Resources

        #endregion // Method
    }
}
