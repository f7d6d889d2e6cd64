/*
 * Byte-packed 16-byte record; Pack = 1 leaves Row at offset 1 with no padding after Mode.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct MixedWordRecord
{
	public byte Mode;

	public ushort Row;

	public ushort Column;

	public ushort Height;

	public ushort Span;

	public ushort Style;

	public ushort Border;

	public ushort Format;

	public byte Locked;
}
