/*
 * Holds a table of 32-bit offsets alongside a matching list of PackedHeader objects. Each object
 * fills a fixed 26-byte slot. FindObject links the two lists by index.
 */
using System.IO;
using System.Collections;

internal class ObjectTable : ArrayRecord
{
	public ObjectTable(long size) : base(size)
	{
		this.SetItemSize(26L);
	}

	public ObjectTable()
	{
		this.SetItemSize(26L);
	}

	internal ArrayList Offsets
	{
		get { return this.Entries; }
	}

	internal ArrayList Objects
	{
		get { return this.Blocks; }
	}

	protected override object ReadEntry(BinaryReader reader)
	{
		// Entries are stored as boxed longs, which WriteEntry and FindObject cast back with
		// (long).
		return BinaryHelper.ReadUInt32(reader);
	}

	protected override object ReadBlock(BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		PackedHeader header = new PackedHeader();
		header.ReadFrom(reader);
		// Jumps to the end of the 26-byte slot whatever the header consumed, so every block uses
		// the same stride.
		reader.BaseStream.Position = position + (long)this.GetItemSize();
		return header;
	}

	protected override void WriteEntry(BinaryWriter writer, object value)
	{
		BinaryHelper.WriteUInt32(writer, (long)value);
	}

	protected override void WriteBlock(BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		PackedHeader header = (PackedHeader)value;
		header.WriteTo(writer);
		// A header shorter than 26 bytes is padded with zero bytes to fill its slot, which keeps
		// the fixed stride ReadBlock expects.
		long written = writer.BaseStream.Position - position;
		if (written < this.GetItemSize())
		{
			writer.Write(new byte[this.GetItemSize() - written]);
		}
	}

	/// <summary>
	/// Does a linear search for the first entry equal to offset and returns the object at that
	/// index. It returns null when no entry matches.
	/// </summary>
	internal PackedHeader FindObject(long offset)
	{
		int index = -1;
		for (int i = 0; i < this.Entries.Count; i++)
		{
			if ((long)this.Entries[i] == offset)
			{
				index = i;
				break;
			}
		}
		if (index == -1)
		{
			return null;
		}
		return this.Objects[index] as PackedHeader;
	}
}
