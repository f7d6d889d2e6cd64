/// <summary>
/// Four edge wrap values, int 0 through 3.
/// </summary>
internal enum TextureWrap : int
{
    Edge0 = 0,

    Edge1 = 1,

    Edge2 = 2,

    Edge3 = 3
}
