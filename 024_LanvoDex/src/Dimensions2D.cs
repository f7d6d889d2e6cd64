/// <summary>
/// Pairs an integer width and height, with no check on their sign.
/// </summary>
internal struct Dimensions2D
{
    public int Width;
    public int Height;
}
