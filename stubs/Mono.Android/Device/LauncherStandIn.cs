// Stand-in for Essentials' Launcher on Android: where a phone hands a link or a file to another app
// (the browser, a store, a payment app), this device prints it on the console,
// "Launcher: open <url>", and answers that it was opened.
using Microsoft.Maui.ApplicationModel;

namespace Android.Device;

internal sealed class LauncherStandIn : ILauncher
{
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    public Task<bool> OpenAsync(Uri uri)
    {
        ArgumentNullException.ThrowIfNull(uri);
        Console.WriteLine($"Launcher: open {uri.AbsoluteUri}");
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request)
    {
        Console.WriteLine($"Launcher: open {request.File?.FullPath}");
        return Task.FromResult(true);
    }

    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}
