/// <summary>
/// Collects a rectangle, four edges, a raster code, source offsets, a stream and bitmap layout with
/// flags and mode.
/// </summary>
internal struct FrameSettings
{
    public NativeRect Bounds;
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public LanvoDex.Native.RASTER_CODE RasterCode;
    public int SourceX;
    public int SourceY;
    public IStream Stream;
    public int Width;
    public int Height;
    public int Stride;
    public int BitsPerPixel;
    public int Planes;
    public uint Flags;
    public int Mode;
    public int Reserved;
}
