/*
 * Android application class that gets the shared MAUI app from
 * LorlaRa.Client.MauiProgram.CreateMauiApp.
 */
using System;
using Android.App;
using Android.Runtime;

namespace MpkMauiApp;

[Application]
public class MainApplication : MauiApplication
{
	public MainApplication(IntPtr handle, JniHandleOwnership ownership)
		: base(handle, ownership)
	{
	}

	protected override MauiApp CreateMauiApp()
		=> LorlaRa.Client.MauiProgram.CreateMauiApp();
}
