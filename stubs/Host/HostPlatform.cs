// Stand-in for the MAUI platform's window handler, dispatcher and dialogs: what a phone's MAUI
// platform gives the app's window and pages, done plainly (dialogs and popups on the console).
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;

namespace Host;

/// <summary>The window's handler: it gives the window the MAUI context whose services answer its dialogs.</summary>
class HostWindowHandler : WindowHandler
{
    protected override object CreatePlatformElement() => new();
}

/// <summary>The app's services, plus the platform's dialogs that MAUI looks up by key.</summary>
class HostServices(IServiceProvider services) : IServiceProvider, IKeyedServiceProvider
{
    public object? GetService(Type serviceType) => services.GetService(serviceType);

    public object? GetKeyedService(Type serviceType, object? serviceKey)
        => serviceKey as string == "Microsoft.Maui.Controls.DisplayAlert" && serviceType == typeof(Func<Page, AlertArguments, Task<bool>>)
            ? new Func<Page, AlertArguments, Task<bool>>(HostDialogs.DisplayAlertAsync)
            : (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object? serviceKey)
        => GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} keyed {serviceKey}");
}

static class HostDialogs
{
    /// <summary>Shows an alert on the console and answers with its accept button (the stated default), or its only button.</summary>
    public static Task<bool> DisplayAlertAsync(Page page, AlertArguments alert)
    {
        Console.WriteLine($"Alert: {alert.Title}: {alert.Message} [{alert.Accept}{(alert.Cancel is null ? "" : " / " + alert.Cancel)}] -> {alert.Accept ?? alert.Cancel}");
        return Task.FromResult(alert.Accept is not null);
    }

    /// <summary>Shows a popup: it is put on the page, so that its views start, and its result is awaited.</summary>
    public static async Task<object?> ShowPopupAsync(Page page, Popup popup)
    {
        Console.WriteLine($"Popup: {popup.GetType().Name}");
        popup.Parent = page;
        var result = await popup.Result;
        popup.Parent = null;
        Console.WriteLine($"Popup closed: {result}");
        return result;
    }
}

/// <summary>The main thread's dispatcher: one thread that runs what is dispatched to it in order.</summary>
class HostDispatcherProvider : IDispatcherProvider
{
    static readonly HostDispatcher dispatcher = new();
    public IDispatcher? GetForCurrentThread() => dispatcher;
}

class HostDispatcher : IDispatcher
{
    public bool IsDispatchRequired => false;

    public bool Dispatch(Action action)
    {
        ThreadPool.QueueUserWorkItem(_ => action());
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => action());
        return true;
    }

    public IDispatcherTimer CreateTimer() => throw new NotSupportedException("The app uses no MAUI timers.");
}
