/*
 * Lays out font header fields in declared order: version and revision, flags, bounding values,
 * style, a fixed-length Panose array and reserved slots.
 */
using System;
using System.Runtime.InteropServices;

internal struct FontHeaderData
{
	public int Version;
	public uint FontRevision;
	public short Magic;
	public short Flags;
	public int XMin;
	public int YMin;
	public int XMax;
	public short YMax;
	public short MacStyle;
	/// <summary>
	/// ByValArray with SizeConst 32 embeds Panose inline as 32 ints, or 128 bytes, in the marshaled
	/// struct instead of as a reference.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
	public int[] Panose;
	public int Reserved1;
	public int Reserved2;
	public int Reserved3;
	public short LowestRecPpem;
	public byte DirectionHint;
	public byte IndexToLocFormat;
	public short GlyphDataFormat;
	public short Reserved4;
	public short Reserved5;
	public short Reserved6;
	public short Reserved7;
	public short Reserved8;
	public short Reserved9;
	public short Reserved10;
}
