/// <summary>
/// Values run 0 to 5 without gaps. default(BlendDirection2) is Direction0.
/// </summary>
internal enum BlendDirection2
{
    Direction0 = 0,
    Direction1 = 1,
    Direction2 = 2,
    Direction3 = 3,
    Direction4 = 4,
    Direction5 = 5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bevel = 6,
    Default = 7,
    DiagonalDown = 8,
    DiagonalUp = 9,
    FromCenter = 10,
    FromCorner = 11,
    Horizontal = 12,
    Miter = 13,
    MiterClipped = 14,
    None = 15,
    Round = 16,
    Vertical = 17
}
