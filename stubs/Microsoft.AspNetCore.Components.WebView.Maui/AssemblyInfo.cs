// Stand-in for Microsoft.AspNetCore.Components.WebView.Maui's XAML namespace: BlazorWebView and
// RootComponent are in MAUI's default XAML namespace, as with the real package.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui", "Microsoft.AspNetCore.Components.WebView.Maui")]
