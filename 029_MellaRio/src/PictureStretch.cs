/// <summary>
/// This enum has three codes, 0 to 2.
/// </summary>
internal enum PictureStretch : int
{
    Stretch0 = 0,
    Stretch1 = 1,
    Stretch2 = 2
}
