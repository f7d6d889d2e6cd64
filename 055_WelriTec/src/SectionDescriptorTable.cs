/*
 * Parses and writes a binary table made of an int offset array of count+1 entries followed by
 * count SectionDescriptor records of 12 bytes each, so it spans 16·count+4 bytes. Load derives
 * count from the buffer length, while Allocate builds default descriptors in memory. Save and
 * ComputeSize walk the descriptors and add up each one's own ComputeSize rather than assuming 12
 * bytes.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

[CLSCompliant(false)]
internal class SectionDescriptorTable : BinaryRecord
{
	internal SectionDescriptorTable()
	{
	}

	internal SectionDescriptorTable(byte[] data) : base(data)
	{
	}

	internal SectionDescriptorTable(Stream stream, int length) : base(stream, length)
	{
	}

	internal override void Load(byte[] data, int offset, int length)
	{
		if (data == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.GetString("", 1));
		}
		if (offset != 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 1));
		}
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 1));
		}
		if (offset + length > data.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 1));
		}
		int entrySize = 16;
		// Count comes from data.Length rather than length, and integer division drops the extra 4
		// bytes: 68 bytes gives count 4, a 20-byte offset block and 48 bytes of descriptors.
		int count = data.Length / entrySize;
		this.offsets = new int[count + 1];
		this.descriptors = new SectionDescriptor[count];
		// offset now points just past the offset block, where the first descriptor begins.
		offset = (count + 1) * 4;
		Buffer.BlockCopy(data, 0, this.offsets, 0, offset);
		for (int index = 0; index < count; index++)
		{
			this.descriptors[index] = new SectionDescriptor(data, offset);
			offset += 12;
		}
	}

	internal override int Save(byte[] data, int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.GetString("", 13));
		}
		int size = this.ComputeSize();
		if (offset < 0 || offset + size > data.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 13));
		}
		int start = offset;
		int offsetsSize = this.offsets.Length * 4;
		Buffer.BlockCopy(this.offsets, 0, data, offset, offsetsSize);
		offset += offsetsSize;
		for (int index = 0; index < this.descriptors.Length; index++)
		{
			this.descriptors[index].Save(data, offset);
			offset += this.descriptors[index].ComputeSize();
		}
		// Returns the number of bytes written, measured from the starting offset.
		return offset - start;
	}

	[SpecialName]
	internal int[] Offsets()
	{
		return this.offsets;
	}

	[SpecialName]
	internal SectionDescriptor[] Items()
	{
		return this.descriptors;
	}

	[SpecialName]
	internal override int ComputeSize()
	{
		int size = this.offsets.Length * 4;
		int index = 0;
		int count = this.descriptors.Length;
		for (;;)
		{
			if (index >= count)
			{
				break;
			}
			size += this.descriptors[index].ComputeSize();
			index++;
		}
		return size;
	}

	[SpecialName]
	internal int ItemCount()
	{
		// The array stays null until Load or Allocate creates it.
		if (this.descriptors == null)
		{
			return 0;
		}
		return this.descriptors.Length;
	}

	[SpecialName]
	internal void Allocate(int count)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 2));
		}
		// An equal count keeps the existing descriptors and offsets, so on a new table Allocate(0)
		// leaves both arrays null.
		if (count == this.ItemCount())
		{
			return;
		}
		this.descriptors = new SectionDescriptor[count];
		this.offsets = new int[count + 1];
		for (int index = 0; index < count; index++)
		{
			this.descriptors[index] = new SectionDescriptor();
		}
	}

	private int[] offsets;

	private SectionDescriptor[] descriptors;
}
