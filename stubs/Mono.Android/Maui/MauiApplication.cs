// Stand-in for MAUI's Android-only Microsoft.Maui.MauiApplication: OnCreate builds the app with
// CreateMauiApp, makes itself the current platform application, and resolves the IApplication,
// as on Android.
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui;

public abstract class MauiApplication : Android.Content.Context, IPlatformApplication
{
    protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
    {
    }

    public static MauiApplication? Current { get; private set; }

    public IServiceProvider Services { get; private set; } = null!;

    public IApplication Application { get; private set; } = null!;

    protected abstract MauiApp CreateMauiApp();

    public virtual void OnCreate()
    {
        Current = this;
        IPlatformApplication.Current = this;
        Services = CreateMauiApp().Services;
        Application = Services.GetRequiredService<IApplication>();
    }
}
