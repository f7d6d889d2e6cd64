/*
 * Sequential layout keeps the field order as the memory order for interop. The handles start at
 * IntPtr.Zero and the rectangles start zeroed.
 */
#region Using directives

using System;
using System.Runtime.InteropServices;

#endregion

#region Structures

[StructLayout(LayoutKind.Sequential)]
internal class NativeRegionData
{
	public IntPtr WindowHandle = System.IntPtr.Zero;
	public IntPtr ParentHandle = System.IntPtr.Zero;
	public IntRectangle Bounds = new IntRectangle();
	public IntRectangle ClientBounds = new IntRectangle();
	public CharRange Placement = new CharRange();
}

#endregion
