using System.Collections.ObjectModel;
using Agent.Models;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Agent.ViewModels;

/// <summary>
/// State of the main screen, kept in memory: the user's projects and their tasks, what is chosen,
/// the tracker, and the recent screenshots.
/// </summary>
public partial class MainWindowViewModel : ObservableObject
{
    private const int MaxRecentScreenshots = 6;
    private const int ThumbnailWidth = 240;

    /// <summary>Every project's tasks, so choosing a project can refill <see cref="Tasks"/>.</summary>
    private readonly Dictionary<Guid, List<TaskInfo>> _tasksByProject = [];
    private readonly Dictionary<Guid, byte[]> _screenshotImages = [];

    [ObservableProperty]
    private ProjectInfo? _selectedProject;

    [ObservableProperty]
    private TaskInfo? _selectedTask;

    [ObservableProperty]
    private bool _isTrackingActive;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasStatusMessage))]
    private string _statusMessage = string.Empty;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasTaskActionMessage))]
    private string _taskActionMessage = string.Empty;

    public MainWindowViewModel()
    {
        // An age such as "3 min ago" is text fixed when it is set, so every item is refreshed
        // each minute to keep it true.
        DispatcherTimer.Run(() =>
        {
            foreach (var item in RecentScreenshots)
            {
                item.RefreshTimeText();
            }
            return true;
        }, TimeSpan.FromMinutes(1));
    }

    public ObservableCollection<ProjectInfo> Projects { get; } = [];

    /// <summary>The selected project's tasks, in the order they were added.</summary>
    public ObservableCollection<TaskInfo> Tasks { get; } = [];

    /// <summary>Newest first.</summary>
    public ObservableCollection<RecentScreenshotItem> RecentScreenshots { get; } = [];

    public bool HasStatusMessage => !string.IsNullOrWhiteSpace(StatusMessage);

    public bool HasTaskActionMessage => !string.IsNullOrWhiteSpace(TaskActionMessage);

    partial void OnSelectedProjectChanged(ProjectInfo? value)
    {
        // Tasks is refilled rather than replaced, so the views subscribed to it keep listening.
        Tasks.Clear();
        if (value is not null && _tasksByProject.TryGetValue(value.Id, out var tasks))
        {
            foreach (var task in tasks)
            {
                Tasks.Add(task);
            }
        }
        SelectedTask = null;
    }

    public Task AddProjectAsync(string name)
    {
        TaskActionMessage = string.Empty;
        if (Projects.Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)))
        {
            TaskActionMessage = $"\"{name}\" is already in your project list.";
            return Task.CompletedTask;
        }

        var project = new ProjectInfo(Guid.NewGuid(), name);
        Projects.Add(project);
        SelectedProject = project;
        return Task.CompletedTask;
    }

    /// <summary>Takes the project off the list; its tasks are kept, as its tracked time is.</summary>
    public void HideProject(Guid id)
    {
        if (SelectedProject?.Id == id)
        {
            SelectedProject = null;
        }
        var project = Projects.FirstOrDefault(p => p.Id == id);
        if (project is not null)
        {
            Projects.Remove(project);
        }
    }

    public Task AddTaskToSelectedProjectAsync(string title)
    {
        if (SelectedProject is null)
        {
            return Task.CompletedTask;
        }

        var task = new TaskInfo(Guid.NewGuid(), title, "ToDo");
        if (!_tasksByProject.TryGetValue(SelectedProject.Id, out var tasks))
        {
            _tasksByProject[SelectedProject.Id] = tasks = [];
        }
        tasks.Add(task);
        Tasks.Add(task);
        SelectedTask = task;
        return Task.CompletedTask;
    }

    public void StartTracking()
    {
        if (SelectedProject is not null && SelectedTask is not null)
        {
            MarkInProgress(_tasksByProject[SelectedProject.Id], SelectedTask.Id);
        }
        IsTrackingActive = true;
        StatusMessage = SelectedTask is null ? "Tracking started." : $"Tracking \"{SelectedTask.Title}\".";
    }

    public void StopTracking()
    {
        IsTrackingActive = false;
        StatusMessage = "Tracking stopped.";
    }

    /// <summary>
    /// Only one task is in progress at a time: the chosen one becomes "InProgress" and the project's
    /// other one goes back to "ToDo". Tasks holds the same list in the same order, so both are
    /// replaced at one index.
    /// </summary>
    private void MarkInProgress(List<TaskInfo> tasks, Guid chosenId)
    {
        for (var i = 0; i < tasks.Count; i++)
        {
            var inProgress = string.Equals(tasks[i].Status, "InProgress", StringComparison.OrdinalIgnoreCase);
            if (inProgress != (tasks[i].Id == chosenId))
            {
                Tasks[i] = tasks[i] = tasks[i] with { Status = inProgress ? "ToDo" : "InProgress" };
            }
        }
        // The records were replaced, so the selection is pointed at the new one.
        SelectedTask = tasks.First(t => t.Id == chosenId);
    }

    /// <summary>
    /// Keeps a captured PNG: the full image by id for the viewer, and a small thumbnail for the
    /// list. Only the newest few are kept; a dropped one's full image goes with it.
    /// </summary>
    public void AddScreenshot(byte[] png)
    {
        using var source = new MemoryStream(png);
        using var thumbnail = Bitmap.DecodeToWidth(source, ThumbnailWidth);
        using var thumbnailPng = new MemoryStream();
        thumbnail.Save(thumbnailPng, PngBitmapEncoderOptions.Default);

        var screenshot = new RecentScreenshot(Guid.NewGuid(), DateTime.UtcNow, thumbnailPng.ToArray());
        // TryCreate never returns null: an undecodable thumbnail only leaves the item without a preview.
        var item = RecentScreenshotItem.TryCreate(screenshot)!;
        _screenshotImages[screenshot.Id] = png;
        RecentScreenshots.Insert(0, item);
        while (RecentScreenshots.Count > MaxRecentScreenshots)
        {
            _screenshotImages.Remove(RecentScreenshots[^1].Id);
            RecentScreenshots.RemoveAt(RecentScreenshots.Count - 1);
        }
    }

    /// <summary>The full image of a listed screenshot, or null for an id no longer kept.</summary>
    public Task<byte[]?> GetScreenshotImageAsync(Guid id) =>
        Task.FromResult(_screenshotImages.GetValueOrDefault(id));
}
