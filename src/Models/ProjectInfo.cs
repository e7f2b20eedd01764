namespace Agent.Models;

/// <summary>A project the user can track time on.</summary>
public sealed record ProjectInfo(Guid Id, string Name);
