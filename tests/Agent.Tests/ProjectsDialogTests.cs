/*
 * Drives the projects popup from a shown main screen through the shared helpers. Each test opens
 * it with the main screen's button, types a name into its box and presses Enter, then checks the
 * view model, the main screen's project dropdown and whether the popup is still visible.
 */
using Agent.Views;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using static Agent.Tests.TestApp;

namespace Agent.Tests;

public class ProjectsDialogTests : MainScreenTest
{
    /// <summary>
    /// Open clicks the named button and takes the one ManageProjectsWindow the main screen then
    /// owns, so the test fails if the click opened none or more than one.
    /// </summary>
    private ManageProjectsWindow OpenDialog() => Open<ManageProjectsWindow>("ProjectsButton");

    private static void Type(Window dialog, string text) => TypeAndEnter(dialog, "NewProjectBox", text);

    [AvaloniaFact]
    public void Typing_a_name_and_Enter_adds_and_selects_the_project_and_closes()
    {
        var dialog = OpenDialog();
        Type(dialog, "Website");

        var project = Assert.Single(ViewModel.Projects);
        Assert.Equal("Website", project.Name);
        Assert.Same(project, ViewModel.SelectedProject);
        Assert.Equal(project, Named<ComboBox>(Main, "ProjectBox").SelectedItem);
        Assert.False(dialog.IsVisible);
    }

    [AvaloniaFact]
    public async Task An_empty_or_listed_name_is_refused_with_a_message_and_the_dialog_stays()
    {
        await ViewModel.AddProjectAsync("Website");
        var dialog = OpenDialog();
        var message = Named<TextBlock>(dialog, "MessageText");

        Type(dialog, "   ");
        Assert.Equal("Type a project name first.", message.Text);

        // This differs only in case from the name added first, and AddProjectAsync compares names
        // ignoring case, so it is refused and the dialog shows the view model's message.
        Type(dialog, "WEBSITE");
        Assert.Equal(ViewModel.TaskActionMessage, message.Text);
        Assert.Contains("already", message.Text);
        Assert.True(message.IsVisible);
        Assert.True(dialog.IsVisible);
        Assert.Single(ViewModel.Projects);
    }

    [AvaloniaFact]
    public async Task Done_is_disabled_for_the_tracked_project_and_hides_another()
    {
        await ViewModel.AddProjectAsync("Other");
        await ViewModel.AddProjectAsync("Tracked");
        // AddProjectAsync selects each new project, so "Tracked" is the selected project when
        // tracking starts.
        ViewModel.StartTracking();
        var dialog = OpenDialog();

        var rows = dialog.Rows.Select(r => r.Name);
        // The tracked project is expected first, though it was added second.
        Assert.Equal(["Tracked", "Other"], rows);
        var done = Buttons(dialog).Where(b => b.Tag is ProjectRow).ToList();
        Assert.False(done[0].IsEnabled);
        Assert.StartsWith("Stop tracking", ToolTip.GetTip(done[0]) as string);

        Click(done[1]);
        Assert.Equal("Tracked", Assert.Single(ViewModel.Projects).Name);
        Assert.False(dialog.IsVisible);
    }
}
