// Stand-in for ZXing.Net.Maui's BarcodeDetectionEventArgs and BarcodeResult.
namespace ZXing.Net.Maui;

public class BarcodeDetectionEventArgs : EventArgs
{
    public BarcodeDetectionEventArgs(BarcodeResult[] results) => Results = results;

    public BarcodeResult[] Results { get; }
}

/// <summary>
/// Only Value and Format are kept here, unlike ZXing.Net.Maui's BarcodeResult, which also carries
/// the raw bytes.
/// </summary>
public class BarcodeResult
{
    public string Value { get; init; } = "";

    public BarcodeFormat Format { get; init; }
}
