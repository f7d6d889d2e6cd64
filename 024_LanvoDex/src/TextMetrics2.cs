/*
 * Holds text metrics: bounds, ascent, descent, edges, height, advance and maximum widths, flags,
 * weight, options and overhang.
 */
using System;

internal struct TextMetrics2
{
	public IntRect2 Bounds;
	public int Ascent;
	public int Descent;
	public int Top;
	public int Left;
	public int Right;
	public int Height;
	public int Bottom;
	public int AdvanceWidth;
	public int MaxWidth;
	public uint Flags;
	public int Weight;
	public uint Options;
	public int Overhang;
	public int Reserved;
}
