// Stand-in for ZXing.Net.Maui's UseBarcodeReader(): the stand-in view needs no handler, so it only
// hands the builder back.
using Microsoft.Maui.Hosting;

namespace ZXing.Net.Maui.Controls;

public static class CameraViewExtensions
{
    public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
}
