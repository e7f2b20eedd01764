namespace Agent.Models;

/// <summary>A task of a project; Status is "ToDo" or "InProgress".</summary>
public sealed record TaskInfo(Guid Id, string Title, string Status);
