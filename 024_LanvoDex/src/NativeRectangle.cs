/*
 * Four 32-bit edges in declaration order, matching the left, top, right, bottom layout of a Win32
 * RECT for marshalling.
 */
using System.Runtime.InteropServices;

[ComVisible(true), StructLayout(LayoutKind.Sequential)]
internal struct NativeRectangle
{
	[MarshalAs(UnmanagedType.I4)]
	public int Left;

	[MarshalAs(UnmanagedType.I4)]
	public int Top;

	[MarshalAs(UnmanagedType.I4)]
	public int Right;

	[MarshalAs(UnmanagedType.I4)]
	public int Bottom;

	public NativeRectangle(int left, int top, int right, int bottom)
	{
		this.Left = left;
		this.Top = top;
		this.Right = right;
		this.Bottom = bottom;
	}
}
