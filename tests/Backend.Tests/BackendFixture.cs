using System.Diagnostics;
using System.Net.Sockets;
using System.Reflection;
using Android.App;
using LorlaRa.Client.Services.Api;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The server replacement, started in this process on a free loopback port with Azurite beside it
/// (the start script and CI start Azurite; when they have not, it is started here from the npm
/// install in stubs/Backend), and the app's own services, joined by the app's AppTuning and
/// pointed at it through MpkClient.HttpClientServer.
/// </summary>
public sealed class BackendFixture : IAsyncLifetime
{
    private WebApplication app;
    private ServiceProvider services;
    private Process azurite;
    private readonly List<string> folders = new();

    public string Url { get; private set; }
    public BackendState State => app.Services.GetRequiredService<BackendState>();

    /// <summary>One of the app's services, as AppTuning registers it.</summary>
    public T Api<T>() where T : notnull => services.GetRequiredService<T>();

    public async Task InitializeAsync()
    {
        await StartAzuriteIfMissing();
        app = BackendHost.Build(["--urls", "http://127.0.0.1:0"]);
        await app.StartAsync();
        Url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/";

        Environment.SetEnvironmentVariable("LORLARA_DATA", TempFolder("device"));
        DeviceStandIn.Install();
        MpkClient.HttpClientServer = Url;
        var collection = new ServiceCollection();
        typeof(MpkClient).Assembly.GetType("LorlaRa.Client.AppTuning")!
            .GetMethod("ConfigureService", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [collection]);
        services = collection.BuildServiceProvider();
    }

    public async Task DisposeAsync()
    {
        await services.DisposeAsync();
        await app.StopAsync();
        if (azurite != null)
        {
            azurite.Kill(entireProcessTree: true);
            await azurite.WaitForExitAsync();
        }
        foreach (var folder in folders) Directory.Delete(folder, recursive: true);
    }

    private string TempFolder(string name)
    {
        var folder = Directory.CreateTempSubdirectory(name).FullName;
        folders.Add(folder);
        return folder;
    }

    private async Task StartAzuriteIfMissing()
    {
        if (await IsListening(10000)) return;
        var root = AppContext.BaseDirectory;
        while (root != null && !File.Exists(Path.Combine(root, "Program.slnx"))) root = Path.GetDirectoryName(root);
        var azuriteBlob = Path.Combine(root ?? ".", "stubs", "Backend", "node_modules", ".bin", "azurite-blob");
        if (!File.Exists(azuriteBlob)) return;
        azurite = Process.Start(new ProcessStartInfo(azuriteBlob, ["--silent", "--location", TempFolder("azurite"), "--blobHost", "127.0.0.1", "--blobPort", "10000", "--skipApiVersionCheck"])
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
