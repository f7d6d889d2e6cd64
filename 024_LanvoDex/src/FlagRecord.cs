/*
 * Holds a record's code, enabled bit, offset and level, and converts them to and from eight bytes:
 * a ushort, a uint and a ushort.
 */
using System.IO;

internal partial class FlagRecord : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public short GetCode()
    {
        return this.vqh;
    }
    
	[System.Runtime.CompilerServices.SpecialName]
	public void SetCode(short value)
	{
		this.vqh = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool GetEnabled()
	{
		return this.vqi;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnabled(bool value)
	{
		this.vqi = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public uint GetOffset()
	{
		return this.vqj;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffset(uint value)
	{
		this.vqj = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public short GetLevel()
	{
		return this.vqk;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public void SetLevel(short value)
	{
		this.vqk = value;
	}
	
	protected override void ReadFields(BinaryReader reader)
	{
		// The first word keeps code in its low 12 bits and enabled in bit 12; bits 13 to 15 are
		// not read.
		ushort num = reader.ReadUInt16();
		this.vqh = (short)(num & 4095);
		this.vqi = ((num >> 12 & 1) == 1);
		this.vqj = reader.ReadUInt32();
		num = reader.ReadUInt16();
		// Level sits in the top 12 bits of the last word, so the low 4 bits are dropped: 48 reads
		// as 3.
		this.vqk = (short)(num >> 4);
	}
	
	protected override void WriteFields(BinaryWriter writer)
	{
		short code = this.vqh;
		// Packs the fields as ReadFields unpacks them: code 5 with enabled set gives 4096 | 5 =
		// 4101, and level 3 is written as 48.
		int enabledBit = this.vqi ? 4096 : 0;
		ushort value = (ushort)(code | enabledBit);
		writer.Write(value);
		writer.Write(this.vqj);
		writer.Write((ushort)(this.vqk << 4));
	}
	
	public FlagRecord()
    {
    }
}
