/// <summary>
/// Three priorities in ascending order: Low is 0, Normal 1 and High 2.
/// </summary>
internal enum Priority : int {
    Low = 0,
    Normal = 1,
    High = 2,
}
