internal enum PivotFieldKind : int
{
    /// <summary>
    /// This enum has five codes, 0 to 4.
    /// </summary>
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Double = 5,
    Single = 6,
    ThickThin = 7,
    ThinThick = 8,
    Triple = 9
}
