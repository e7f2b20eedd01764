namespace Agent.Models;

/// <summary>Active vs. total seconds inside one flow chart bucket.</summary>
public readonly record struct BucketActivitySample(int ActiveSeconds, int TotalSeconds);
