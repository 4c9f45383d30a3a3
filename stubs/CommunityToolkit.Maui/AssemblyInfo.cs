// Stand-in for CommunityToolkit.Maui's XAML namespace: toolkit:StatusBarBehavior and
// toolkit:Popup resolve through http://schemas.microsoft.com/dotnet/2022/maui/toolkit.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
