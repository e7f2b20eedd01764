// Stand-in for screen capture. The real agent captures the user's screen, a device these machines
// lack; this stand-in renders the agent's own window to PNG instead, so the screenshot flow runs.
using Avalonia.Controls;
using Avalonia.Media.Imaging;

namespace Agent.Services;

/// <summary>Stand-in for the screen-capture device: renders the given window to PNG bytes.</summary>
public static class ScreenCapture
{
    public static byte[] CapturePng(TopLevel window)
    {
        // Lays out first, so the capture shows the window as it now stands, not its last frame.
        window.UpdateLayout();
        var size = new Avalonia.PixelSize(
            Math.Max(1, (int)window.ClientSize.Width), Math.Max(1, (int)window.ClientSize.Height));
        using var bitmap = new RenderTargetBitmap(size);
        bitmap.Render(window);
        using var png = new MemoryStream();
        bitmap.Save(png, PngBitmapEncoderOptions.Default);
        return png.ToArray();
    }
}
