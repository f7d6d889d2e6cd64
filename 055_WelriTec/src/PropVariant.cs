/*
 * A byte-packed explicit layout: a short sits at offset 0 and all value fields share offset 8, so
 * writing one overwrites the others. A native integer at offset 12 overlaps the upper bytes of the
 * 8-byte values.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Pack = 1)]
internal struct PropVariant
{
	[FieldOffset(0)]
	public short LeadingShort;

	[FieldOffset(8)]
	public nint PointerValue;

	[FieldOffset(8)]
	public byte ByteValue;

	[FieldOffset(8)]
	public int IntValue;

	[FieldOffset(8)]
	public bool BoolValue;

	[FieldOffset(8)]
	public long LongValue;

	[FieldOffset(8)]
	public double DoubleValue;

	[FieldOffset(8)]
	public short HighShort;

	[FieldOffset(12)]
	public nint NativeIntAt12;
}
