/*
 * Lays out font naming and metric fields, with a fixed-size inline name and four tag bytes.
 */
using System.Runtime.InteropServices;

internal struct FontNameData
{
	public int deltaX;
	public uint Revision;
	public uint Checksum;
	public int Unused1;
	public int Unused2;
	public int aY;

	public byte dist;
	public byte Flag2;
	/// <summary>
	/// ByValArray with SizeConst 32 embeds Name inline as 32 chars in the marshaled struct.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
	public char[] Name;
	public short Weight;
	public short Width;
	public int Slant;
	public uint Reserved;
	public uint Offset;

	public short Size;
	public short Spare;
	public byte Tag1;
	public byte Tag2;
	public byte Tag3;
	public byte Tag4;
}
