/*
 * Groups a header rectangle, an offset, a size and two arrays that are marshaled to native code as
 * array pointers.
 */
using System.Runtime.InteropServices;

internal struct ArrayDescriptor
{
	public IntRectangle Header;

	public uint Offset;

	public uint Size;

	[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysUInt)]
	public uint[] IndexList;

	[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 1)]
	public NativeValue[] Entries;
}
