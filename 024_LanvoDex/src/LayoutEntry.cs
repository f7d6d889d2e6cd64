/*
 * Holds a top-left rectangle, flags and an array of packed points.
 */
using System;

internal struct LayoutEntry
{
	public IntRect2 TopLeft;
	public uint Flags;
	public PackedPoint[] Pnts;
}
