// Stand-in for MAUI's Android-only Microsoft.Maui.MauiAppCompatActivity: creating and resuming
// the activity raise the Android lifecycle events registered with AddAndroid (the window itself is
// the host's part here).
using Android.OS;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.LifecycleEvents;

namespace Microsoft.Maui;

public class MauiAppCompatActivity : Android.App.Activity
{
    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        LifecycleEvents?.InvokeEvents<AndroidLifecycle.OnCreate>(nameof(AndroidLifecycle.OnCreate), del => del(this, savedInstanceState));
    }

    protected override void OnResume()
    {
        base.OnResume();
        LifecycleEvents?.InvokeEvents<AndroidLifecycle.OnResume>(nameof(AndroidLifecycle.OnResume), del => del(this));
    }

    static ILifecycleEventService? LifecycleEvents => IPlatformApplication.Current?.Services.GetService<ILifecycleEventService>();
}
