// Stand-in for Mono.Android's Android.Runtime.JniHandleOwnership, taken by MauiApplication's
// constructor; there is no Java side here.
namespace Android.Runtime;

public enum JniHandleOwnership
{
    DoNotTransfer = 0,
}
