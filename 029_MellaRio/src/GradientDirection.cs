internal enum GradientDirection : int
{
    /// <summary>
    /// This enum has two codes, 0 and 1.
    /// </summary>
    Direction0 = 0,
    Direction1 = 1,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Direction0,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    BottomLeft = 2,
    BottomRight = 3,
    SizeByArea = 4,
    SizeByWidth = 5,
    TopLeft = 6,
    TopRight = 7,
    Vertical = 8,
    Width = 9
}
