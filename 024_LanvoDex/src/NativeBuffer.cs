/*
 * A value type that holds bounds, flags, a size and two arrays. Each array is annotated with
 * MarshalAs for native array marshalling.
 */
using System;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.SessionState;

internal struct NativeBuffer
{
	public IntRect2 Bounds;

	public uint Flags;

	public uint Size;

	[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysUInt)]
	public uint[] Values;

	[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 1)]
	public MarshalElement[] Elements;
}
