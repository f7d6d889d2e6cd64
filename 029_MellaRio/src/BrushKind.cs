/// <summary>
/// Kind0 to Kind4 run 0 to 4 without gaps; the callers' names after them take fresh values from 5
/// up. default(BrushKind) is Kind0.
/// </summary>
internal enum BrushKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Gradient = 5,
    Hatch = 6,
    Image = 7,
    Texture = 8,
    TiledImage = 9
}
