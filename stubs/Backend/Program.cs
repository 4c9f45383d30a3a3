// Stand-in for the app's server: a small working replacement, in memory, for the server the app
// posts to (MpkClient.HttpClientServer, https://localhost:7225/ in a Debug build). It is seeded
// from data/seed.json, keeps photos in Azurite, and serves the app's API and the few plain pages
// the app opens on the server's address.
//   dotnet run --project stubs/Backend            (https://localhost:7225, ASP.NET Core dev cert)
//   dotnet run --project stubs/Backend --urls http://127.0.0.1:5080
// Settings: BlobEndpoint (default Azurite's http://127.0.0.1:10000/devstoreaccount1).
namespace Backend;

public static class BackendHost
{
    public const string DefaultUrl = "https://localhost:7225";

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls(DefaultUrl);
        builder.Logging.AddFilter("Microsoft", LogLevel.Warning);

        var dataFolder = Path.Combine(AppContext.BaseDirectory, "data");
        var state = BackendState.Load(Path.Combine(dataFolder, "seed.json"));
        var storage = new BlobStore(builder.Configuration["BlobEndpoint"] ?? BlobStore.AzuriteEndpoint);
        builder.Services.AddSingleton(state);

        var app = builder.Build();
        new Api(new Handlers(state, storage)).Map(app);
        Pages.Map(app, state, dataFolder);
        app.Lifetime.ApplicationStarted.Register(() =>
            Console.WriteLine($"Backend stand-in for {state.Data.Brand}: shops {string.Join(", ", state.Data.Shops.Select(s => s.ShopNumber))} on {string.Join(", ", app.Urls)}"));
        return app;
    }

    public static void Main(string[] args) => Build(args).Run();
}
