/// <summary>
/// This enum has three codes, 0 to 2.
/// </summary>
internal enum PictureStretch : int
{
    Stretch0 = 0,
    Stretch1 = 1,
    Stretch2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    CryptoApi = 3,
    None = 4,
    Stretch = 5,
    Tile = 6,
    Xor = 7
}
