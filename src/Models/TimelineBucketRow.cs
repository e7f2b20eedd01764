namespace Agent.Models;

/// <summary>One time slot of a timeline column; the timeline that fills it is not part of this code.</summary>
public sealed record TimelineBucketRow;
