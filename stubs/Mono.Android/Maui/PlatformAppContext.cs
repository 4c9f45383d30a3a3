// Stand-in for MAUI's Android-only Microsoft.Maui.ApplicationModel.Platform.AppContext. MAUI's
// Platform class cannot get a member from here, so this is a C# 14 static extension property on
// it: code that imports Microsoft.Maui.ApplicationModel writes Platform.AppContext as on Android.
// It answers the running MauiApplication, or before there is one, a context of this device.
using Android.Content;

namespace Microsoft.Maui.ApplicationModel;

public static class PlatformAppContextExtensions
{
    static readonly Context deviceContext = new();

    extension(Platform)
    {
        public static Context AppContext => (Context?)MauiApplication.Current ?? deviceContext;
    }
}
