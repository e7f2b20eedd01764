namespace Agent.Models;

/// <summary>
/// 表示时间轴上的一整列：某个小时标签以及该小时内的间隔格子（时间槽）。
/// </summary>
public sealed record TimelineHourColumn(string Label, IReadOnlyList<TimelineBucketRow> Slots);
