/*
 * Fixed binary record packed to 16 bytes, with its two uint fields at offsets 4 and 12.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 2)]
internal struct DoubleWordRecord
{
	public ushort Type;

	public ushort Index;

	public uint Size;

	public ushort Count;

	public ushort Extra;

	public uint Checksum;
}
