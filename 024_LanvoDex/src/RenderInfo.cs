/*
 * Holds a rectangle, a count, flags, an array of handles and an array of packed-point rectangles,
 * with marshaling hints on both arrays.
 */
using System;
using System.Runtime.InteropServices;

internal struct RenderInfo
{
	public IntRect2 Matrix;
	public uint Count;
	public uint Flags;
	[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysUInt)]
	public uint[] Handles;
	[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 1)]
	public PackedPoint[] Rects;
}
