/*
 * Byte-packed 8-byte record: an int offset followed by four one-byte colour channels.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct IntByteRecord
{
	public int Offset;

	public byte Red;

	public byte Green;

	public byte Blue;

	public byte Alpha;
}
