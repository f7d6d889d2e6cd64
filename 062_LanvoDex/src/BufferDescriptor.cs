/*
 * Holds a header rectangle, an offset, a size, an index list and an array of BufferEntry items,
 * with both arrays marshaled as array pointers.
 */
using System.Runtime.InteropServices;

internal struct BufferDescriptor
{
	public IntRectangle Header;

	public uint Offset;

	public uint Size;

	[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysUInt)]
	public uint[] IndexList;

	[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 1)]
	public BufferEntry[] Entries;
}
