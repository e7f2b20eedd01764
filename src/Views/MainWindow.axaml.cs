using Agent.Services;
using Agent.ViewModels;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;

namespace Agent.Views;

/// <summary>
/// The main screen: choose a project and a task, start or stop tracking, and see the recent
/// screenshots. It opens the popups and takes the screenshots while tracking.
/// </summary>
public partial class MainWindow : Window
{
    private readonly MainWindowViewModel _viewModel;

    /// <summary>After the one taken at the start, a screenshot every ten minutes while tracking.</summary>
    private readonly DispatcherTimer _captureTimer = new() { Interval = TimeSpan.FromMinutes(10) };

    /// <summary>The XAML compiler needs a parameterless constructor; it gets a view model of its own.</summary>
    public MainWindow()
        : this(new MainWindowViewModel())
    {
    }

    public MainWindow(MainWindowViewModel viewModel)
    {
        InitializeComponent();
        Classes.Add(AgentAppInfo.UiModeClass);
        DataContext = _viewModel = viewModel;
        _captureTimer.Tick += (_, _) => CaptureScreenshot();
    }

    // The popups close when clicked outside, so they are owned but not modal: a click on the main
    // screen reaches it and closes the popup.
    private void Projects_Click(object? sender, RoutedEventArgs e)
    {
        new ManageProjectsWindow(_viewModel).Show(this);
    }

    private void AddTask_Click(object? sender, RoutedEventArgs e)
    {
        new ManageTaskWindow(_viewModel).Show(this);
    }

    private void Start_Click(object? sender, RoutedEventArgs e)
    {
        _viewModel.StartTracking();
        if (_viewModel.SelectedTask is null)
        {
            ShowSelectionReminder();
        }
        CaptureScreenshot();
        _captureTimer.Start();
    }

    private void Stop_Click(object? sender, RoutedEventArgs e)
    {
        _captureTimer.Stop();
        _viewModel.StopTracking();
    }

    private void CaptureScreenshot()
    {
        _viewModel.AddScreenshot(ScreenCapture.CapturePng(this));
    }

    private void ShowSelectionReminder()
    {
        var reminder = new SelectionReminderWindow();
        reminder.SetMessage(_viewModel.SelectedProject is null
            ? "Choose a project and a task on the main screen, so this time is recorded against them."
            : "Choose a task on the main screen, so this time is recorded against it.");
        // "Choose now" brings the main screen forward, so its dropdowns are at hand.
        reminder.Closed += (_, _) =>
        {
            if (reminder.ChoseNow)
            {
                Activate();
            }
        };
        // Owned, so it closes with the main screen; not modal, so the user can choose meanwhile.
        reminder.Show(this);
    }

    private async void Screenshot_Click(object? sender, RoutedEventArgs e)
    {
        if (sender is Control { Tag: RecentScreenshotItem item })
        {
            await new ScreenshotViewerWindow(_viewModel, item).ShowDialog(this);
        }
    }
}
