/// <summary>
/// Integer width and height plus a SizeExtent in one value.
/// </summary>
internal struct SizeInfo
{
    public int Width;

    public int Height;

    public SizeExtent Extent;
}
