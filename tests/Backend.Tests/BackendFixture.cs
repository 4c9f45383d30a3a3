using System.Diagnostics;
using System.Net.Sockets;
using Backend;
using DorroLor.Communication;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The server stand-in, started in this process on a free loopback port, with Azurite beside it:
/// the start script and CI start Azurite; when they have not, it is started here from the npm
/// install in stubs/Backend.
/// </summary>
public sealed class BackendFixture : IAsyncLifetime
{
    private WebApplication app;
    private Process azurite;
    private string azuriteFolder;

    public string Url { get; private set; }
    public BackendState State => app.Services.GetRequiredService<BackendState>();

    public async Task InitializeAsync()
    {
        await StartAzuriteIfMissing();
        app = BackendHost.Build(["--urls", "http://127.0.0.1:0"]);
        await app.StartAsync();
        Url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/";
    }

    public async Task DisposeAsync()
    {
        await app.StopAsync();
        if (azurite == null) return;
        azurite.Kill(entireProcessTree: true);
        await azurite.WaitForExitAsync();
        Directory.Delete(azuriteFolder, recursive: true);
    }

    /// <summary>
    /// A client that speaks the app's wire form, as MpkClient sets it up.
    /// </summary>
    public Client NewClient() => new(Url);

    public sealed class Client : BaseAlvarixClient
    {
        public Client(string url) : base(new HttpClient { BaseAddress = new Uri(url) }, "<client-key>", 3)
        {
            HttpClient.BaseAddress = new Uri(HttpClient.BaseAddress!, "/api/");
            SetAuthorizationRoute("hub/authorize/v2/create");
        }

        public override void Log(string message) { }
    }

    private async Task StartAzuriteIfMissing()
    {
        if (await IsListening(10000)) return;
        var root = AppContext.BaseDirectory;
        while (root != null && !File.Exists(Path.Combine(root, "Program.slnx"))) root = Path.GetDirectoryName(root);
        var azuriteBlob = Path.Combine(root ?? ".", "stubs", "Backend", "node_modules", ".bin", "azurite-blob");
        if (!File.Exists(azuriteBlob)) return;
        azuriteFolder = Directory.CreateTempSubdirectory("azurite").FullName;
        azurite = Process.Start(new ProcessStartInfo(azuriteBlob, ["--silent", "--location", azuriteFolder, "--blobHost", "127.0.0.1", "--blobPort", "10000", "--skipApiVersionCheck"])
            { RedirectStandardOutput = true });
        for (var i = 0; i < 100 && !await IsListening(10000); i++) await Task.Delay(100);
    }

    private static async Task<bool> IsListening(int port)
    {
        using var tcp = new TcpClient();
        try { await tcp.ConnectAsync("127.0.0.1", port); return true; }
        catch (SocketException) { return false; }
    }
}
