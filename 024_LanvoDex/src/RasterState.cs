/*
 * A mutable value type holding the state of a raster operation: bounds, start and end coordinates,
 * a raster code, dimensions, a transform, layout counts, and colour and mask values. With more
 * than twenty fields, the whole struct is copied on every assignment or by-value pass, so changes
 * made to a copy never reach the original.
 */
using LanvoDex.Native;
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Security;

internal struct RasterState
{
	public IntRect2 Bounds;

	public int StartX;

	public int StartY;

	public int EndX;

	public int EndY;

	public RASTER_CODE Code;

	public int Width;

	public int Height;

	public AffineMatrix Transform;

	public int Stride;

	public int Phase;

	public int Rows;

	public int Columns;

	public int Flags;

	public uint Color;

	public int Spans;

	public int Count;

	public int Offset;

	public int Pitch;

	public int Depth;

	public int Index;

	public uint Mask;
}
