/*
 * A popup window that lists the view model's tasks and adds new ones to the selected project. It
 * keeps its own Rows collection, rebuilt from scratch whenever the view model's tasks, selected
 * task or selected project change, and it drops those subscriptions when it closes. Adding checks
 * the typed title and a chosen project, then hands the work to the view model and shows a result
 * message. Escape, the close button or losing focus all close it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Agent.Models;
using Agent.Services;
using Agent.ViewModels;

namespace Agent.Views
{
    public partial class ManageTaskWindow : Window
    {
        /// <summary>
        /// Stays null when only the parameterless constructor runs, which is why RebuildRows and
        /// AddAsync check it before use.
        /// </summary>
        private readonly MainWindowViewModel _viewModel;
        /// <summary>
        /// Set once closing starts or a focus-loss close is queued, so a later Deactivated event
        /// does not post a second Close.
        /// </summary>
        private bool _closeRequested;

        public ObservableCollection<TaskRow> Rows { get; } = new ObservableCollection<TaskRow>();

        public ManageTaskWindow()
        {
            InitializeComponent();
            Classes.Add(AgentAppInfo.UiModeClass);
            CloseWhenClickedOutside();

            // Escape closes the popup.
            KeyDown += (_, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
            };
        }

        /// <summary>
        /// Chaining to the parameterless constructor runs InitializeComponent first, so TaskList,
        /// NewTaskBox and the other controls exist before they are used here.
        /// </summary>
        public ManageTaskWindow(MainWindowViewModel viewModel) : this()
        {
            _viewModel = viewModel;
            DataContext = viewModel;
            TaskList.ItemsSource = Rows;

            viewModel.Tasks.CollectionChanged += Tasks_CollectionChanged;
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            // The view model outlives this window, so without these removals its events would keep
            // rebuilding rows for a closed window and keep it referenced.
            Closed += (_, _) =>
            {
                viewModel.Tasks.CollectionChanged -= Tasks_CollectionChanged;
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            };

            RebuildRows();

            // Put the cursor straight in the box so typing and Enter work immediately.
            Opened += (_, _) => NewTaskBox.Focus();
        }

        private void Tasks_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RebuildRows();
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The current task is listed first and marked, and switching project
            // replaces the whole task list, so the rows need rebuilding.
            if (e.PropertyName == nameof(MainWindowViewModel.SelectedTask)
                || e.PropertyName == nameof(MainWindowViewModel.SelectedProject))
            {
                RebuildRows();
            }
        }

        private void RebuildRows()
        {
            if (_viewModel == null)
            {
                return;
            }

            var currentId = _viewModel.SelectedTask?.Id;
            Rows.Clear();
            // Sorting descending on a bool puts true first. For example, with current task "Zeta",
            // "Beta" InProgress and "Alpha" not, the order is Zeta, Beta, Alpha.
            var ordered = _viewModel.Tasks
                .OrderByDescending(t => t.Id == currentId)
                .ThenByDescending(t => string.Equals(t.Status, "InProgress", StringComparison.OrdinalIgnoreCase))
                .ThenBy(t => t.Title);
            foreach (var task in ordered)
            {
                Rows.Add(new TaskRow(task, task.Id == currentId));
            }
            // The placeholder text shows only when no rows were added.
            EmptyTasksText.IsVisible = Rows.Count == 0;
        }

        private async void Add_Click(object sender, RoutedEventArgs e)
        {
            await AddAsync();
        }

        private async void NewTaskBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }
            // Marking Enter handled stops the key from being processed further after the add is
            // started.
            e.Handled = true;
            await AddAsync();
        }

        private async Task AddAsync()
        {
            var title = NewTaskBox.Text?.Trim();
            // A missing view model also ends up here, so it shows the same "type a name" message.
            if (_viewModel == null || string.IsNullOrWhiteSpace(title))
            {
                AddMessageText.Text = "Type a task name first.";
                AddMessageText.IsVisible = true;
                NewTaskBox.Focus();
                return;
            }

            if (_viewModel.SelectedProject == null)
            {
                AddMessageText.Text = "Choose a project first, in the Project dropdown on the main screen.";
                AddMessageText.IsVisible = true;
                return;
            }

            // The view model selects the new task once it has loaded.
            await _viewModel.AddTaskToSelectedProjectAsync(title);
            // The box is cleared only after the add completes. If the call throws, the typed title
            // stays and no message is set.
            NewTaskBox.Text = string.Empty;
            AddMessageText.Text = $"\"{title}\" was added and selected.";
            AddMessageText.IsVisible = true;
        }

        private void Header_PointerPressed(object sender, PointerPressedEventArgs e)
        {
            // Only the left button starts a drag, and BeginMoveDrag lets the platform move the
            // window.
            if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
            {
                BeginMoveDrag(e);
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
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
                // Posting defers Close until the Deactivated handler has returned instead of
                // closing inside it.
                Dispatcher.UIThread.Post(Close);
            };
        }

        private void HelpToggle_Click(object sender, RoutedEventArgs e)
        {
            HelpPanel.IsVisible = !HelpPanel.IsVisible;
            // The "open" class follows the panel's visibility, so styles can show the toggle's
            // state.
            HelpToggle.Classes.Set("open", HelpPanel.IsVisible);
        }
    }
}
