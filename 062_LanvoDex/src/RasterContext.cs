/*
 * Raster drawing context holding a brush rectangle, edge coordinates, raster mode and size. It
 * also holds a font matrix, stride, depth, pitch, offset, origin, flags, and row and column
 * counts.
 */
using LanvoDex.Native;

internal struct RasterContext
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
}
