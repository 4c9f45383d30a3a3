/*
 * Builds requests for two MauiApp shop endpoints and sends them through the inherited PostAsync,
 * which adds a Brand header and retries calls that time out. The handshake picks the app store
 * from the platform and device maker, and sets the authentication check from the client's URL
 * host. The sales channel call returns just the list from the response.
 */
using LorlaRa.Shared.Communication;
using LorlaRa.Shared.Interfaces;
using MelnoLia.CosmosDb.Model.Mpk;
using static MelnoLia.CosmosDb.Model.MelnoLia.MpkSolution;

namespace LorlaRa.Client.Services.Api;

public class MauiApiService : BaseApiService
{
    public MauiApiService(MpkClient mpkClient) : base(mpkClient)
    {
    }

    public async Task<MauiHandshakeResponse> MauiHandshake(string? userToken, string appVer,
        MpkBrand brand,
        string userLng,
        CancellationToken cancellationToken = default)
    {
        var request = new MauiHandshakeRequest
        {
            UserToken = userToken,
            Brand = brand,
            AppVersion = appVer,
            UserLanguage = userLng,
            IsDebug = false,
            ManufacturerShop = !OperatingSystem.IsIOS() && !OperatingSystem.IsMacCatalyst() && OperatingSystem.IsAndroid() ? GetAndroidManufacturerShop() : MobileAppVersion.ManufacturerShops.Globe
        };

        // Lowercasing lets any casing of the maker name match. A Huawei device maps to AppGallery,
        // any other Android device to GooglePlay, and iOS, Mac Catalyst and other platforms get
        // Globe.
        static MobileAppVersion.ManufacturerShops GetAndroidManufacturerShop()
        {
            if (OperatingSystem.IsAndroid())
            {
                var manufacturer = Microsoft.Maui.Devices.DeviceInfo.Manufacturer.ToLower();

                if (manufacturer == "huawei")
                {
                    return MobileAppVersion.ManufacturerShops.AppGallery;
                }

                return MobileAppVersion.ManufacturerShops.GooglePlay;
            }

            return MobileAppVersion.ManufacturerShops.Globe;
        }

        // useCloud is passed as PostAsync's checkAuthentication argument. It turns false only when
        // ClientUrl's host contains the gateway text, and a null ClientUrl leaves it true.
        bool useCloud = true;
        if (client.ClientUrl?.Host.Contains("mpkgateway.azurewebsites") ?? false)
        {
            useCloud = false;
        }

        return await PostAsync<MauiHandshakeResponse, MauiHandshakeRequest>("shop/MauiApp/handshake", request, useCloud);
    }

    public async Task<List<SalesChannelSearchListItem>?> GetSalesChannelSearchList(MpkBrand brand,
        bool extendList,
        bool debugMode = false,
        CancellationToken cancellationToken = default)
    {
        var request = new GetSalesChannelRequest()
        {
            DebugMode = debugMode,
            ExtendedList = extendList,
            Brand = brand
        };

        var response = await PostAsync<GetSalesChannelResponse, GetSalesChannelRequest>("shop/MauiApp/get-sales-channel-for-search", request);

        return response?.SearchSalesChannelList;
    }

}
