// Stand-in for Microsoft.AspNetCore.Components.WebView.Maui's RootComponent: a component type
// rendered at a CSS selector of the host page, with its parameters.
namespace Microsoft.AspNetCore.Components.WebView.Maui;

public class RootComponent
{
    public string? Selector { get; set; }

    public Type? ComponentType { get; set; }

    public IDictionary<string, object?>? Parameters { get; set; }
}
