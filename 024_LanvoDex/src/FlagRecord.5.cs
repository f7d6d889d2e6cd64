/*
 * Holds a code, hidden bit, offset and level and reads or writes them as eight little-endian
 * bytes. The first word carries a 12-bit code plus the hidden bit at bit 12, then comes a 32-bit
 * offset, then a word with the level in its upper 12 bits.
 */
using System.IO;
internal partial class FlagRecord : BinaryRecord {
	public short GetCode()
	{
		return tph;
	}
	public void SetCode(short value)
	{
		tph = value;
	}
	public bool GetHidden()
	{
		return tpi;
	}
	public void SetHidden(bool value)
	{
		tpi = value;
	}
	public uint GetOffset()
	{
		return tpj;
	}
	public void SetOffset(uint value)
	{
		tpj = value;
	}
	public short GetLevel()
	{
		return tpk;
	}
	public void SetLevel(short value)
	{
		tpk = value;
	}
	protected override void ReadFields(BinaryReader reader)
	{
		ushort num = reader.ReadUInt16();
		// For example, word 0x1ABC gives code 0xABC and hidden true.
		tph = (short)(num & 0xFFF);
		tpi = (num >> 12 & 1) == 1;
		tpj = reader.ReadUInt32();
		num = reader.ReadUInt16();
		tpk = (short)(num >> 4);
	}
	protected override void WriteFields(BinaryWriter writer)
	{
		short num = tph;
		int num2;
		if (tpi) {
			num2 = 4096;
		} else {
			num2 = 0;
		}
		ushort num3 = (ushort)(num | num2);
		writer.Write(num3);
		writer.Write(tpj);
		writer.Write((ushort)(tpk << 4));
	}
}
