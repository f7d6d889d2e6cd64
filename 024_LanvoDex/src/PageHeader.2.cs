/*
 * Reads and writes a fixed 8-byte header. The first 16-bit word packs the page index in its low 12
 * bits and the lock flag in bit 12. A 32-bit checksum follows, then a 16-bit word holding the
 * level shifted left by 4.
 */
using System.IO;

internal class PageHeader : SerializableBase
{
	private short pageIndex;
	private bool isLocked;
	private uint checksum;
	private short level;

	public PageHeader()
	{
	}

	public short PageIndex
	{
		get { return pageIndex; }
		set { pageIndex = value; }
	}

	public bool IsLocked
	{
		get { return isLocked; }
		set { isLocked = value; }
	}

	public uint Checksum
	{
		get { return checksum; }
		set { checksum = value; }
	}

	public short Level
	{
		get { return level; }
		set { level = value; }
	}

	protected override void ReadFields(BinaryReader reader)
	{
		ushort bits = reader.ReadUInt16();
		// Masking keeps the index in the range 0–4095, and bits 13–15 are ignored.
		pageIndex = (short)(bits & 0xFFF);
		isLocked = ((bits >> 12) & 1) == 1;
		checksum = reader.ReadUInt32();
		bits = reader.ReadUInt16();
		// The low 4 bits are dropped, so the level is the stored word divided by 16.
		level = (short)(bits >> 4);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		int lockBit = isLocked ? 4096 : 0;
		// For example, index 5 with the lock set gives 5 | 4096 = 4101, which is 0x1005.
		ushort bits = (ushort)(pageIndex | lockBit);
		writer.Write(bits);
		writer.Write(checksum);
		writer.Write((ushort)(level << 4));
	}
}
