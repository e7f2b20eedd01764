/*
 * Shows one recent screenshot: the item's thumbnail appears at once, then, when the window opens,
 * the full image bytes are fetched through the view model and replace it if they decode. Escape or
 * the close button closes the window, and dragging the header moves it.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Agent.Services;
using Agent.ViewModels;
using System;
using System.IO;

namespace Agent.Views;

public partial class ScreenshotViewerWindow : Window
{
    public ScreenshotViewerWindow()
    {
        InitializeComponent();
        Classes.Add(AgentAppInfo.UiModeClass);
        KeyDown += (_, e) =>
        {
            if (e.Key == Avalonia.Input.Key.Escape)
            {
                Close();
            }
        };
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so the components exist and the Escape
    /// handler is attached before the caption and image are set.
    /// </summary>
    public ScreenshotViewerWindow(MainWindowViewModel viewModel, RecentScreenshotItem item)
        : this()
    {
        CaptionText.Text = $"Captured at {item.TimeText} ({item.AgeText.ToLowerInvariant()})";
        ScreenshotImage.Source = item.Preview;

        // The fetch starts only once the window is shown, so the thumbnail stays visible while it
        // runs.
        Opened += async (_, _) =>
        {
            var bytes = await viewModel.GetScreenshotImageAsync(item.Id);
            // The loading bar hides whatever the fetch returns.
            LoadingBar.IsVisible = false;
            // Null or empty bytes leave the thumbnail in place.
            if (bytes == null || bytes.Length == 0)
            {
                return;
            }

            try
            {
                using var stream = new MemoryStream(bytes);
                ScreenshotImage.Source = new Bitmap(stream);
            }
            catch
            {
                // Keep the preview thumbnail if the full image cannot be decoded.
            }
        };
    }

    private void Header_PointerPressed(object? sender, Avalonia.Input.PointerPressedEventArgs e)
    {
        // Only a left-button press starts the drag.
        if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
        {
            BeginMoveDrag(e);
        }
    }

    private void Close_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}
