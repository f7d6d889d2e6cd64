/// <summary>
/// Keeps parallel lists of offsets and Entry objects inherited from ValueBase. Each offset is read
/// and written through BinaryHelper, and each Entry occupies a fixed-size slot. FindByOffset maps
/// an offset to the Entry at the same index.
/// </summary>
internal class ObjectIndex : ValueBase
{
	public ObjectIndex(long size)
		: base(size)
	{
		hmi(26L);
	}

	public ObjectIndex()
	{
		hmi(26L);
	}

	internal System.Collections.ArrayList Offsets
	{
		get
		{
			return hmd;
		}
	}

	internal System.Collections.ArrayList Objects
	{
		get
		{
			return hmf;
		}
	}

	protected override object ReadValue(System.IO.BinaryReader reader)
	{
		return BinaryHelper.hnv(reader);
	}

	protected override object ReadObject(System.IO.BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		Entry entry = new Entry();
		entry.__n5feceb66ffc86f38d952786c(reader);
		// Seeks to the start plus hmh() after parsing, so the next entry begins at a fixed stride
		// however many bytes the Entry itself consumed.
		reader.BaseStream.Position = position + hmh();
		return entry;
	}

	protected override void WriteValue(System.IO.BinaryWriter writer, object value)
	{
		BinaryHelper.hnu(writer, (long)value);
	}

	protected override void WriteObject(System.IO.BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		Entry entry = (Entry)value;
		entry.__n353767b239099863e13ca954(writer);
		long written = writer.BaseStream.Position - position;
		// Pads a short entry with zero bytes up to 22, so 15 bytes written gets 7 more. Longer
		// output is left as it is.
		if (written < 22)
		{
			writer.Write(new byte[22 - written]);
		}
	}

	internal Entry FindByOffset(long offset)
	{
		// This is a linear scan in which the first matching offset wins and no match returns null.
		// Objects must hold an element at every index that Offsets has.
		int index = -1;
		for (int i = 0; i < hmd.Count; i++)
		{
			if (System.Convert.ToInt64(hmd[i]) == offset)
			{
				index = i;
				break;
			}
		}
		if (index == -1)
		{
			return null;
		}
		return Objects[index] as Entry;
	}
}
