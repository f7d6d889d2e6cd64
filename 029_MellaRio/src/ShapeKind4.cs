internal enum ShapeKind4 : int
{
    /// <summary>
    /// This enum has nine codes, 0 to 8.
    /// </summary>
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bottom = 9,
    BottomLeft = 10,
    BottomRight = 11,
    Center = 12,
    Left = 13,
    ObjectBoundingBox = 14,
    Right = 15,
    TopLeft = 16
}
