// Stand-in for ZXing.Net.Maui's CameraBarcodeReaderView. Its camera sees one picture, the file
// the setting LORLARA_QR_IMAGE names: while detecting, once the view is placed in a layout (or
// IsDetecting turns true later), the picture is decoded with ZXing.Net on a background task and
// BarcodesDetected is raised if it holds a code of the wanted formats.
using Microsoft.Maui.Controls;
using SkiaSharp;

namespace ZXing.Net.Maui.Controls;

public class CameraBarcodeReaderView : View
{
    public static readonly BindableProperty OptionsProperty =
        BindableProperty.Create(nameof(Options), typeof(BarcodeReaderOptions), typeof(CameraBarcodeReaderView), defaultValueCreator: _ => new BarcodeReaderOptions());

    public static readonly BindableProperty IsDetectingProperty =
        BindableProperty.Create(nameof(IsDetecting), typeof(bool), typeof(CameraBarcodeReaderView), true,
            propertyChanged: (view, _, detecting) => { if ((bool)detecting) ((CameraBarcodeReaderView)view).Detect(); });

    public event EventHandler<BarcodeDetectionEventArgs>? BarcodesDetected;

    public BarcodeReaderOptions Options
    {
        get => (BarcodeReaderOptions)GetValue(OptionsProperty);
        set => SetValue(OptionsProperty, value);
    }

    public bool IsDetecting
    {
        get => (bool)GetValue(IsDetectingProperty);
        set => SetValue(IsDetectingProperty, value);
    }

    protected override void OnParentSet()
    {
        base.OnParentSet();
        if (Parent != null && IsDetecting)
            Detect();
    }

    void Detect()
    {
        var options = Options;
        Task.Run(() =>
        {
            var result = Decode(Environment.GetEnvironmentVariable("LORLARA_QR_IMAGE"), options);
            if (result != null && IsDetecting)
                BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs([new BarcodeResult { Value = result.Text, Format = (BarcodeFormat)(int)result.BarcodeFormat }]));
        });
    }

    static ZXing.Result? Decode(string? path, BarcodeReaderOptions options)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return null;
        using var decoded = SKBitmap.Decode(path);
        using var picture = decoded?.Copy(SKColorType.Bgra8888);
        if (picture == null)
            return null;
        var formats = Enum.GetValues<ZXing.BarcodeFormat>().Where(f => ((int)options.Formats & (int)f) != 0 && int.IsPow2((int)f)).ToList();
        var reader = new ZXing.BarcodeReaderGeneric
        {
            AutoRotate = options.AutoRotate,
            Options = { TryHarder = true, PossibleFormats = formats.Count > 0 ? formats : null },
        };
        return reader.Decode(new ZXing.RGBLuminanceSource(picture.Bytes, picture.Width, picture.Height, ZXing.RGBLuminanceSource.BitmapFormat.BGRA32));
    }
}
