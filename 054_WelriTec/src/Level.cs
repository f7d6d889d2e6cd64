/// <summary>
/// Three levels ordered Low 0, Medium 1 and High 2, so they compare numerically.
/// </summary>
internal enum Level : int {
    Low = 0,
    Medium = 1,
    High = 2,
}
