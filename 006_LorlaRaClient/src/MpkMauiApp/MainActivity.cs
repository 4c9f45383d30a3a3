/*
 * Android entry activity that saves the main display size into Globals when it is created. It also
 * passes each incoming view link to the MAUI application's app-link handler, where App saves any
 * shop number from the path and navigates back to "/welcome".
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Microsoft.Maui.Devices;
using LorlaRa.Client.PlatformsBase;

namespace MpkMauiApp;

/// <summary>
/// Single-task launch means a link tapped while the app runs reaches the existing activity through
/// OnNewIntent.
/// </summary>
[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
[IntentFilter(
		new[] { Intent.ActionView },
		Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
		DataScheme = "lanralin",
		DataHost = "open.shop",
		AutoVerify = true
	  )]
public class MainActivity : MauiAppCompatActivity
{
	protected override void OnCreate(Bundle? bundle)
	{
		base.OnCreate(bundle);
		// Sizes come from the main display in physical pixels, truncated to int.
		Globals.RequestedImageScreenWidth = (int)DeviceDisplay.Current.MainDisplayInfo.Width;
		Globals.RequestedImageScreenHeight = (int)DeviceDisplay.Current.MainDisplayInfo.Height;
	}

	protected override void OnNewIntent(Intent? intent)
	{
		base.OnNewIntent(intent);
		string? action = intent!.Action;
		string? data = intent!.DataString;

		// Only view intents carrying a data string are forwarded.
		if (Intent.ActionView != action || string.IsNullOrWhiteSpace(data))
			return;

		System.Uri? uri = new System.Uri(data);
		Microsoft.Maui.Controls.Application.Current!.SendOnAppLinkRequestReceived(uri);
	}
}
