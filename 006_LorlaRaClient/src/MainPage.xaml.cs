/*
 * Code-behind for the app's main page, which lets other code switch the page chrome between light
 * and dark and show native alert dialogs.
 */
namespace LorlaRa.Client;

public partial class MainPage 
{
    public MainPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Light mode pairs a white status bar with dark icons, and dark mode pairs a black bar with
    /// light icons. The page, its background and the WebView all get the same colour, so no
    /// contrasting edge shows around the web content.
    /// </summary>
    public async void ChangeStatusBarColor(bool lightMode)
    {
        StatusBar.StatusBarColor = lightMode ? Colors.White : Colors.Black;
        StatusBar.StatusBarStyle = lightMode ? CommunityToolkit.Maui.Core.StatusBarStyle.DarkContent : CommunityToolkit.Maui.Core.StatusBarStyle.LightContent;
        BackgroundColor = lightMode ? Color.FromRgb(248, 249, 250) : Colors.Black;
        (WebView as VisualElement)!.BackgroundColor = lightMode ? Color.FromRgb(248, 249, 250) : Colors.Black;
        Background = lightMode ? Color.FromRgb(248, 249, 250) : Brush.Black;
    }
    
    public async void ShowMessageBox(string title, string message, string confirmButton)
    {
        await DisplayAlert(title, message, confirmButton);
    }
    
    public async Task<bool> ShowMessageBox(string title, string message, string buttonPositive, string buttonNegative)
    {
        return await DisplayAlert(title, message, buttonNegative, buttonPositive);
    }
}
