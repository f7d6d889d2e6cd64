/// <summary>
/// Four contiguous codes, 0 to 3, with placeholder names only.
/// </summary>
internal enum ZoomLevel : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3
}
