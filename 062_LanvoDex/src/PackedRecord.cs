/*
 * Stores a 12-bit code, an enabled bit, a 32-bit offset and a 12-bit weight, packed into two
 * 16-bit words placed around the offset.
 */
using System.IO;

internal class PackedRecord : RecordBase
{
	private short code;
	private bool enabled;
	private uint offset;
	private short weight;

	public short GetCode()
	{
		return this.code;
	}

	public void SetCode(short value)
	{
		this.code = value;
	}

	public bool GetEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	public uint GetOffset()
	{
		return this.offset;
	}

	public void SetOffset(uint value)
	{
		this.offset = value;
	}

	public short GetWeight()
	{
		return this.weight;
	}

	public void SetWeight(short value)
	{
		this.weight = value;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		ushort packed = reader.ReadUInt16();
		// The low 12 bits hold the code and bit 12 holds the enabled flag, while the top three
		// bits are ignored; for example, code 5 with the flag set is read from 0x1005, which is
		// 4101.
		this.code = (short)(packed & 4095);
		this.enabled = ((packed >> 12) & 1) == 1;
		this.offset = reader.ReadUInt32();
		packed = reader.ReadUInt16();
		// The weight sits in the upper 12 bits. Shifting the unsigned word keeps it in the range 0
		// to 4095 and drops the low four bits.
		this.weight = (short)(packed >> 4);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		ushort flag;
		if (this.enabled)
		{
			flag = 4096;
		}
		else
		{
			flag = 0;
		}
		// The code is ORed in without a mask, so it must lie in 0 to 4095 to round-trip without
		// disturbing the enabled bit.
		ushort packed = (ushort)(this.code | flag);
		writer.Write(packed);
		writer.Write(this.offset);
		writer.Write((ushort)(this.weight << 4));
	}
}
