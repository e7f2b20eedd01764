/*
 * Wraps a recent screenshot for display, decoding its thumbnail bytes into a bitmap once at
 * creation and exposing a clock time and a relative age. TryCreate builds items, and calling
 * RefreshTimeText again updates AgeText, which raises change notification for bound views.
 */
using System;
using System.Globalization;
using System.IO;
using Avalonia.Media.Imaging;
using Agent.Models;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Agent.ViewModels;

public partial class RecentScreenshotItem : ObservableObject
{
    [ObservableProperty]
    private string _ageText = string.Empty;

    private RecentScreenshotItem(Guid id, DateTime timestampUtc, Bitmap? preview)
    {
        Id = id;
        TimestampUtc = timestampUtc;
        Preview = preview;
        // Fills AgeText during construction so a new item already shows an age.
        RefreshTimeText();
    }

    public Guid Id { get; }

    public DateTime TimestampUtc { get; }

    public Bitmap? Preview { get; }

    public bool HasPreview => Preview is not null;

    public string TimeText => TimestampUtc.ToLocalTime().ToString("h:mm tt", CultureInfo.InvariantCulture);

    public void RefreshTimeText()
    {
        var elapsed = DateTime.UtcNow - TimestampUtc;
        // For example, 45 minutes gives "45 min ago", 3 hours on the same local day gives "3 h
        // ago", and an earlier day gives a date such as "Mar 4"; a future timestamp counts as
        // "Just now".
        AgeText = elapsed.TotalMinutes < 1
            ? "Just now"
            : elapsed.TotalMinutes < 60
                ? $"{(int)elapsed.TotalMinutes} min ago"
                : TimestampUtc.ToLocalTime().Date == DateTime.Today
                    ? $"{(int)elapsed.TotalHours} h ago"
                    : TimestampUtc.ToLocalTime().ToString("MMM d", CultureInfo.InvariantCulture);
    }

    public static RecentScreenshotItem? TryCreate(RecentScreenshot screenshot)
    {
        Bitmap? preview = null;
        // An empty thumbnail skips decoding, so Preview stays null and HasPreview is false.
        if (screenshot.Thumbnail.Length > 0)
        {
            try
            {
                using var stream = new MemoryStream(screenshot.Thumbnail);
                preview = new Bitmap(stream);
            }
            catch
            {
                // Don't let a rare decode failure break the whole gallery.
            }
        }

        // Still returns an item when decoding failed, just without a preview.
        return new RecentScreenshotItem(screenshot.Id, screenshot.TimestampUtc, preview);
    }
}
