/// <summary>
/// CPU tiers ranked from Low 1 to Highest 4, with Unknown as 0.
/// </summary>
internal enum CpuTier : int {
    Unknown = 0,
    Low = 1,
    Medium = 2,
    High = 3,
    Highest = 4,
}
