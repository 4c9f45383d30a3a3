using CommunityToolkit.Maui;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services;

namespace LorlaRa.Client;

public partial class App : Microsoft.Maui.Controls.Application
{
	// Define the width and height for the window
	const int WindowWidth = 1440;
	const int WindowHeight = 950;

	public App(NavigationService ns)
	{
		InitializeComponent();
		NavigationService = ns;

		Microsoft.Maui.PropertyMapperExtensions.AppendToMapping<Microsoft.Maui.IWindow, Microsoft.Maui.Handlers.IWindowHandler>(Microsoft.Maui.Handlers.WindowHandler.Mapper, nameof(Microsoft.Maui.IWindow), static (handler, view) =>
		{
		});

		BlazorMainPage = new MainPage();

		MainPage = new NavigationPage(BlazorMainPage);
#if ANDROID
		Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(
						Microsoft.Maui.Controls.Application.Current.On<Microsoft.Maui.Controls.PlatformConfiguration.Android>(),
						Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
#endif
	}

	protected MainPage BlazorMainPage { get; }
	protected NavigationService NavigationService { get; }

	protected override async void OnAppLinkRequestReceived(Uri? uri)
	{
		if (uri == null) return;

		base.OnAppLinkRequestReceived(uri);
		if (uri.Host.Contains("open.shop") && !string.IsNullOrWhiteSpace(uri.LocalPath.Trim('/')))
		{
			PlatformsBase.Device.Instance.SetLastShopNumber(uri.LocalPath.Trim('/') ?? "");
		}
		if (NavigationService.IsInitialized)
		{
			await NavigationService.BackNavigateTo("/welcome", "App.xaml.OnAppLinkRequestReceived");
		}
		Console.WriteLine($"App link: {uri}");
	}
}
