// Stand-in for the MAUI platform's modal pages and their WebView: a page the app pushes is shown over
// the app's web view in the browser, as a phone shows it over the BlazorWebView, with its labels as
// its title and its WebView in a frame. The frame loads the view's source through a loopback server
// that first passes each page it loads to the WebView's Navigating event, as a phone's web view does,
// and loads none that the app cancels. The browser's back button there is the phone's back button.
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Components.WebView.Maui;

namespace Host;

static class HostPages
{
    static readonly Dictionary<Page, WebApplication> webViews = new();

    /// <summary>Shows the pages the app pushes on the window and closes those it pops.</summary>
    public static void Attach(Window window, IMauiContext context)
    {
        window.ModalPushed += async (_, e) => await ShowAsync(e.Modal, context);
        window.ModalPopped += async (_, e) => await CloseAsync(e.Modal);
        BlazorWebViewHost.BackPressed += () => MainLooper.Current.Post(_ => window.Navigation.ModalStack.LastOrDefault()?.SendBackButtonPressed(), null);
    }

    static async Task ShowAsync(Page page, IMauiContext context)
    {
        HostPageHandler.Attach(page, context);
        var title = string.Join(" ", page.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text));
        Uri? frame = null;
        if (page.GetVisualTreeDescendants().OfType<WebView>().FirstOrDefault() is { Source: UrlWebViewSource { Url: { } url } } webView)
        {
            var app = WebViewServer(webView, new Uri(url));
            await app.StartAsync();
            webViews[page] = app;
            frame = new Uri(new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First()), new Uri(url).PathAndQuery);
        }
        Console.WriteLine($"Page shown: {page.GetType().Name} \"{title}\"{(frame is null ? "" : $" with its web view at {frame}")}");
        BlazorWebViewHost.ShowPage(title, frame);
    }

    static async Task CloseAsync(Page page)
    {
        Console.WriteLine($"Page closed: {page.GetType().Name}");
        BlazorWebViewHost.ShowPage(null, null);
        if (webViews.Remove(page, out var app))
            await app.DisposeAsync();
    }

    /// <summary>The web view: on a free loopback port, the source's site, each page of it first offered to the view's Navigating event.</summary>
    static WebApplication WebViewServer(WebView webView, Uri source)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
        var app = builder.Build();
        var site = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });
        app.Run(async context =>
        {
            var url = new Uri(source, context.Request.Path + context.Request.QueryString);
            if (context.Request.Headers.Accept.ToString().Contains("text/html")
                && await MainLooper.Current.RunAsync(() => Task.FromResult(((IWebView)webView).Navigating(WebNavigationEvent.NewPage, url.ToString()))))
            {
                context.Response.StatusCode = StatusCodes.Status204NoContent;
                return;
            }
            var request = new HttpRequestMessage(new HttpMethod(context.Request.Method), url);
            if (context.Request.ContentLength > 0 || context.Request.Headers.TransferEncoding.Count > 0)
                request.Content = new StreamContent(context.Request.Body);
            foreach (var (name, value) in context.Request.Headers.Where(h => h.Key is not "Host"))
                if (!request.Headers.TryAddWithoutValidation(name, value.ToArray()))
                    request.Content?.Headers.TryAddWithoutValidation(name, value.ToArray());
            using var response = await site.SendAsync(request);
            context.Response.StatusCode = (int)response.StatusCode;
            foreach (var (name, value) in response.Headers.Concat(response.Content.Headers).Where(h => h.Key is not "Transfer-Encoding"))
                context.Response.Headers[name] = value.ToArray();
            if (response.Headers.Location is { IsAbsoluteUri: true } location && location.Authority == source.Authority)
                context.Response.Headers.Location = location.PathAndQuery;
            await response.Content.CopyToAsync(context.Response.Body);
        });
        return app;
    }
}
