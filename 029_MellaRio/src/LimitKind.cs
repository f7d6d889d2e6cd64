/// <summary>
/// Unbounded takes int.MaxValue, far above First (0) and Second (1).
/// </summary>
internal enum LimitKind
{
    First,
    Second,
    Unbounded = 2147483647
}
