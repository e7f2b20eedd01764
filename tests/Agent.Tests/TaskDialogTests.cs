/*
 * Exercises the task popup and task choice. Tests add tasks through the popup or straight on the
 * view model, then check the selected project's Tasks, the main screen's task dropdown, and the
 * popup's rows and messages.
 */
using Agent.ViewModels;
using Agent.Views;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using static Agent.Tests.TestApp;

namespace Agent.Tests;

public class TaskDialogTests : MainScreenTest
{
    private ManageTaskWindow AddTask(string title)
    {
        // The popup is opened afresh for each title, so each call checks a new owned window.
        var dialog = Open<ManageTaskWindow>("AddTaskButton");
        TypeAndEnter(dialog, "NewTaskBox", title);
        return dialog;
    }

    [AvaloniaFact]
    public async Task Adding_a_task_adds_it_to_the_selected_project_and_selects_it()
    {
        await ViewModel.AddProjectAsync("Website");
        var dialog = AddTask("Homepage");

        var task = Assert.Single(ViewModel.Tasks);
        Assert.Equal(("Homepage", "ToDo"), (task.Title, task.Status));
        Assert.Same(task, ViewModel.SelectedTask);
        Assert.Equal(task, Named<ComboBox>(Main, "TaskBox").SelectedItem);
        Assert.Equal("\"Homepage\" was added and selected.", Named<TextBlock>(dialog, "AddMessageText").Text);
    }

    [AvaloniaFact]
    public void With_no_project_chosen_nothing_is_added()
    {
        // No project was added, so SelectedProject is null and no task can be added.
        var dialog = AddTask("Homepage");

        Assert.Empty(ViewModel.Tasks);
        Assert.StartsWith("Choose a project first", Named<TextBlock>(dialog, "AddMessageText").Text);
    }

    [AvaloniaFact]
    public async Task Rows_list_the_current_task_then_the_one_in_progress_then_by_title()
    {
        await ViewModel.AddProjectAsync("Website");
        await ViewModel.AddTaskToSelectedProjectAsync("B");
        await ViewModel.AddTaskToSelectedProjectAsync("A");
        await ViewModel.AddTaskToSelectedProjectAsync("Z");
        // Each add selects the new task, so "Z" is selected when tracking starts and becomes
        // InProgress; stopping leaves that status, and "B" is then made current.
        ViewModel.StartTracking();
        ViewModel.StopTracking();
        ViewModel.SelectedTask = ViewModel.Tasks[0];

        var dialog = Open<ManageTaskWindow>("AddTaskButton");

        // The current task comes first, then the one in progress, then the rest by title, here
        // only "A".
        Assert.Equal(["B", "Z", "A"], dialog.Rows.Select(r => r.Title));
        Assert.Equal([true, false, false], dialog.Rows.Select(r => r.IsCurrent));
        Assert.Equal(["To do", "In progress", "To do"], dialog.Rows.Select(r => r.StatusText));
    }

    [AvaloniaFact]
    public async Task Choosing_another_project_shows_its_tasks_and_clears_the_task()
    {
        // A view model of its own: the main screen's dropdown would clear the task by itself.
        var viewModel = new MainWindowViewModel();
        await viewModel.AddProjectAsync("Website");
        await viewModel.AddTaskToSelectedProjectAsync("Homepage");
        var website = viewModel.SelectedProject;
        await viewModel.AddProjectAsync("Docs");
        // Adding "Docs" selects it, and it has no tasks yet, so Tasks is emptied.
        Assert.Empty(viewModel.Tasks);

        // OnSelectedProjectChanged refills Tasks from the stored list and clears SelectedTask.
        viewModel.SelectedProject = website;
        Assert.Equal("Homepage", Assert.Single(viewModel.Tasks).Title);
        Assert.Null(viewModel.SelectedTask);
    }
}
