/*
 * Reads and writes one fixed-size entry as three little fields: a 16-bit word whose low 12 bits
 * hold the level and bit 12 the hidden flag, a 32-bit offset, and a 16-bit word whose upper 12
 * bits hold the code. ReadFields and WriteFields use the same layout in the same order.
 */
#region using

using LanvoDex.StructureTree;
using LanvoDex.Graphics.Structures.Element;
using LanvoDex.Graphics.Structures;
using System.IO;

#endregion

internal class PackedRecord : EntryListBase {
	private short level;
	private bool isHidden;
	private uint offset;
	private short code;

	#region Properties
	public short Level
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	public uint Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public short Code
	{
		get
		{
			return code;
		}
		set
		{
			code = value;
		}
	}
	#endregion

	protected override void ReadFields(BinaryReader reader)
	{
		ushort od = reader.ReadUInt16();
		level = (short) (od & 0xFFF);
		isHidden = ((od >> 12) & 1) == 1;
		offset = reader.ReadUInt32();

		od = reader.ReadUInt16();
		// The low four bits of the word are dropped and written back as zero; for example, a
		// stored word 0x1234 reads as code 0x123 and writes out as 0x1230.
		code = (short) (od >> 4);
		return;
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		ushort od = (ushort) (level | (isHidden ? 0x1000 : 0x0000));
		writer.Write(od);
		writer.Write(offset);
		writer.Write((ushort) (code << 4));
	}
}
