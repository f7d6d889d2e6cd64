/*
 * Array record whose entries are unsigned 32-bit values and whose blocks are 4-byte Int32Record
 * items. GetEntries and GetBlocks expose both lists.
 */
using System.Collections;
using System.IO;

internal class ItemArrayRecord : ArrayRecord
{
	#region  Properties 

	internal ArrayList GetEntries()
	{
		return Entries;
	}

	internal ArrayList GetBlocks()
	{
		return Blocks;
	}

	#endregion

	#region  Methods 

	protected override object ReadEntry(BinaryReader reader)
	{
		return BinaryUtils.ReadUInt32(reader);
	}

	protected override object ReadBlock(BinaryReader reader)
	{
		long start = reader.BaseStream.Position;
		Int32Record block = new Int32Record();
		block.ReadFrom(reader);
		// Seeks to the item-size boundary no matter how much the child consumed, so each block
		// takes exactly four bytes.
		reader.BaseStream.Position = start + GetItemSize();

		return block;
	}

	protected override void WriteEntry(BinaryWriter writer, object entry)
	{
		BinaryUtils.WriteUInt32(writer, (long)entry);
	}

	protected override void WriteBlock(BinaryWriter writer, object block)
	{
		Int32Record record = (Int32Record)block;
		record.WriteTo(writer);
	}

	#endregion

	internal ItemArrayRecord(long length) : base(length)
	{
		// A fixed item size of 4 makes ReadContent read (length - 4) / 8 blocks.
		SetItemSize(4);
	}
}
