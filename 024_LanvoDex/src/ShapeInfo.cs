/*
 * Holds bounds, an index and a clip state for a shape.
 */
using System;

internal struct ShapeInfo
{
	public IntRect2 Bounds;
	public int Index;
	public ClipState Clip;
}
