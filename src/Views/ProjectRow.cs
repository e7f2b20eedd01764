using Agent.Models;

namespace Agent.Views;

/// <summary>Per-row model for the projects list — bundles the project with the state the row needs to render.</summary>
/// <param name="Project">The underlying project.</param>
/// <param name="IsCurrent">True if the desktop app is currently working on this project.</param>
/// <param name="CanMarkDone">False if the project can't be marked done right now (e.g. while it is being tracked).</param>
public sealed record ProjectRow(ProjectInfo Project, bool IsCurrent, bool CanMarkDone)
{
    /// <summary>
    /// Forwards Project.Name so list bindings can use Name directly on the row.
    /// </summary>
    public string Name => Project.Name;
    /// <summary>
    /// Both branches key only on CanMarkDone, never on IsCurrent, so the blocked text about
    /// stopping tracking appears whenever marking is disallowed, whatever the reason.
    /// </summary>
    public string DoneTooltip => CanMarkDone
        ? "Remove this project from your list. It stays in your company's records."
        : "Stop tracking before marking the project you are working on done.";
}
