// Stand-in for BlazorWebView's platform handler. On a phone the handler shows HostPage in the
// platform's web view and passes its messages to a WebViewManager; here a web server on
// 127.0.0.1 serves the host page, its files and the messages (over a WebSocket), so that a browser
// plays the phone's web view. One browser page at a time is the web view.
using System.Net.WebSockets;
using System.Text;
using System.Threading.Channels;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Microsoft.AspNetCore.Components.WebView.Maui;

public static class BlazorWebViewHost
{
    const string Shim = """
        // Plays the phone's web view for blazor.webview.js: its messages go over a WebSocket to the host.
        (() => {
            const socket = new WebSocket(`ws://${location.host}/_webview`);
            const pending = [], receivers = [];
            socket.onopen = () => pending.splice(0).forEach(m => socket.send(m));
            socket.onmessage = e => e.data.startsWith('_navigate:') ? location.assign(e.data.substring(10))
                : e.data.startsWith('_page:') ? showPage(JSON.parse(e.data.substring(6))) : receivers.forEach(r => r(e.data));
            // A native page over the web view: its title, the phone's back button and its own web view, if any.
            const showPage = p => {
                document.getElementById('_page')?.remove();
                if (!p) return;
                const page = Object.assign(document.createElement('div'), { id: '_page', innerHTML: '<div><button>&lsaquo; Back</button> <b></b></div>' });
                page.style.cssText = 'position:fixed;inset:0;z-index:2147483647;background:#fff;display:flex;flex-direction:column';
                page.querySelector('b').textContent = p.title;
                page.querySelector('button').onclick = () => socket.send('_back');
                if (p.url) page.append(Object.assign(document.createElement('iframe'), { src: p.url, style: 'flex:1;border:0' }));
                document.body.append(page);
            };
            window.external = {
                sendMessage: m => socket.readyState === 1 ? socket.send(m) : pending.push(m),
                receiveMessage: r => receivers.push(r)
            };
            window.addEventListener('load', () => Blazor.start());
        })();
        """;

    static LoopbackWebViewManager? current;

    /// <summary>The phone's back button, pressed in the browser over a native page.</summary>
    public static event Action? BackPressed;

    /// <summary>Shows a native page over the web view (its title, and its own web view's address if it has one), or none.</summary>
    public static void ShowPage(string? title, Uri? webView)
        => current?.Post("_page:" + (title is null ? "null" : System.Text.Json.JsonSerializer.Serialize(new { title, url = webView })));

