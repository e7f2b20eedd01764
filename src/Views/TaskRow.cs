/*
 * Wraps a task with a current-row flag for display, reducing its status to two labels.
 */
using Agent.Models;

namespace Agent.Views;

public sealed record TaskRow(TaskInfo Task, bool IsCurrent)
{
    public string Title => Task.Title;
    public bool IsInProgress => string.Equals(Task.Status, "InProgress", System.StringComparison.OrdinalIgnoreCase);
    /// <summary>
    /// Any status other than InProgress in any letter case, including null, shows as To do.
    /// </summary>
    public string StatusText => IsInProgress ? "In progress" : "To do";
}
