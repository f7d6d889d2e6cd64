/*
 * COM-visible point whose X and Y marshal as four-byte signed integers.
 */
using System.Runtime.InteropServices;

[ComVisible(true)]
internal struct NativePoint
{
	[MarshalAs(UnmanagedType.I4)]
	public int X;

	[MarshalAs(UnmanagedType.I4)]
	public int Y;
}
