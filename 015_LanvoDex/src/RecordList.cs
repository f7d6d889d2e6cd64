/*
 * Stores each entry in a fixed-length slot whose length comes from ᜃ(). WriteEntry pads a short
 * entry with zero bytes, and ReadEntry seeks past that padding. Items and Extras are parallel
 * lists, so FindByOffset can pair an offset with its entry by index.
 */
using System.Collections;
using System.IO;

internal class RecordList : spr⃭
{
	internal ArrayList Items
	{
		get
		{
			return gfi;
		}
	}

	internal ArrayList Extras
	{
		get
		{
			return gfk;
		}
	}

	public RecordList(long capacity)
		: base(capacity)
	{
		ᜁ(26L);
	}

	public RecordList()
	{
		ᜁ(26L);
	}

	protected override object ReadRecord(BinaryReader reader)
	{
		return spr᳘.ᜂ(reader);
	}

	protected override object ReadEntry(BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		uv entry = new uv();
		entry.ᜉ(reader);
		// Seeking from the slot's start rather than the current position skips the padding. The
		// next entry then starts on its slot boundary however many bytes this one used.
		reader.BaseStream.Position = position + ᜃ();
		return entry;
	}

	protected override void WriteRecord(BinaryWriter writer, object value)
	{
		long v = (long)value;
		spr᳘.ᜀ(writer, v);
	}

	protected override void WriteEntry(BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		uv entry = (uv)value;
		entry.ᜉ(writer);
		long num = writer.BaseStream.Position - position;
		// An entry that fills or overruns the slot gets no padding. With a slot of 32 and an entry
		// of 20 bytes, 12 zero bytes follow.
		if (num >= ᜃ())
		{
			return;
		}
		writer.Write(new byte[ᜃ() - num]);
	}

	/// <summary>
	/// Returns the Extras element at the first index whose Items value equals offset. It returns
	/// null when nothing matches or that element is not a uv.
	/// </summary>
	internal uv FindByOffset(long offset)
	{
		int num = -1;
		for (int i = 0; i < gfi.Count; i++)
		{
			if ((long)gfi[i] == offset)
			{
				num = i;
				break;
			}
		}
		if (num == -1)
		{
			return null;
		}
		return Extras[num] as uv;
	}
}
