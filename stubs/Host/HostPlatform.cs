// Stand-in for the MAUI platform's window and page handlers, dispatcher and dialogs: what a phone's MAUI
// platform gives the app's window and pages, done plainly (dialogs and popups on the console).
using System.Collections.Concurrent;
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

/// <summary>A page's handler: it makes the page platform-enabled, as a phone's handler does, so that its alerts and modal pages reach the platform.</summary>
class HostPageHandler() : ViewHandler<IView, object>(ViewMapper)
{
    protected override object CreatePlatformView() => new();

    /// <summary>Gives the page a handler in the MAUI context, as the platform does when it shows the page.</summary>
    public static void Attach(Page page, IMauiContext context)
    {
        var handler = new HostPageHandler();
        handler.SetMauiContext(context);
        page.Handler = handler;
    }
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

public static class HostDialogs
{
    static readonly ConcurrentQueue<(AlertArguments Alert, TaskCompletionSource<bool> Answer)> open = new();

    /// <summary>Shows an alert on the console with its buttons; the user's answer there (see Answer) closes it.</summary>
    public static Task<bool> DisplayAlertAsync(Page page, AlertArguments alert)
    {
        Console.WriteLine($"Alert: {alert.Title}: {alert.Message} [{(alert.Accept is null ? "" : $"accept: {alert.Accept}, ")}cancel: {alert.Cancel}]");
        var answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        open.Enqueue((alert, answer));
        return answer.Task;
    }

    /// <summary>The user taps a button of the oldest open alert: accept, or cancel (an alert's only button). False if none is open.</summary>
    public static bool Answer(bool accept)
    {
        if (!open.TryDequeue(out var alert))
            return false;
        Console.WriteLine($"Alert closed: {(accept && alert.Alert.Accept is not null ? alert.Alert.Accept : alert.Alert.Cancel)}");
        alert.Answer.SetResult(accept && alert.Alert.Accept is not null);
        return true;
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

/// <summary>
/// The phone's main (UI) thread: one thread that runs what is posted to it in order, and is its
/// own SynchronizationContext, so that awaits there come back to it. On Android the app starts on
/// it, and MainThread, MAUI's dispatcher and the BlazorWebView's renderer all run there.
/// </summary>
sealed class MainLooper : SynchronizationContext
{
    public static readonly MainLooper Current = new();
    readonly System.Collections.Concurrent.BlockingCollection<(SendOrPostCallback Callback, object? State)> queue = new();
    readonly Thread thread;

    MainLooper()
    {
        thread = new Thread(Loop) { IsBackground = true, Name = "main" };
        thread.Start();
    }

    public bool IsCurrent => Thread.CurrentThread == thread;

    void Loop()
    {
        SetSynchronizationContext(this);
        foreach (var (callback, state) in queue.GetConsumingEnumerable())
        {
            // A phone's app stops on an exception left unhandled on its main thread; the host tells of it and goes on.
            try { callback(state); }
            catch (Exception e) { Console.WriteLine($"Unhandled exception on the main thread (the app would stop here on a phone): {e}"); }
        }
    }

    public override void Post(SendOrPostCallback d, object? state) => queue.Add((d, state));

    public override void Send(SendOrPostCallback d, object? state)
    {
        if (IsCurrent)
        {
            d(state);
            return;
        }
        using var done = new ManualResetEventSlim();
        Exception? error = null;
        Post(_ => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
        done.Wait();
        if (error is not null) throw error;
    }

    public override SynchronizationContext CreateCopy() => this;

    /// <summary>Runs an async function on the main thread and gives its result.</summary>
    public Task<T> RunAsync<T>(Func<Task<T>> function)
    {
        var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(async _ => { try { result.SetResult(await function()); } catch (Exception e) { result.SetException(e); } }, null);
        return result.Task;
    }
}

/// <summary>The main thread's dispatcher: what is dispatched to it runs on the main thread, in order.</summary>
class HostDispatcherProvider : IDispatcherProvider
{
    static readonly HostDispatcher dispatcher = new();
    public IDispatcher? GetForCurrentThread() => dispatcher;
}

class HostDispatcher : IDispatcher
{
    public bool IsDispatchRequired => !MainLooper.Current.IsCurrent;

    public bool Dispatch(Action action)
    {
        MainLooper.Current.Post(_ => action(), null);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => throw new NotSupportedException("The app uses no MAUI timers.");
}
