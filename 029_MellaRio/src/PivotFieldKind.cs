internal enum PivotFieldKind : int
{
    /// <summary>
    /// This enum has five codes, 0 to 4.
    /// </summary>
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4
}
