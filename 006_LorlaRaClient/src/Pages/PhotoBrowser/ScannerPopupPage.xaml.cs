/*
 * Shows a barcode scanner popup that closes on the main thread and returns the first detected
 * value.
 */
using CommunityToolkit.Maui.Views;
using ZXing.Net.Maui;

namespace LorlaRa.Client.Pages.PhotoBrowser;

public partial class ScannerPopupPage : Popup
{
    public ScannerPopupPage()
    {
        InitializeComponent();
    }
    
    
    private void ScannerBarCodesDetected(object sender, BarcodeDetectionEventArgs e)
    {
        // Stops detection so that later frames raise no more close calls.
        Scanner.IsDetecting = false;
        MainThread.InvokeOnMainThreadAsync(delegate
        {
            Close(e.Results[0].Value);
        });
    }
}
