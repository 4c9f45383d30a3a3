// Stand-in for ZXing.Net.Maui's BarcodeReaderOptions and BarcodeFormat (values as ZXing.Net's).
namespace ZXing.Net.Maui;

public class BarcodeReaderOptions
{
    public bool AutoRotate { get; set; }

    public BarcodeFormat Formats { get; set; }
}

[Flags]
public enum BarcodeFormat
{
    QrCode = 2048,
}
