internal partial class EntryRecord : ValueBase
{
	/// <summary>
	/// Both constructors end with hou(26L), so an instance gets that step whether or not a value is
	/// passed to the base.
	/// </summary>
	public EntryRecord(long value)
		: base(value)
	{
		hou(26L);
	}

	public EntryRecord()
	{
		hou(26L);
	}

	internal System.Collections.ArrayList Entries
	{
		get
		{
			return entries;
		}
	}

	internal System.Collections.ArrayList Offsets
	{
		get
		{
			return targets;
		}
	}

	protected override object ReadValue(System.IO.BinaryReader reader)
	{
		return BinaryHelper.hqh(reader);
	}

	protected override object ReadEntry(System.IO.BinaryReader reader)
	{
		// The start position is kept so that after NestedRecord reads itself the stream is moved
		// to exactly hot() bytes past the start, whatever number of bytes the record really
		// consumed.
		long position = reader.BaseStream.Position;
		NestedRecord record = new NestedRecord();
		record.__n5feceb66ffc86f38d952786c(reader);
		reader.BaseStream.Position = position + hot();
		return record;
	}

	protected override void WriteValue(System.IO.BinaryWriter writer, object value)
	{
		BinaryHelper.hqg(writer, (long)value);
	}

	protected override void WriteEntry(System.IO.BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		NestedRecord record = (NestedRecord)value;
		record.__n353767b239099863e13ca954(writer);
		long written = writer.BaseStream.Position - position;
		// Each entry is padded with zero bytes up to 22 bytes: a record that writes 15 bytes gets
		// 7 zero bytes, while one of 22 bytes or more gets no padding and is not cut short.
		if (written < 22)
		{
			writer.Write(new byte[22 - written]);
		}
	}

	/// <summary>
	/// A linear search that casts each item in entries to long, so every item must be a boxed long
	/// or the cast throws; the first matching index picks the item at the same index in Offsets, so
	/// the two lists must stay in step, and null comes back when nothing matches or that item is
	/// not a NestedRecord.
	/// </summary>
	internal NestedRecord FindEntry(long value)
	{
		int found = -1;
		for (int index = 0; index < entries.Count; index++)
		{
			if ((long)entries[index] == value)
			{
				found = index;
				break;
			}
		}
		if (found == -1)
		{
			return null;
		}
		return Offsets[found] as NestedRecord;
	}
}
