/*
 * Size-prefixed native record holding flags, a handle, origin and extent points, and a style. It
 * also carries five pointer-and-length pairs for name, class, title, data and extra, plus a
 * context pointer.
 */
using System;

internal struct LayoutRecord
{
	public uint Size;
	public uint Flags;
	public IntPtr Handle;
	public Point2 Origin;
	public IntPtr NamePointer;
	public uint NameLength;
	public IntPtr ClassPointer;
	public uint ClassLength;
	public IntPtr TitlePointer;
	public uint TitleLength;
	public IntPtr DataPointer;
	public uint DataLength;
	public IntPtr ExtraPointer;
	public uint ExtraLength;
	public uint Style;
	public Point2 Extent;
	public IntPtr Context;
}
