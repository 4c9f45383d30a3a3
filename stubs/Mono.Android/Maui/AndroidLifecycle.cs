// Stand-in for MAUI's Android-only lifecycle builder in Microsoft.Maui.LifecycleEvents
// (AddAndroid, OnCreate, OnResume): the delegates go into MAUI's own ILifecycleBuilder under the
// names Android uses, so ILifecycleEventService.InvokeEvents reaches them.
using Android.App;
using Android.OS;

namespace Microsoft.Maui.LifecycleEvents;

/// <summary>
/// Only OnCreate and OnResume are declared here, unlike MAUI's AndroidLifecycle, which also
/// declares OnStart, OnPause, OnStop, OnDestroy and the other activity callbacks.
/// </summary>
public static class AndroidLifecycle
{
    public delegate void OnCreate(Activity activity, Bundle? savedInstanceState);

    public delegate void OnResume(Activity activity);
}

public interface IAndroidLifecycleBuilder : ILifecycleBuilder
{
}

public static class AndroidLifecycleExtensions
{
    public static ILifecycleBuilder AddAndroid(this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configureDelegate)
    {
        configureDelegate?.Invoke(new AndroidLifecycleBuilder(builder));
        return builder;
    }

    public static IAndroidLifecycleBuilder OnCreate(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnCreate del)
    {
        lifecycle.AddEvent(nameof(AndroidLifecycle.OnCreate), del);
        return lifecycle;
    }

    public static IAndroidLifecycleBuilder OnResume(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnResume del)
    {
        lifecycle.AddEvent(nameof(AndroidLifecycle.OnResume), del);
        return lifecycle;
    }

    sealed class AndroidLifecycleBuilder(ILifecycleBuilder builder) : IAndroidLifecycleBuilder
    {
        public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate
            => builder.AddEvent(eventName, action);
    }
}