    /// <summary>
    /// Serves the view's HostPage from the app package folder (with the static web assets of the app's
    /// libraries and the given extra folders) on 127.0.0.1:port, attaches its RootComponents to the
    /// app's services and navigates to StartPath. Returns the address to open: the phone's web view
    /// address 0.0.0.0, which reaches 127.0.0.1 on this machine.
    /// </summary>
    public static async Task<Uri> StartAsync(BlazorWebView view, IServiceProvider services, string appPackageFolder, int port, IDictionary<string, string>? extraFolders = null)
    {
        var hostPageFolder = Path.Combine(appPackageFolder, Path.GetDirectoryName(view.HostPage) ?? string.Empty);
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = appPackageFolder, WebRootPath = hostPageFolder, EnvironmentName = Environments.Development });
        builder.WebHost.UseStaticWebAssets().UseUrls($"http://127.0.0.1:{port}");
        builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
        var app = builder.Build();
        // The phone's web view serves the app at the address 0.0.0.0, which the app tells apart from a web site.
        var baseUri = new Uri($"http://0.0.0.0:{port}/");
        var manager = current = new LoopbackWebViewManager(services, baseUri, app.Environment.WebRootFileProvider, Path.GetFileName(view.HostPage)!);

        app.UseWebSockets();
        foreach (var (path, folder) in extraFolders ?? new Dictionary<string, string>())
            if (Directory.Exists(folder))
                app.UseStaticFiles(new StaticFileOptions { RequestPath = path, FileProvider = new PhysicalFileProvider(folder) });
        app.Run(async context =>
        {
            if (context.Request.Path == "/_webview" && context.WebSockets.IsWebSocketRequest)
                await manager.ConnectAsync(await context.WebSockets.AcceptWebSocketAsync());
            else if (context.Request.Path == "/_webview.js")
            {
                context.Response.ContentType = "text/javascript";
                await context.Response.WriteAsync(Shim);
            }
            else if (context.Request.Path == "/")
                context.Response.Redirect(new Uri(manager.StartUrl).PathAndQuery);
            else
                await manager.RespondAsync(context);
        });
        await app.StartAsync();

        foreach (var root in view.RootComponents)
            await manager.Dispatcher.InvokeAsync(() => manager.AddRootComponentAsync(root.ComponentType!, root.Selector!, ParameterView.FromDictionary(root.Parameters ?? new Dictionary<string, object?>())));
        manager.Navigate(view.StartPath);
        return baseUri;
    }

    /// <summary>The renderer's dispatcher over MAUI's dispatcher of the main thread, as BlazorWebView's own is on a phone.</summary>
    class MauiDispatcher(Microsoft.Maui.Dispatching.IDispatcher main) : Dispatcher
    {
        public override bool CheckAccess() => !main.IsDispatchRequired;

        public override Task InvokeAsync(Action workItem)
        {
            if (!CheckAccess()) return Microsoft.Maui.Dispatching.DispatcherExtensions.DispatchAsync(main, workItem);
            try { workItem(); return Task.CompletedTask; }
            catch (Exception e) { return Task.FromException(e); }
        }

        public override Task InvokeAsync(Func<Task> workItem)
        {
            if (!CheckAccess()) return Microsoft.Maui.Dispatching.DispatcherExtensions.DispatchAsync(main, workItem);
            try { return workItem(); }
            catch (Exception e) { return Task.FromException(e); }
        }

        public override Task<TResult> InvokeAsync<TResult>(Func<TResult> workItem)
        {
            if (!CheckAccess()) return Microsoft.Maui.Dispatching.DispatcherExtensions.DispatchAsync(main, workItem);
            try { return Task.FromResult(workItem()); }
            catch (Exception e) { return Task.FromException<TResult>(e); }
        }

        public override Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> workItem)
        {
            if (!CheckAccess()) return Microsoft.Maui.Dispatching.DispatcherExtensions.DispatchAsync(main, workItem);
            try { return workItem(); }
            catch (Exception e) { return Task.FromException<TResult>(e); }
        }
    }

    class LoopbackWebViewManager : WebViewManager
    {
        readonly Uri baseUri;
        readonly Channel<string> outgoing = Channel.CreateUnbounded<string>();
        WebSocket? socket;

        public LoopbackWebViewManager(IServiceProvider services, Uri baseUri, IFileProvider files, string hostPage)
            : base(services, Microsoft.Maui.Dispatching.Dispatcher.GetForCurrentThread() is { } main ? new MauiDispatcher(main) : Dispatcher.CreateDefault(), baseUri, files, new JSComponentConfigurationStore(), hostPage)
        {
            this.baseUri = baseUri;
            StartUrl = baseUri.ToString();
            _ = Task.Run(SendAllAsync);
        }

        /// <summary>Where the view was last navigated before a browser connected.</summary>
        public string StartUrl { get; private set; }

        protected override void NavigateCore(Uri absoluteUri)
        {
            StartUrl = absoluteUri.ToString();
            if (socket?.State == WebSocketState.Open)
                SendMessage("_navigate:" + absoluteUri);
        }

        public void Post(string message) => outgoing.Writer.TryWrite(message);

        protected override void SendMessage(string message)
        {
            if (Environment.GetEnvironmentVariable("LORLARA_WEBVIEW_TRACE") is not null) Console.WriteLine("web view <- " + message[..Math.Min(200, message.Length)]);
            outgoing.Writer.TryWrite(message);
        }

        /// <summary>Sends the messages in order to the page that is the web view now (a closed page's messages are dropped: a new page attaches afresh).</summary>
        async Task SendAllAsync()
        {
            await foreach (var message in outgoing.Reader.ReadAllAsync())
            {
                while (socket is null)
                    await Task.Delay(50);
                try { await socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, default); }
                catch (Exception) { }
            }
        }

        /// <summary>Takes a newly loaded page as the web view and passes its messages on.</summary>
        public async Task ConnectAsync(WebSocket webSocket)
        {
            socket = webSocket;
            var buffer = new byte[64 * 1024];
            var text = new StringBuilder();
            while (webSocket.State == WebSocketState.Open)
            {
                WebSocketReceiveResult result;
                try { result = await webSocket.ReceiveAsync(buffer, default); }
                catch (WebSocketException) { break; }
                if (result.MessageType == WebSocketMessageType.Close) break;
                text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                if (!result.EndOfMessage) continue;
                if (Environment.GetEnvironmentVariable("LORLARA_WEBVIEW_TRACE") is not null) Console.WriteLine("web view -> " + text.ToString()[..Math.Min(200, text.Length)]);
                if (text.ToString() == "_back") BackPressed?.Invoke();
                else MessageReceived(baseUri, text.ToString());
                text.Clear();
            }
        }

        /// <summary>Answers a file of the web view as the platform's web view resource handler does; the host page gets the shim.</summary>
        public async Task RespondAsync(HttpContext context)
        {
            var url = new Uri(baseUri, context.Request.Path + context.Request.QueryString).ToString();
            if (!TryGetResponseContent(url, !Path.HasExtension(context.Request.Path), out var status, out _, out var content, out var headers))
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.StatusCode = status;
            foreach (var (name, value) in headers)
                context.Response.Headers[name] = value;
            if (headers.TryGetValue("Content-Type", out var type) && type.StartsWith("text/html"))
            {
                var page = await new StreamReader(content).ReadToEndAsync();
                page = page.Replace("<script src=\"_framework/blazor.webview.js\"", "<script src=\"_webview.js\"></script>\n    <script src=\"_framework/blazor.webview.js\"");
                context.Response.Headers.ContentLength = null;
                await context.Response.WriteAsync(page);
                return;
            }
            await using (content)
                await content.CopyToAsync(context.Response.Body);
        }
    }
}
