/*
 * Covers tracking from the main screen. Start takes a screenshot at once, shows a reminder when no
 * task is chosen, and puts only the chosen task in progress; the view model keeps only the newest
 * six screenshots with their full images.
 */
using Agent.Services;
using Agent.Views;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media.Imaging;
using static Agent.Tests.TestApp;

namespace Agent.Tests;

public class TrackingTests : MainScreenTest
{
    [AvaloniaFact]
    public void Starting_takes_a_screenshot_that_opens_full_size_in_the_viewer()
    {
        // Start_Click starts tracking and captures straight away, so exactly one item is listed.
        Click(Named<Button>(Main, "StartButton"));

        var item = Assert.Single(ViewModel.RecentScreenshots);
        Assert.Equal("Just now", item.AgeText);
        var listed = Buttons(Named<ItemsControl>(Main, "ScreenshotList")).Single(b => b.Tag == item);
        Click(listed);

        var viewer = Main.OwnedWindows.OfType<ScreenshotViewerWindow>().Single();
        var image = Assert.IsType<Bitmap>(Named<Image>(viewer, "ScreenshotImage").Source);
        // The viewer's image is expected to be a different bitmap from the preview and as wide as
        // the main screen's client area, the size CapturePng renders.
        Assert.NotSame(item.Preview, image);
        Assert.Equal((int)Main.ClientSize.Width, image.PixelSize.Width);
        Assert.False(Named<ProgressBar>(viewer, "LoadingBar").IsVisible);
        Assert.StartsWith($"Captured at {item.TimeText} (just now)", Named<TextBlock>(viewer, "CaptionText").Text);
    }

    [AvaloniaFact]
    public async Task Starting_with_no_task_shows_the_reminder_whose_Choose_now_is_remembered()
    {
        await ViewModel.AddProjectAsync("Website");
        Click(Named<Button>(Main, "StartButton"));

        var reminder = Main.OwnedWindows.OfType<SelectionReminderWindow>().Single();
        Assert.Equal("Choose a task on the main screen, so this time is recorded against it.",
            Named<TextBlock>(reminder, "MessageText").Text);
        // The button with the "primary" style class is taken to be Choose now.
        Click(Buttons(reminder).Single(b => b.Classes.Contains("primary")));
        Assert.True(reminder.ChoseNow);
        Assert.False(reminder.IsVisible);
    }

    [AvaloniaFact]
    public async Task Starting_with_a_task_shows_no_reminder_and_puts_only_that_task_in_progress()
    {
        await ViewModel.AddProjectAsync("Website");
        await ViewModel.AddTaskToSelectedProjectAsync("Homepage");
        await ViewModel.AddTaskToSelectedProjectAsync("Blog");
        ViewModel.StartTracking();
        ViewModel.SelectedTask = ViewModel.Tasks[0];
        Click(Named<Button>(Main, "StartButton"));

        Assert.Empty(Main.OwnedWindows.OfType<SelectionReminderWindow>());
        Assert.Equal(["InProgress", "ToDo"], ViewModel.Tasks.Select(t => t.Status));
        // MarkInProgress replaced the records, so this compares record values with the new Tasks
        // entry.
        Assert.Equal(ViewModel.Tasks[0], ViewModel.SelectedTask);
        Assert.True(ViewModel.IsTrackingActive);
    }

    [AvaloniaFact]
    public void Only_the_newest_screenshots_are_kept_with_their_full_images()
    {
        var png = ScreenCapture.CapturePng(Main);
        // Six fill the list to its limit; the seventh pushes out the last item, the oldest, since
        // new ones go in at the front.
        for (var i = 0; i < 6; i++)
        {
            ViewModel.AddScreenshot(png);
        }
        var oldest = ViewModel.RecentScreenshots[^1];
        ViewModel.AddScreenshot(png);

        Assert.Equal(6, ViewModel.RecentScreenshots.Count);
        Assert.DoesNotContain(oldest, ViewModel.RecentScreenshots);
        // The dropped item's full image went with it, so its id now gives null.
        Assert.Null(ViewModel.GetScreenshotImageAsync(oldest.Id).Result);
        // AddScreenshot stores the given array itself, so the newest id returns the same instance.
        Assert.Same(png, ViewModel.GetScreenshotImageAsync(ViewModel.RecentScreenshots[0].Id).Result);
    }
}
