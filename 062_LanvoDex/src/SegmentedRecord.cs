/*
 * Abstract record: an optional 0xFFFF marker switches size fields to 16 bits, then come a key, a
 * value length, one size-prefixed byte block and a subclass-read value. Write emits all sizes,
 * then all blocks, then the values saved as BinaryRecord.
 */
using System.Collections;
using System.IO;

internal abstract class SegmentedRecord : BinaryRecord
{
	protected SegmentedRecord()
	{
		this.sizes = new ArrayList();
		this.blocks = new ArrayList();
		this.values = new ArrayList();
	}

	protected abstract object ReadValue(BinaryReader reader, int length);

	protected override void Read(BinaryReader reader)
	{
		if (BinaryHelper.ReadUInt16(reader) != 65535)
		{
			reader.BaseStream.Position -= 2L;
		}
		else
		{
			this.extended = true;
		}
		this.key = BinaryHelper.ReadUInt16(reader);
		// A 0xFFFF key means a 32-bit key starting at those same two bytes, so the reader steps
		// back and rereads four.
		if (this.key == 65535)
		{
			reader.BaseStream.Position -= 2L;
			this.key = reader.ReadInt32();
		}
		this.valueLength = BinaryHelper.ReadUInt16(reader);
		int size = this.extended ? reader.ReadUInt16() : reader.ReadByte();
		this.sizes.Add(size);
		// In extended mode the size counts two-byte units, so a size of 3 reads 6 bytes.
		this.blocks.Add(reader.ReadBytes(this.extended ? 2 * size : size));
		this.values.Add(this.ReadValue(reader, this.valueLength));
	}

	protected override void Write(BinaryWriter writer)
	{
		if (this.extended)
		{
			BinaryHelper.WriteUInt16(writer, 65535);
		}
		if (this.key < 65535)
		{
			BinaryHelper.WriteUInt16(writer, this.key);
		}
		else
		{
			writer.Write(this.key);
		}
		BinaryHelper.WriteUInt16(writer, this.valueLength);
		for (int index = 0; index < this.sizes.Count; index++)
		{
			if (this.extended)
			{
				BinaryHelper.WriteUInt16(writer, (int)this.sizes[index]);
			}
			else
			{
				writer.Write((byte)(int)this.sizes[index]);
			}
		}
		foreach (byte[] block in this.blocks)
		{
			writer.Write(block);
		}
		foreach (object value in this.values)
		{
			BinaryRecord record = value as BinaryRecord;
			record.Save(writer);
		}
	}

	private ArrayList sizes;

	private ArrayList blocks;

	private ArrayList values;

	private int key;

	private int valueLength;

	private bool extended;
}
