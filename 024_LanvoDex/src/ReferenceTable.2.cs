/*
 * A spr144 table whose values are numbers and whose entries are IndexEntry records. Each entry
 * occupies a fixed slot: reads skip to the slot end and writes pad it. FindEntry maps a value in
 * hlq to the item at the same index in hls.
 */
#region System

using System.Collections;
using System.IO;

#endregion

internal class ReferenceTable : spr144
{
	public ReferenceTable(long size) : base(size)
	{
		// Both constructors set the same slot parameter, so tables built either way use the same
		// layout.
		this.hlv(26L);
	}

	public ReferenceTable()
	{
		this.hlv(26L);
	}

	internal ArrayList IndexList()
	{
		return this.hlq;
	}

	internal ArrayList OffsetList()
	{
		return this.hls;
	}

	protected override object ReadValue(BinaryReader reader)
	{
		return BinaryHelper.hni(reader);
	}

	protected override object ReadEntry(BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		IndexEntry entry = new IndexEntry();
		entry.__n5feceb66ffc86f38d952786c(reader);
		// The position is reset to slot start plus hlu(), whatever number of bytes the entry
		// consumed.
		reader.BaseStream.Position = position + (long)this.hlu();
		return entry;
	}

	protected override void WriteValue(BinaryWriter writer, object value)
	{
		BinaryHelper.hnh(writer, (long)value);
	}

	protected override void WriteEntry(BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		IndexEntry entry = (IndexEntry)value;
		entry.__n353767b239099863e13ca954(writer);
		long length = writer.BaseStream.Position - position;
		// Short entries are zero-padded to 22 bytes. For example, a 15-byte entry gets 7 zero
		// bytes. Longer entries are not trimmed.
		if (length < 22L)
		{
			writer.Write(new byte[22L - length]);
		}
	}

	internal IndexEntry FindEntry(long value)
	{
		int index = -1;
		// The search is linear and returns the first match. A value that is not found gives null.
		for (int i = 0; i < this.hlq.Count; i++)
		{
			if ((long)this.hlq[i] == value)
			{
				index = i;
				break;
			}
		}
		if (index == -1)
		{
			return null;
		}
		return this.OffsetList()[index] as IndexEntry;
	}
}
