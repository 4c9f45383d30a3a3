// Stand-in for Essentials' MainThread on Android (the UI looper): the main thread is the one that
// called DeviceStandIn.Install. Work for it goes to its SynchronizationContext, if it had one then,
// else to the thread pool (a host without a UI loop runs the app's work anywhere).
using Android.App;

namespace Android.Device;

internal static class MainThreadStandIn
{
    public static void Install()
    {
        var main = Thread.CurrentThread;
        var context = SynchronizationContext.Current;
        Func<bool> isMainThread = () => Thread.CurrentThread == main;
        Action<Action> beginInvoke = context is null
            ? action => ThreadPool.QueueUserWorkItem(_ => action())
            : action => context.Post(_ => action(), null);
        DeviceStandIn.Hook(typeof(Microsoft.Maui.ApplicationModel.MainThread), "SetCustomImplementation", isMainThread, beginInvoke);
    }
}
