/*
 * Parses and writes a flat binary table made of an offset array of count+1 unsigned 32-bit values
 * followed by count four-byte item records. Load derives count from the buffer length and fills
 * both arrays, while Allocate sizes them empty for building a table in memory. Save and
 * ComputeSize then rely on the same layout of 8·count+4 bytes.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

[CLSCompliant(false)]
internal class ItemRecordTable : BinaryRecord
{
	internal ItemRecordTable()
	{
	}

	internal ItemRecordTable(byte[] data) : base(data)
	{
	}

	internal ItemRecordTable(Stream stream, int length) : base(stream, length)
	{
	}

	internal override void Load(byte[] data, int offset, int length)
	{
		if (data == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.GetString("", 11));
		}
		if (offset != 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 11), WelriTec.BookmarkStart.GetString("", 11));
		}
		if (length != data.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 11), WelriTec.BookmarkStart.GetString("", 11));
		}
		// Each item adds 8 bytes, one offset plus one 4-byte record, on top of the extra trailing
		// offset; for example, length 36 gives count 4, a 20-byte offset block and 16 bytes of
		// records.
		int count = (length - 4) / 8;
		this.offsets = new uint[count + 1];
		this.items = new ItemRecord[count];
		int offsetsSize = (count + 1) * 4;
		Buffer.BlockCopy(data, 0, this.offsets, 0, offsetsSize);
		offset = offsetsSize;
		for (int index = 0; index < count; index++)
		{
			this.items[index] = new ItemRecord();
			// Read returns the position after the record, so records are read back to back
			// starting at the end of the offset block.
			offset = this.items[index].Read(data, offset);
		}
	}

	internal override int Save(byte[] data, int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.GetString("", 5));
		}
		if (offset < 0 || offset > data.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 5));
		}
		int offsetsSize = 4 * this.offsets.Length;
		// Each record is counted as a fixed 4 bytes, matching the step taken per item when writing
		// below.
		int itemsSize = this.items.Length * 4;
		int size = offsetsSize + itemsSize;
		if (offset + size > data.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 5));
		}
		Buffer.BlockCopy(this.offsets, 0, data, offset, offsetsSize);
		offset += offsetsSize;
		for (int index = 0; index < this.items.Length; index++)
		{
			// The return value of the item's Save is not used; the position always advances by 4.
			this.items[index].Save(data, offset);
			offset += 4;
		}
		return size;
	}

	[SpecialName]
	internal uint[] Offsets()
	{
		return this.offsets;
	}

	[SpecialName]
	internal ItemRecord[] Items()
	{
		return this.items;
	}

	[SpecialName]
	internal int ItemCount()
	{
		return this.items.Length;
	}

	[SpecialName]
	internal void Allocate(int count)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 9));
		}
		this.offsets = new uint[count + 1];
		// Item slots stay null, so each must be assigned before Save calls into it.
		this.items = new ItemRecord[count];
	}

	[SpecialName]
	internal override int ComputeSize()
	{
		int offsetsSize = 4 * this.offsets.Length;
		int itemsSize = this.items.Length * 4;
		return offsetsSize + itemsSize;
	}

	private uint[] offsets;

	private ItemRecord[] items;
}
