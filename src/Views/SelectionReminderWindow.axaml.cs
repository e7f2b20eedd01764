using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Platform;
using Avalonia.Threading;
using Agent.Services;

namespace Agent.Views;

/// <summary>
/// Lightweight borderless popup asking the user to choose what they are
/// working on. It is placed in the bottom-right corner of the working area
/// of the monitor it is shown on.
/// </summary>
public partial class SelectionReminderWindow : Window
{
    public SelectionReminderWindow()
    {
        InitializeComponent();
        Classes.Add(AgentAppInfo.UiModeClass);

        // Position is set only after layout has run at Loaded priority, so ClientSize holds the
        // measured height from SizeToContent; placing it directly in Opened could use a zero or
        // stale size.
        Opened += (_, _) => Dispatcher.UIThread.Post(
            PlaceInCorner, DispatcherPriority.Loaded);
        // Re-placing on resize keeps the bottom edge anchored when the message wraps and the
        // height grows.
        SizeChanged += (_, _) => PlaceInCorner();
    }

    /// <summary>True if the user clicked "Choose now" instead of dismissing.</summary>
    public bool ChoseNow { get; private set; }

    public void SetMessage(string text)
    {
        MessageText.Text = text;
    }

    private void PlaceInCorner()
    {
        Screen? screen = Screens.ScreenFromWindow(this) ?? Screens.Primary;
        if (screen is null)
        {
            return;
        }

        PixelRect workingArea = screen.WorkingArea;
        double scaling = screen.Scaling;
        // WorkingArea is in physical pixels, so DIP sizes are scaled: 380 wide at 1.5 scaling is
        // 570 pixels, and the 16 margin becomes 24.
        int width = (int)(ClientSize.Width * scaling);
        int height = (int)(ClientSize.Height * scaling);
        // A window not yet measured is left where it is.
        if (width <= 0 || height <= 0)
        {
            return;
        }

        int marginX = (int)(16 * scaling);
        int marginY = (int)(16 * scaling);

        Position = new PixelPoint(
            workingArea.Right - width - marginX,
            workingArea.Bottom - height - marginY);
    }

    private void ChooseNow_Click(object? sender, RoutedEventArgs e)
    {
        ChoseNow = true;
        Close();
    }

    private void Later_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}
