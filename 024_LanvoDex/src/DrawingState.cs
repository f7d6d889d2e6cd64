/*
 * A mutable value type that gathers position, size, layout, alpha, colour, a native handle and an
 * integer array into one record. Copies of the record share the array.
 */
using System;
using System.Web;
using LanvoDex.Native;
using System.Web.SessionState;

internal struct DrawingState
{
	public int X;

	public int Y;

	public int Width;

	public int Height;

	public int Flags;

	public int Stride;

	public int Alpha;

	public uint Color;

	public int Count;

	public nint Handle;

	public int Length;

	public int[] Values;
}
