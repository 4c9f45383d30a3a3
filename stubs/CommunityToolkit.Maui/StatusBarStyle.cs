// Stand-in for CommunityToolkit.Maui.Core's StatusBarStyle.
namespace CommunityToolkit.Maui.Core;

public enum StatusBarStyle
{
    Default,
    LightContent,
    DarkContent,
}
