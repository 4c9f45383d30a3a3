// Stand-in for Microsoft.AspNetCore.Components.WebView.Maui's BlazorWebView: the host page, start
// path and root components a host needs to serve the app's Blazor UI.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;

namespace Microsoft.AspNetCore.Components.WebView.Maui;

public class BlazorWebView : View
{
    public string? HostPage { get; set; }

    public string StartPath { get; set; } = "/";

    public ObservableCollection<RootComponent> RootComponents { get; } = new();
}
