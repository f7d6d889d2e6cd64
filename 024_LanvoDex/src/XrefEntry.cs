/// <summary>
/// Holds one cross-reference record packed into 8 bytes. The first 16-bit word holds the object
/// number in its low 12 bits and the compressed flag in bit 12. Next comes the 32-bit offset, and
/// the last word holds the generation shifted left by 4.
/// </summary>
internal class XrefEntry : RecordBase
{
	private short objectNumber;

	private bool isCompressed;

	private uint offset;

	private short generation;

	public short ObjectNumber
	{
		get
		{
			return objectNumber;
		}
		set
		{
			objectNumber = value;
		}
	}

	public bool IsCompressed
	{
		get
		{
			return isCompressed;
		}
		set
		{
			isCompressed = value;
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

	public short Generation
	{
		get
		{
			return generation;
		}
		set
		{
			generation = value;
		}
	}

	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		ushort value = reader.ReadUInt16();
		this.objectNumber = (short)(value & 0xFFF);
		this.isCompressed = ((value >> 12) & 1) == 1;
		this.offset = reader.ReadUInt32();
		value = reader.ReadUInt16();
		// The low 4 bits of the last word are dropped on read and written as zeros.
		this.generation = (short)(value >> 4);
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		ushort value = (ushort)(this.objectNumber | (this.isCompressed ? 4096 : 0));
		writer.Write(value);
		writer.Write(this.offset);
		writer.Write((ushort)(this.generation << 4));
	}
}
