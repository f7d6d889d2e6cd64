/*
 * Glyph rasterisation record combining a double-precision outline, integer pixel bounds, a result
 * code, advances, a byte buffer and flags.
 */
using LanvoDex.Native;

internal struct GlyphRaster
{
	public RectangleD Outline;

	public int MinX;

	public int MinY;

	public int MaxX;

	public int MaxY;

	public RASTER_CODE Code;

	public int Advance;

	public int AdvanceY;

	public ByteBuffer Buffer;

	public int Left;

	public int Top;

	public int Right;

	public int Bottom;

	public int Depth;

	public uint Flags;
}
