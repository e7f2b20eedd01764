/*
 * Checks a recent screenshot item's age text across its bands (seconds, minutes, hours, older
 * dates), and that bytes which are not an image still give an item.
 */
using System.Globalization;
using Agent.Models;
using Agent.ViewModels;
using Avalonia.Headless.XUnit;

namespace Agent.Tests;

public class RecentScreenshotItemTests
{
    /// <summary>
    /// The timestamp lies the given span before now; a null thumbnail becomes an empty array.
    /// </summary>
    private static RecentScreenshotItem Taken(TimeSpan ago, byte[]? thumbnail = null) =>
        RecentScreenshotItem.TryCreate(new RecentScreenshot(Guid.NewGuid(), DateTime.UtcNow - ago, thumbnail ?? []))!;

    [AvaloniaFact]
    public void AgeText_follows_its_bands()
    {
        Assert.Equal("Just now", Taken(TimeSpan.FromSeconds(59)).AgeText);
        // A negative span puts the timestamp five minutes ahead, and that still reads "Just now".
        Assert.Equal("Just now", Taken(TimeSpan.FromMinutes(-5)).AgeText);
        Assert.Equal("1 min ago", Taken(TimeSpan.FromMinutes(1)).AgeText);
        // 59.9 minutes reads as 59, so the minutes are expected to be cut off, not rounded.
        Assert.Equal("59 min ago", Taken(TimeSpan.FromMinutes(59.9)).AgeText);

        var threeDaysAgo = TimeSpan.FromDays(3);
        Assert.Equal((DateTime.UtcNow - threeDaysAgo).ToLocalTime().ToString("MMM d", CultureInfo.InvariantCulture),
            Taken(threeDaysAgo).AgeText);

        // The hours band needs the timestamp to fall on today's local date.
        Assert.SkipWhen(DateTime.Now.TimeOfDay < TimeSpan.FromMinutes(62), "too early in the day for an hour ago");
        Assert.Equal("1 h ago", Taken(TimeSpan.FromMinutes(61)).AgeText);
    }

    [AvaloniaFact]
    public void An_undecodable_thumbnail_gives_an_item_without_a_preview()
    {
        var item = Taken(TimeSpan.Zero, [1, 2, 3]);

        Assert.False(item.HasPreview);
        Assert.Equal("Just now", item.AgeText);
    }
}
