using System.Collections.Specialized;
using DorroLor.Communication;

namespace LorlaRa.Client.Services.Api;

public class MpkClient : BaseAlvarixClient
{
#if DEBUG || BASEURLLOCALHOST
    public static string HttpClientServer = "https://localhost:7225/";
#else
    public static string HttpClientServer = MelnoLia.Common.CommonAddresses.UrlMpkGateway.ToString();
#endif

    private const string Key = "<client-key>";
    public EventHandler<string> ServerServicePublishTokenChange { get; set; }

    public MpkClient() : base(new HttpClient() { BaseAddress = new (HttpClientServer) }, Key, 3)
    {
        HttpClient.BaseAddress = new Uri(HttpClient.BaseAddress, "/api/");
        HttpClient.DefaultRequestHeaders.TryAddWithoutValidation("Platform", AppEnvironment.UserAgent.AppType.ToString() );
        HttpClient.DefaultRequestHeaders.TryAddWithoutValidation("AppVersion", AppEnvironment.AppVersion);
        SetAuthorizationRoute("hub/authorize/v2/create");
    }

    public void ReplaceHttpClientBaseAddress(string newAddress)
    {
        if (HttpClient.BaseAddress != null
            && HttpClient.BaseAddress.ToString().Contains(newAddress))
        {
            return;
        }

        HttpClient.Dispose();
        var tmpHttpClient = new HttpClient() { BaseAddress = new Uri(newAddress) };
        HttpClient = CreateClient(tmpHttpClient);
        HttpClient.BaseAddress = new Uri(HttpClient.BaseAddress, "/api/");
        HttpClient.DefaultRequestHeaders.TryAddWithoutValidation("Platform", AppEnvironment.UserAgent.AppType.ToString());
        HttpClient.DefaultRequestHeaders.TryAddWithoutValidation("AppVersion", AppEnvironment.AppVersion);
        SetAuthorizationRoute("hub/authorize/v2/create");
    }

    public override void Log(string message)
    {
        if (AppEnvironment.IsDebug())
        {
            Helpers.Logger.LogConsole(message);
        }
        else
        {
            if (SessionService.IsBetaDomain)
            {
                Helpers.Logger.LogConsole(message);
            }
            else
            {
                if (SessionService.IsDebugMode)
                {
                    Helpers.Logger.LogConsole(message);
                }
            }
        }
    }
}

public abstract class BaseApiService
{
    public MpkClient client { get; private set; }
    private static int TimeoutMaxAttempts = 2;

    protected BaseApiService(MpkClient mpkClient)
    {
        client = mpkClient;
    }

    private void UpdateServerServicePublishToken(string publishTime)
    {
        if (client.ServerServicePublishTokenChange != null)
        {
            client.ServerServicePublishTokenChange(null, publishTime);
        }
    }

    protected async Task<TRes> PostAsync<TRes, TReq>(string uri, TReq request, bool checkAuthentication = true, CancellationToken cancellationToken = default, int attempts = 0,
        TimeSpan? timeout = null)
        where TRes : BaseResponse, new()
        where TReq : BaseRequest, new()
    {
        var additionalHeaders = new NameValueCollection();
        try
        {
            additionalHeaders.Add("Brand", AppEnvironment.Brand.ToString());
        }
        catch (Exception)
        {
        }        

        try
        {
            return await client.PostAsync<TRes, TReq>(uri, request, UpdateServerServicePublishToken, checkAuthentication,
                cancellationToken, true, additionalHeaders, timeout);
        }
        catch (Exception ex)
        {

            if (ex is TimeoutException)
            {
                if (attempts < TimeoutMaxAttempts)
                {
                    attempts++;
                    return await PostAsync<TRes, TReq>(uri, request,checkAuthentication, cancellationToken, attempts, timeout);
                }
            }

            throw;
        }
    }
}
