/*
 * Reads and writes a record header made of a 16-bit code word, a 32-bit offset and a 16-bit length
 * word, exposing each part through a property that forwards to the base.
 */
using System.IO;

internal class RecordHeader : RecordBase
{
	public short Code
	{
		get
		{
			return base.Code;
		}
		set
		{
			base.Code = value;
		}
	}

	public bool IsFlagged
	{
		get
		{
			return base.IsFlagged;
		}
		set
		{
			base.IsFlagged = value;
		}
	}

	public uint Offset
	{
		get
		{
			return base.Offset;
		}
		set
		{
			base.Offset = value;
		}
	}

	public short Length
	{
		get
		{
			return Length2;
		}
		set
		{
			Length2 = value;
		}
	}

	/// <summary>
	/// Bits 0 to 11 give Code and bit 12 gives IsFlagged, while bits 13 to 15 are dropped. Length2
	/// is the length word shifted right by 4, so its low 4 bits are lost.
	/// </summary>
	protected override void ReadFields(BinaryReader reader)
	{
		ushort num = reader.ReadUInt16();
		base.Code = (short)(num & 0xFFF);
		base.IsFlagged = ((num >> 12) & 1) == 1;
		base.Offset = reader.ReadUInt32();
		num = reader.ReadUInt16();
		Length2 = (short)(num >> 4);
	}

	/// <summary>
	/// Mirrors ReadFields: code 0x123 with the flag set writes 0x1123, and the length goes back
	/// shifted left by 4 with zero low bits.
	/// </summary>
	protected override void WriteFields(BinaryWriter writer)
	{
		ushort value = (ushort)((base.Code | (base.IsFlagged ? 4096 : 0)) & 0xFFFF);
		writer.Write(value);
		writer.Write(base.Offset);
		writer.Write((ushort)(Length2 << 4));
	}
}
