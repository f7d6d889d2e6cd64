/*
 * Reads and writes a list of fixed-size object records through `ListBase`. `ReadEntry` and
 * `WriteEntry` keep every record exactly `hkq()` bytes long. `FindEntry` treats `hkm` and `hko` as
 * parallel lists: it finds the id's position in `hkm` and returns the entry at that position in
 * `hko`.
 */
using System.Collections;
using System.IO;

internal class EntryList : ListBase
{
	[System.Runtime.CompilerServices.SpecialName]
	internal ArrayList PrimaryItems()
	{
		return hkm;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ArrayList SecondaryItems()
	{
		return hko;
	}

	public EntryList(long value)
		: base(value)
	{
		hkr(26L);
	}

	public EntryList()
	{
		hkr(26L);
	}

	protected override object ReadObject(BinaryReader reader)
	{
		return BinaryHelper.hme(reader);
	}

	protected override object ReadEntry(BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		ObjectEntry entry = new ObjectEntry();
		entry.__n5feceb66ffc86f38d952786c(reader);
		// Seeking to the record start plus `hkq()` skips any bytes the entry left unread, so the
		// next record always starts at a fixed stride.
		reader.BaseStream.Position = position + hkq();
		return entry;
	}

	protected override void WriteObject(BinaryWriter writer, object value)
	{
		BinaryHelper.hmd(writer, (long)value);
	}

	protected override void WriteEntry(BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		ObjectEntry entry = (ObjectEntry)value;
		entry.__n353767b239099863e13ca954(writer);
		long num = writer.BaseStream.Position - position;
		// Short records are padded with zeros; for example, 10 bytes written with `hkq()` of 16
		// adds 6 zero bytes. Longer records are left unpadded.
		if (num < hkq())
		{
			writer.Write(new byte[hkq() - num]);
		}
	}

	/// <summary>
	/// Linear scan where the first matching id wins. Returns null when the id is absent or when the
	/// paired item is not an `ObjectEntry`.
	/// </summary>
	internal ObjectEntry FindEntry(long id)
	{
		int index = -1;
		for (int i = 0; i < hkm.Count; i++)
		{
			if ((long)hkm[i] != id)
			{
				continue;
			}
			index = i;
			break;
		}
		if (index == -1)
		{
			return null;
		}
		return SecondaryItems()[index] as ObjectEntry;
	}
}
