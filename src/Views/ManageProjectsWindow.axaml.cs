/*
 * A dialog that lists the view model's projects, lets the user add one by name or mark one done,
 * and closes after either succeeds, on Escape, on the close button, or when it loses focus. The
 * row list is never edited in place: any change to the project collection, the selected project or
 * the tracking flag rebuilds it from scratch. Handlers on the view model are attached in its
 * constructor and detached on Closed, so the view model stops referencing the window once it
 * closes.
 */
using System.Collections.ObjectModel;
using Agent.ViewModels;
using Agent.Services;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;

namespace Agent.Views;

public partial class ManageProjectsWindow : Window
{
    private readonly MainWindowViewModel _viewModel;
    /// <summary>
    /// Set as soon as any close starts, so Deactivated posts at most one Close and ignores the
    /// deactivation caused by the window closing itself.
    /// </summary>
    private bool _closeRequested;

    public ObservableCollection<ProjectRow> Rows { get; } = [];

    /// <summary>
    /// Used alone, this constructor leaves _viewModel null; every handler checks for that, so the
    /// window shows no rows and adds nothing.
    /// </summary>
    public ManageProjectsWindow()
    {
        InitializeComponent();
        Classes.Add(AgentAppInfo.UiModeClass);
        CloseWhenClickedOutside();
        DataContext = this;
        KeyDown += (_, e) =>
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        };
    }

    public ManageProjectsWindow(MainWindowViewModel viewModel)
        : this()
    {
        _viewModel = viewModel;
        _viewModel.Projects.CollectionChanged += Projects_CollectionChanged;
        _viewModel.PropertyChanged += ViewModel_PropertyChanged;
        Closed += (_, _) =>
        {
            _viewModel.Projects.CollectionChanged -= Projects_CollectionChanged;
            _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
        };

        RebuildRows();
        Opened += (_, _) => NewProjectBox.Focus();
    }

    private void Projects_CollectionChanged(object? sender,
        System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        RebuildRows();
    }

    private void ViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName is nameof(MainWindowViewModel.SelectedProject)
            or nameof(MainWindowViewModel.IsTrackingActive))
        {
            // The state dot and the Done button both follow the current
            // selection and the tracker state, so rebuild the rows rather than
            // wiring each row up individually.
            RebuildRows();
        }
    }

    private void RebuildRows()
    {
        if (_viewModel is null)
        {
            return;
        }

        var currentId = _viewModel.SelectedProject?.Id;
        var tracking = _viewModel.IsTrackingActive;

        Rows.Clear();
        // Ordering by a bool descending puts true first: with projects B, A and current C, the
        // rows read C, A, B.
        foreach (var project in _viewModel.Projects
                     .OrderByDescending(p => p.Id == currentId)
                     .ThenBy(p => p.Name))
        {
            var isCurrent = project.Id == currentId;
            // Only the project actually being tracked is off-limits. Any other
            // project, including the current one once tracking has stopped, can
            // be marked done.
            var canMarkDone = !(isCurrent && tracking);
            Rows.Add(new ProjectRow(project, isCurrent, canMarkDone));
        }

        EmptyText.IsVisible = Rows.Count == 0;
    }

    private void Done_Click(object? sender, RoutedEventArgs e)
    {
        // The row comes from the clicked control's Tag, and CanMarkDone is checked again so the
        // tracked project is never hidden even if the button fires.
        if (_viewModel is null || sender is not Control { Tag: ProjectRow row } || !row.CanMarkDone)
        {
            return;
        }

        _viewModel.HideProject(row.Project.Id);
        // The row disappears, so there is nothing left here to show.
        Close();
    }

    private async void Add_Click(object? sender, RoutedEventArgs e)
    {
        await AddAsync();
    }

    private async void NewProjectBox_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            e.Handled = true;
            await AddAsync();
        }
    }

    private async Task AddAsync()
    {
        // After trimming, null, empty or blank input takes the message branch and never reaches
        // the view model.
        var name = NewProjectBox.Text?.Trim();
        if (_viewModel is null || string.IsNullOrWhiteSpace(name))
        {
            ShowMessage("Type a project name first.");
            NewProjectBox.Focus();
            return;
        }

        await _viewModel.AddProjectAsync(name);
        // The box is cleared before the outcome is checked, so after a failure the message shows
        // but the name must be typed again.
        NewProjectBox.Text = string.Empty;

        // A failure shows its reason here, where the user is working; a
        // success closes the dialog.
        if (_viewModel.HasTaskActionMessage)
        {
            ShowMessage(_viewModel.TaskActionMessage);
            return;
        }

        Close();
    }

    private void ShowMessage(string text)
    {
        MessageText.Text = text;
        MessageText.IsVisible = true;
    }

    private void Header_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
        {
            BeginMoveDrag(e);
        }
    }

    private void Close_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }

    private void CloseWhenClickedOutside()
    {
        Closing += (_, _) => _closeRequested = true;
        Deactivated += (_, _) =>
        {
            if (_closeRequested)
            {
                return;
            }

            _closeRequested = true;
            // Close is posted rather than called, so it runs after the Deactivated event has
            // finished dispatching.
            Dispatcher.UIThread.Post(Close);
        };
    }

    private void HelpToggle_Click(object? sender, RoutedEventArgs e)
    {
        HelpPanel.IsVisible = !HelpPanel.IsVisible;
        // The "open" class follows the panel's visibility, so styles can show the toggle as
        // expanded.
        HelpToggle.Classes.Set("open", HelpPanel.IsVisible);
    }
}
