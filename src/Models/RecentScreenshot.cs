namespace Agent.Models;

/// <summary>
/// 最近截图记录（内存态）：包含唯一标识、时间戳与缩略图字节。
/// </summary>
public sealed record RecentScreenshot(Guid Id, DateTime TimestampUtc, byte[] Thumbnail);
