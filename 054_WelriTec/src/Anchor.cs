/// <summary>
/// Six anchor positions numbered 0 to 5; None and Default share the value -1.
/// </summary>
internal enum Anchor : int {
    None = -1,
    TopLeft = 0,
    Top = 1,
    TopRight = 2,
    BottomLeft = 3,
    Bottom = 4,
    BottomRight = 5,
    Default = -1,
}
