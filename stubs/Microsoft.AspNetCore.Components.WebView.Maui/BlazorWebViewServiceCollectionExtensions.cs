// Stand-in for Microsoft.AspNetCore.Components.WebView.Maui's AddMauiBlazorWebView(): registers
// the services a Blazor web view needs (AddBlazorWebView), so that a host can run a WebViewManager
// on the app's own service provider.
namespace Microsoft.Extensions.DependencyInjection;

public static class BlazorWebViewServiceCollectionExtensions
{
    public static IServiceCollection AddMauiBlazorWebView(this IServiceCollection services)
    {
        services.AddBlazorWebView();
        return services;
    }
}
