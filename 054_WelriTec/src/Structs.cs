/*
 * Declares interop records: a Unicode-marshaled label with a tag and variant type, a
 * size/format/pointer triple, and a storage medium kind with native handles.
 */
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc.Native;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
[System.CLSCompliant(false)]
internal struct TaggedValue
{
	[MarshalAs(UnmanagedType.LPWStr)]
	public string Label;
	public uint Tag;
	public VARTYPE ValueType;
}

[System.CLSCompliant(false)]
internal struct ClipData
{
	public uint Size;
	public uint Format;
	public nint Data;
}

internal struct StorageMedium
{
	public TYMED MediumKind;
	public nint Handle;
	public nint Reserved;
}
