/*
 * Starts the app once through AndroidHost on a free loopback port and runs every test against that
 * one running app. One test answers a message box through HostDialogs. Another speaks the web
 * view's __bwv socket protocol in place of the browser script until the welcome text has been
 * rendered. A third saves an editor draft and reads it back through the app's own SessionService.
 */
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Host.Tests;

/// <summary>
/// The start: the host starts the app as Android does and its web view serves the app's own Routes.
/// The test plays the browser's part of blazor.webview.js over the web view's socket. The other tests
/// use the started app: its alerts, and its own services.
/// </summary>
public class HostTests(HostTests.StartedApp app) : IClassFixture<HostTests.StartedApp>
{
    /// <summary>The app, started once by the host on a free port.</summary>
    public sealed class StartedApp : IAsyncLifetime
    {
        public int Port { get; private set; }
        public Uri Url { get; private set; } = null!;

        public async Task InitializeAsync()
        {
            // Set before StartAsync, so the started app gets a new folder name on every run.
            Environment.SetEnvironmentVariable("LORLARA_DATA", Path.Combine(Path.GetTempPath(), "lorlara-host-test-" + Guid.NewGuid()));
            // Port 0 lets the system pick a free port; the listener stops at once and only the
            // number goes to the host.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            (Url, _) = await AndroidHost.StartAsync(null, Port);
        }

        /// <summary>
        /// Nothing is torn down; the app keeps running until the test process ends.
        /// </summary>
        public Task DisposeAsync() => Task.CompletedTask;
    }

    [Fact]
    public async Task AlertOfTheAppReachesTheHostAndGivesTheAnswer()
    {
        // The app's main page is the current page of the NavigationPage set as the application's
        // MainPage.
        var page = (LorlaRa.Client.MainPage)((Microsoft.Maui.Controls.NavigationPage)Microsoft.Maui.Controls.Application.Current!.MainPage!).CurrentPage;
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        foreach (var accept in new[] { true, false })
        {
            // The box is shown on the page's dispatcher and its task completes with the choice
            // made. HostDialogs.Answer returns false until a box is open, so the loop polls every
            // 50 ms, and the 30-second token ends a wait that never succeeds.
            var answer = Microsoft.Maui.Dispatching.DispatcherExtensions.DispatchAsync(page.Dispatcher, () => page.ShowMessageBox("Update", "A new version is available", "Cancel", "Install"));
            while (!HostDialogs.Answer(accept)) await Task.Delay(50, timeout.Token);
            Assert.Equal(accept, await answer);
        }
    }

    [Fact]
    public async Task WelcomeRendersFromTheAppsRoutes()
    {
        var (port, url) = (app.Port, app.Url);
        using var http = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
        // The /welcome page served over HTTP must load the web view script.
        Assert.Contains("_webview.js", await http.GetStringAsync("/welcome"));

        using var socket = new ClientWebSocket();
        await socket.ConnectAsync(new Uri($"ws://127.0.0.1:{port}/_webview"), default);
        // Each message is the __bwv: prefix followed by a JSON array; AttachPage carries the base
        // URL and the welcome page URL.
        await Send(socket, $"__bwv:[\"AttachPage\",\"{url}\",\"{url}welcome\"]");
        var rendered = new StringBuilder();
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        while (!rendered.ToString().Contains("Tap to start"))
        {
            // After the prefix is stripped, element 0 is the message kind and element 1 its call
            // or batch id.
            var message = JsonDocument.Parse((await Receive(socket, timeout.Token))["__bwv:".Length..]).RootElement;
            var id = message[1].ToString();
            // Each JS call from the app is answered as succeeded with no result, so script the
            // test never runs does not hold rendering up.
            if (message[0].GetString() == "BeginInvokeJS")
                await Send(socket, $"__bwv:[\"EndInvokeJS\",{id},true,\"[{id},true,null]\"]");
            if (message[0].GetString() == "RenderBatch")
            {
                // The batch is base64 binary; it is decoded as UTF-8 only to search for the
                // welcome text among its strings.
                rendered.Append(Encoding.UTF8.GetString(Convert.FromBase64String(message[2].GetString()!)));
                // Acknowledging the batch lets the renderer send the next one.
                await Send(socket, $"__bwv:[\"OnRenderCompleted\",{id},null]");
            }
        }
    }

    /// <summary>
    /// The editor's draft as the app saves it and reads it back on the resume offer: in its saved
    /// order, with a deleted photo still deleted.
    /// </summary>
    [Fact]
    public async Task EditorDraftComesBackInOrderWithItsDeletion()
    {
        // SessionService comes from a scope of the running app's own services.
        using var scope = Microsoft.Maui.IPlatformApplication.Current!.Services.CreateScope();
        var session = scope.ServiceProvider.GetRequiredService<SessionService>();
        var draft = new EditorStandard();
        // Eight photos already on the server are saved once; then photo 1 is marked deleted and
        // the draft is saved again.
        for (var i = 0; i < 8; i++)
            draft.Items.Add(new EditorStandardItem(session) { Photo = new EditorPhoto { State = OrderResourcePhotoStates.OnServer } });
        await session.UpdateEditorStandardData(draft, true);
        draft.Items[1].DisplayItemsChange(OrderResourcePhotoStates.Deleted);
        await session.UpdateEditorStandardData(draft);

        var restored = await session.GetEditorStandardData();
        // Items come back in their saved order, compared by UId.
        Assert.Equal(draft.Items.Select(x => x.UId), restored.Items.Select(x => x.UId));
        Assert.Equal(OrderResourcePhotoStates.Deleted, restored.Items[1].Photo.State);
    }

    static Task Send(WebSocket socket, string message) => socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, default);

    static async Task<string> Receive(WebSocket socket, CancellationToken cancellation)
    {
        // A 1 MiB buffer per frame; frames are appended until EndOfMessage to rebuild one whole
        // message.
        var buffer = new byte[1 << 20];
        var text = new StringBuilder();
        WebSocketReceiveResult result;
        do
        {
            result = await socket.ReceiveAsync(buffer, cancellation);
            text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
        } while (!result.EndOfMessage);
        return text.ToString();
    }
}
