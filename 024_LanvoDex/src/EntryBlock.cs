/*
 * Reads and writes a run of SprmOperation entries, where Version gives the byte length of the run
 * and odd lengths are padded to an even size.
 */
using System.Collections;
using System.IO;

internal partial class EntryBlock : RecordBase2
{
	public ArrayList Entries()
	{
		return hqi;
	}

	public void Entries(ArrayList value)
	{
		hqi = value;
	}

	internal ushort Version()
	{
		return hqj;
	}

	internal void Version(ushort value)
	{
		hqj = value;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// Version is treated as a byte count. Operations are read until the stream passes start
		// plus that count, so a final operation can run past the end.
		long end = reader.BaseStream.Position + Version();
		while (reader.BaseStream.Position < end)
		{
			SprmOperation operation = new SprmOperation();
			operation.__n5feceb66ffc86f38d952786c(reader);
			hqi.Add(operation);
		}
		// With Version 5, five bytes of operations are read and then one pad byte is skipped.
		if (Version() % 2 != 0)
		{
			reader.ReadByte();
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		long start = writer.BaseStream.Position;
		foreach (SprmOperation operation in hqi)
		{
			operation.__n353767b239099863e13ca954(writer);
		}
		// Pads the written bytes to an even length, which matches the byte that ReadContent skips.
		if ((writer.BaseStream.Position - start) % 2 != 0)
		{
			writer.Write((byte)0);
		}
	}

	public EntryBlock()
	{
		hqi = new ArrayList();
	}
}
