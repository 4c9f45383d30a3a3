// Stand-in for CommunityToolkit.Maui's UseMauiCommunityToolkit(): the stand-in's views need no
// handlers or services, so it only hands the builder back.
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
}
