/*
 * Three-byte record; Pack = 1 stops it from being padded to 4 bytes.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct ShortByteRecord
{
	public ushort Identifier;

	public byte Kind;
}
