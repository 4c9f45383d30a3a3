using Android.Webkit;
using CommunityToolkit.Maui;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.LifecycleEvents;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using ZXing.Net.Maui.Controls;

namespace LorlaRa.Client;

public static class MauiProgram
{
    /// <summary>
    /// Raised on every Android resume with a null sender and null args, so subscribers must not
    /// read either.
    /// </summary>
    public static EventHandler? OnResume { get; set; }



    public static MauiApp CreateMauiApp()
    {
        var builder = Microsoft.Maui.Hosting.MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseBarcodeReader()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
            })
            .ConfigureLifecycleEvents(events =>
            {
                // AddAndroid is used again further down. Both registrations stay in effect, since
                // each adds handlers rather than replacing them.
                events.AddAndroid(android => android
                    .OnResume((activity) =>
                        {
                            OnResume?.Invoke(null, null);
                        })
                );
            })
            ;
        builder.Services.AddMauiBlazorWebView();
        
        AppTuning.ConfigureService(builder.Services);
        // PtSvg reads its SVG files from the app's wwwroot folder on disk.
        MelnoLia.BlazorComponents.Helpers.SvgHelper.InitPathRoot(Path.Combine(AppContext.BaseDirectory, "wwwroot"));
        
        // This is set before any service is resolved, so readers of AppEnvironment.GetServerUrl
        // see the client's server address.
        AppEnvironment.GetServerUrl = MpkClient.HttpClientServer;

        try
        {
            // The mapper is static, so this customization applies to every WebView handler the app
            // creates, not only this page's.
#if ANDROID
            WebViewHandler.Mapper.AppendToMapping("MyCustomization", (handler, view) =>
            {
                handler.PlatformView.Settings.SetGeolocationEnabled(true);
                handler.PlatformView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
                handler.PlatformView.Settings.JavaScriptEnabled = true;
                handler.PlatformView.SetWebChromeClient(new MyWebChromeClient());
            });
#endif
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
          
            throw;
        }



        builder.ConfigureLifecycleEvents(lifecycle =>
        {
            lifecycle.AddAndroid(android =>
            {
                android.OnCreate((activity, bundle) =>
                {
                    // Only an ACTION_VIEW intent that carries data is treated as an app link. A
                    // plain launcher start has no data and is ignored.
                    var action = activity.Intent?.Action;
                    var data = activity.Intent?.Data?.ToString();

                    if (action == Android.Content.Intent.ActionView && data is not null)
                    {
                        HandleAppLink(data);
                    }
                });
            });
        });
        
        return builder.Build();
    }
    
    static void HandleAppLink(string url)
    {
        // RelativeOrAbsolute also accepts relative strings. If Application.Current is still null,
        // the link is dropped silently.
        if (Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out var uri))
        {
            Application.Current?.SendOnAppLinkRequestReceived(uri);
        }
    }

    internal class MyWebChromeClient : WebChromeClient
    {
        /// <summary>
        /// The runtime location permission is requested before the page's request is answered. The
        /// origin is then granted with retain set to false, so the prompt recurs on every request.
        /// </summary>
        public override async void OnGeolocationPermissionsShowPrompt(string origin,GeolocationPermissions.ICallback callback)
        {
            await PermissionHelper.SetLocationPermission();
            base.OnGeolocationPermissionsShowPrompt(origin, callback);
            callback.Invoke(origin, true, false);
        }
    }
}
