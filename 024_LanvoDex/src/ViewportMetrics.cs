/*
 * A value type holding an integer rectangle, a depth, and unsigned flags.
 */
using System;
using System.Web;
using System.Web.SessionState;

internal struct ViewportMetrics
{
	public int X;

	public int Y;

	public int Width;

	public int Height;

	public int Depth;

	public uint Flags;
}
