/*
 * Unpacks one 16-bit word into thirteen single-bit flags and a three-bit remainder, then packs
 * them back into the same positions. Only italic, underline and strike have accessors. The other
 * fields are kept, so a read followed by a write reproduces the word.
 */
using System.IO;

internal class FlagsRecord : BinaryRecord
{
	#region  Variables 

	private bool flag0;
	private bool italic;
	private bool flag2;
	private bool flag3;
	private bool flag4;
	private bool flag5;
	private bool flag6;
	private bool flag7;
	private bool underline;
	private bool strike;
	private bool flag10;
	private bool flag11;
	private bool flag12;
	private short reserved;

	#endregion

	#region Properties 

	public bool IsItalic()
	{
		return italic;
	}

	public void SetItalic(bool value)
	{
		italic = value;
	}

	public bool IsUnderline()
	{
		return underline;
	}

	public void SetUnderline(bool value)
	{
		underline = value;
	}

	public bool IsStrike()
	{
		return strike;
	}

	public void SetStrike(bool value)
	{
		strike = value;
	}

	#endregion

	#region  Methods 

	protected override void ReadContent(BinaryReader reader)
	{
		// Bit i sets the field for position i. For example, 0x0302 sets italic (bit 1), underline
		// (bit 8) and strike (bit 9).
		ushort flags = reader.ReadUInt16();
		flag0 = ((flags & 0x0001) == 0x0001);
		italic = ((flags >> 0x0001 & 0x0001) == 0x0001);
		flag2 = ((flags >> 0x0002 & 0x0001) == 0x0001);
		flag3 = ((flags >> 0x0003 & 0x0001) == 0x0001);
		flag4 = ((flags >> 0x0004 & 0x0001) == 0x0001);
		flag5 = ((flags >> 0x0005 & 0x0001) == 0x0001);
		flag6 = ((flags >> 0x0006 & 0x0001) == 0x0001);
		flag7 = ((flags >> 0x0007 & 0x0001) == 0x0001);
		underline = ((flags >> 0x0008 & 0x0001) == 0x0001);
		strike = ((flags >> 0x0009 & 0x0001) == 0x0001);
		flag10 = ((flags >> 0x000A & 0x0001) == 0x0001);
		flag11 = ((flags >> 0x000B & 0x0001) == 0x0001);
		flag12 = ((flags >> 0x000C & 0x0001) == 0x0001);
		// After the shift only bits 13 to 15 remain, so reserved holds a value from 0 to 7.
		reserved = unchecked((short)(flags >> 0x000D));
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		// Each flag goes back to the bit it was read from, and reserved goes to bit 13. unchecked
		// keeps the narrowing from int to ushort from throwing under checked arithmetic.
		ushort flags = unchecked((ushort)((flag0 ? 1 : 0) | (italic ? 1 : 0) << 0x0001 | (flag2 ? 1 : 0) << 0x0002 | (flag3 ? 1 : 0) << 0x0003 | (flag4 ? 1 : 0) << 0x0004 | (flag5 ? 1 : 0) << 0x0005 | (flag6 ? 1 : 0) << 0x0006 | (flag7 ? 1 : 0) << 0x0007 | (underline ? 1 : 0) << 0x0008 | (strike ? 1 : 0) << 0x0009 | (flag10 ? 1 : 0) << 0x000A | (flag11 ? 1 : 0) << 0x000B | (flag12 ? 1 : 0) << 0x000C | reserved << 0x000D));
		writer.Write(flags);
	}

	#endregion
}
