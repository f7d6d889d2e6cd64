/*
 * Holds a table of blip entries, each in a fixed 26-byte slot, next to the offsets handled by the
 * IndexedStore base. ReadBlip and WriteBlip keep every entry on its 26-byte boundary. FindBlip
 * returns the blip at the same list index as a matching offset, so the offsets and items lists are
 * used as parallel lists.
 */
using System.Collections;
using System.IO;

internal class BlipStoreIndex : IndexedStore
{
	public BlipStoreIndex(long offset) : base(offset)
	{
		SetEntrySize(26L);
	}
	public BlipStoreIndex()
	{
		SetEntrySize(26L);
	}
	internal ArrayList Offsets
	{
		get
		{
			return offsets;
		}
	}
	internal ArrayList Blips
	{
		get
		{
			return items;
		}
	}
	protected override object ReadOffset(BinaryReader reader)
	{
		return NumberIo.ReadUInt32(reader);
	}
	protected override object ReadBlip(BinaryReader reader)
	{
		long start = reader.BaseStream.Position;
		BlipData2 blip = new BlipData2();
		blip.Read(reader);
		// Jumping to start plus 26 skips any bytes that BlipData2.Read left unread, so the next
		// entry is read from its own slot.
		reader.BaseStream.Position = start + GetEntrySize();
		return blip;
	}
	protected override void WriteOffset(BinaryWriter writer, object value)
	{
		NumberIo.Write(writer, (long)value);
	}
	protected override void WriteBlip(BinaryWriter writer, object value)
	{
		long start = writer.BaseStream.Position;
		BlipData2 blip = (BlipData2)value;
		blip.Write(writer);
		long written = writer.BaseStream.Position - start;
		// Short blips are padded with zeros up to the fixed entry size, so the next slot starts
		// on its boundary.
		if (written < GetEntrySize())
		{
			writer.Write(new byte[GetEntrySize() - written]);
		}
	}
	internal BlipData2 FindBlip(long offset)
	{
		// A linear search where the first matching offset wins; null comes back when none matches.
		int index = -1;
		for (int i = 0; i < offsets.Count; i++)
		{
			if ((long)offsets[i] == offset)
			{
				index = i;
				break;
			}
		}
		if (index != -1)
		{
			return Blips[index] as BlipData2;
		}
		return null;
	}
}
