using System;

namespace Agent.Models;

/// <summary>Local clock range while the user is away (on break).</summary>
public sealed record BreakPeriod(DateTime StartLocal, DateTime EndLocal);
