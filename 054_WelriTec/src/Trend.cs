/// <summary>
/// Trend given as a sign: Decreasing -1, Steady 0, Increasing 1.
/// </summary>
internal enum Trend : int {
    Decreasing = -1,
    Steady = 0,
    Increasing = 1,
}
