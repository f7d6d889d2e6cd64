/*
 * Holds one raster item's state: bitmap bounds, origin and advance, raster code, width and height,
 * a matrix and a buffer size. It also carries an edge rectangle, an opaque rectangle with its
 * flags, an x/y offset and clip flags.
 */
using LanvoDex.Native;

internal struct RasterState
{
    public MetafileBounds bitmap;
    public int originX;
    public int originY;
    public int advanceX;
    public int advanceY;
    public LanvoDex.Native.RASTER_CODE rasterCode;
    public int width;
    public int height;
    public NativeMatrix matrix;
    public int bufferSize;
    public int left;
    public int top;
    public int right;
    public int bottom;
    public uint opaqueFlags;
    public int opaqueLeft;
    public int opaqueTop;
    public int opaqueRight;
    public int opaqueBottom;
    public int offsetX;
    public int offsetY;
    public uint clipFlags;

}
