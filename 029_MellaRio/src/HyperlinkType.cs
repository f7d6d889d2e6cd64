/// <summary>
/// This enum has six codes, 0 to 5.
/// </summary>
internal enum HyperlinkType : int
{
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
    Type4 = 4,
    Type5 = 5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    BottomLeft = 6,
    BottomRight = 7,
    Center = 8,
    None = 9,
    TopLeft = 10,
    TopRight = 11
}
