/*
 * Reads and writes a string table. An optional 0xFFFF marker switches on extended mode, and a
 * count and a per-entry extra size follow it. Each entry then holds a length, its raw bytes and an
 * extra block that a subclass parses.
 */
using System.Collections;
using System.IO;

internal abstract class StringTableRecord : RecordBase
{
	private ArrayList lengths;

	private ArrayList rawData;

	private ArrayList extraData;

	private int count;

	private int extraSize;

	private bool isExtended;

	protected StringTableRecord()
	{
		this.lengths = new ArrayList();
		this.rawData = new ArrayList();
		this.extraData = new ArrayList();
	}

	/// <summary>
	/// Subclasses parse one entry's extra block, given its byte size from the header.
	/// </summary>
	protected abstract object ReadExtra(BinaryReader reader, int size);

	protected override void __n5cf4e26bd3d87da5e03f80a4(BinaryReader reader)
	{
		if (BinaryHelper.hmg(reader) == 65535)
		{
			this.isExtended = true;
		}
		else
		{
			// Without the marker, this steps back two bytes so those bytes are read again as the
			// count.
			reader.BaseStream.Position -= 2L;
		}
		this.count = BinaryHelper.hmg(reader);
		if (this.count == 65535)
		{
			// A count of 65535 is an escape. It is read again as a little-endian Int32 from the
			// same position, so bytes FF FF 01 00 give 131071.
			reader.BaseStream.Position -= 2L;
			this.count = reader.ReadInt32();
		}
		this.extraSize = BinaryHelper.hmg(reader);
		for (int i = 0; i < this.count; i++)
		{
			int length;
			if (this.isExtended)
			{
				length = reader.ReadUInt16();
			}
			else
			{
				length = reader.ReadByte();
			}
			this.lengths.Add(length);
			// Extended lengths count two-byte units, so a length of 5 reads 10 bytes.
			int byteCount = this.isExtended ? 2 * length : length;
			byte[] item = reader.ReadBytes(byteCount);
			this.rawData.Add(item);
			this.extraData.Add(this.ReadExtra(reader, this.extraSize));
		}
	}

	protected override void __n5cf4e26bd3d87da5e03f80a4(BinaryWriter writer)
	{
		if (this.isExtended)
		{
			BinaryHelper.hme(writer, 65535);
		}
		// Counts from 65535 up are written as a four-byte Int32, which matches the escape in the
		// reader.
		if (this.count >= 65535)
		{
			writer.Write(this.count);
		}
		else
		{
			BinaryHelper.hme(writer, this.count);
		}
		BinaryHelper.hme(writer, this.extraSize);
		for (int i = 0; i < this.lengths.Count; i++)
		{
			if (!this.isExtended)
			{
				writer.Write((byte)(int)this.lengths[i]);
			}
			else
			{
				BinaryHelper.hme(writer, (int)this.lengths[i]);
			}
		}
		foreach (byte[] array in this.rawData)
		{
			writer.Write(array);
		}
		foreach (object current in this.extraData)
		{
			// Every extra item must be a RecordBase for it to be written.
			RecordBase record = current as RecordBase;
			record.__nf747870ae666c39b589f5778(writer);
		}
	}
}
