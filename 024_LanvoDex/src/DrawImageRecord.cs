/// <summary>
/// Holds one image draw record: bounds, destination position and size, source position, extents,
/// mode, raster operation, text color, and the offset and size of its bits.
/// </summary>
internal struct DrawImageRecord
{
    public BoundingBox3 Bounds;

    public int X;

    public int Y;

    public int Width;

    public int Height;

    public int SourceX;

    public int SourceY;

    public int ExtX;

    public int ExtY;

    public int Mode;

    public uint RasterOperation;

    public int Offset;

    public uint TextColor;

    public int BitsOffset;

    public int BitsSize;
}
