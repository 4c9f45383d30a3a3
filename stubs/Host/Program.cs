// Stand-in for Android and the MAUI platform, which start the app on a phone. It plays their part and
// no more: it creates MainApplication and MainActivity and calls them as Android does, gives the
// window that App makes and its pages handlers, answers the platform's dialogs and popups on its console,
// and shows MainPage's BlazorWebView and the pages the app pushes in a browser through a loopback server.
// Usage: Host [app link, e.g. lanralin://open.shop/1050]; env LORLARA_PORT (default 5080);
// console commands: "resume", "link <url>", "accept" or "cancel" (the answer to an alert).
using Android.Content;
using Android.Runtime;
using CommunityToolkit.Maui.Views;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Maui.Dispatching;
using MpkMauiApp;

namespace Host;

public static class AndroidHost
{
    public static async Task Main(string[] args)
    {
        using var stop = System.Runtime.InteropServices.PosixSignalRegistration.Create(System.Runtime.InteropServices.PosixSignal.SIGTERM, _ => Environment.Exit(0));
        var (url, activity) = await StartAsync(args.FirstOrDefault(a => a.Contains("://")), int.Parse(Environment.GetEnvironmentVariable("LORLARA_PORT") ?? "5080"));
        Console.WriteLine($"The app runs: open {url} in Chromium.");
        while (Console.ReadLine() is string line)
        {
            if (line.Trim() == "resume")
                MainLooper.Current.Post(_ => activity.PerformResume(), null);
            else if (line.StartsWith("link "))
                MainLooper.Current.Post(_ => activity.PerformNewIntent(new Intent(Intent.ActionView, Android.Net.Uri.Parse(line[5..].Trim()))), null);
            else if (line.Trim() is "accept" or "cancel" && !HostDialogs.Answer(line.Trim() == "accept"))
                Console.WriteLine("No alert is open.");
        }
        await Task.Delay(Timeout.Infinite);
    }

    /// <summary>Starts the app as Android does (with an app link as the launch intent's data, if any) and its web view on the port.</summary>
    public static Task<(Uri Url, MainActivity Activity)> StartAsync(string? link, int port)
        => MainLooper.Current.RunAsync(() => StartOnMainThreadAsync(link, port));

    /// <summary>Android starts the app on its main thread.</summary>
    static async Task<(Uri Url, MainActivity Activity)> StartOnMainThreadAsync(string? link, int port)
    {
        DispatcherProvider.SetCurrent(new HostDispatcherProvider());
        Android.App.DeviceStandIn.Install();

        // Android creates the application object, then the launcher activity with its intent.
        var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
        application.OnCreate();
        var app = (Application)application.Application;
        var context = new MauiContext(new HostServices(application.Services));
        var window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
        var handler = new HostWindowHandler();
        handler.SetMauiContext(context);
        window.Handler = handler;
        HostPageHandler.Attach(window.Page!, context);
        HostPageHandler.Attach(((NavigationPage)window.Page!).RootPage, context);
        HostPages.Attach(window, context);
        PopupExtensions.Presenter = HostDialogs.ShowPopupAsync;

        var activity = new MainActivity { Intent = new Intent(link is null ? "android.intent.action.MAIN" : Intent.ActionView, link is null ? null : Android.Net.Uri.Parse(link)) };
        activity.PerformCreate(null);
        activity.PerformResume();

        var mainPage = (Page)((NavigationPage)window.Page!).RootPage;
        var webView = mainPage.FindByName<BlazorWebView>("WebView");
        var repository = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", ".."));
        var url = await BlazorWebViewHost.StartAsync(webView, application.Services, AppContext.BaseDirectory, port,
            new Dictionary<string, string> { ["/lib/cropperjs"] = Path.Combine(repository, "006_LorlaRaClient", "node_modules", "cropperjs", "dist") });
        return (url, activity);
    }
}
