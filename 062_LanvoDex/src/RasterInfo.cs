/// <summary>
/// Raster description with bounds, edges, an int mode, size, stride, depth, flags, pitch, a mask,
/// offset and origin.
/// </summary>
internal struct RasterInfo
{
	public IntRectangle Bounds;

	public int Left;

	public int Top;

	public int Right;

	public int Bottom;

	public int Mode;

	public int Width;

	public int Height;

	public int Stride;

	public int Depth;

	public uint Flags;

	public int Pitch;

	public uint Mask;

	public int Offset;

	public int Origin;
}
