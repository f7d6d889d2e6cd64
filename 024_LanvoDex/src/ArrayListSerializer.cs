/*
 * Abstract record body that holds a count, an item tag, and parallel lists of lengths, byte
 * buffers and items. Derived classes decode items through ReadItem. Writing emits the count and
 * tag, then all lengths, then all buffers, then all items.
 */
using System.Collections;
using System.IO;

internal abstract class ArrayListSerializer : RecordBase2
{
	private ArrayList lengths;

	private ArrayList buffers;

	private ArrayList items;

	private int count;

	private int itemTag;

	private bool isWide;

	protected ArrayListSerializer()
	{
		lengths = new ArrayList();
		buffers = new ArrayList();
		items = new ArrayList();
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// A leading 65535 sets wide mode; any other value is rewound so that it is read again as
		// the count.
		if (BinaryHelper.ick(reader) == 65535)
		{
			isWide = true;
		}
		else
		{
			reader.BaseStream.Position -= 2L;
		}
		count = BinaryHelper.ick(reader);
		// A count of 65535 means a 32-bit count starts at that same position.
		if (count == 65535)
		{
			reader.BaseStream.Position -= 2L;
			count = reader.ReadInt32();
		}
		itemTag = BinaryHelper.ick(reader);
		int length;
		if (isWide)
		{
			length = reader.ReadUInt16();
		}
		else
		{
			length = reader.ReadByte();
		}
		lengths.Add(length);
		int size;
		if (isWide)
		{
			// Wide lengths count two-byte units, so length 5 reads 10 bytes; a narrow length 5
			// reads 5.
			size = 2 * length;
		}
		else
		{
			size = length;
		}
		byte[] value = reader.ReadBytes(size);
		buffers.Add(value);
		items.Add(ReadItem(reader, itemTag));
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		if (isWide)
		{
			BinaryHelper.ici(writer, 65535);
		}
		if (count >= 65535)
		{
			writer.Write(count);
		}
		else
		{
			BinaryHelper.ici(writer, count);
		}
		BinaryHelper.ici(writer, itemTag);
		for (int i = 0; i < lengths.Count; i++)
		{
			if (isWide)
			{
				BinaryHelper.ici(writer, (int)lengths[i]);
			}
			else
			{
				writer.Write((byte)(int)lengths[i]);
			}
		}
		foreach (byte[] item in buffers)
		{
			writer.Write(item);
		}
		foreach (object current in items)
		{
			// Each item must be a RecordBase2; otherwise the as cast yields null.
			RecordBase2 obj = current as RecordBase2;
			obj.__n06de973bb45531d52cdbd483(writer);
		}
	}

	protected abstract object ReadItem(BinaryReader reader, int tag);
}
