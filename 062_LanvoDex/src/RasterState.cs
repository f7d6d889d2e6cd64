/*
 * Starts with the same fields in the same order as RasterContext, then adds a slice count, three
 * extra ints and extra flags, so the two share a leading layout.
 */
using LanvoDex.Native;

internal struct RasterState
{
	public IntRectangle Brush;

	public int Left;

	public int Top;

	public int Right;

	public int Bottom;

	public RASTER_CODE Mode;

	public int Width;

	public int Height;

	public TransformMatrix4 Font;

	public int Stride;

	public int Depth;

	public int Pitch;

	public int Offset;

	public int Origin;

	public uint Flags;

	public int Rows;

	public int Columns;

	public int Slices;

	public int ExtraX;

	public int ExtraY;

	public int ExtraZ;

	public uint ExtraFlags;
}
