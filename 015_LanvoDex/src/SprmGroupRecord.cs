/*
 * Skips a size-prefixed group of entries when reading, and writes only an empty size when writing.
 */
using System;
using System.IO;

internal class SprmGroupRecord : RecordBase
{
	public SprmGroupRecord()
	{
	}

	protected override void __n5cf4e26bd3d87da5e03f80a4(BinaryReader reader)
	{
		uint size = reader.ReadUInt32();
		// Clamping to the stream length keeps an oversized size from reading past the end.
		long end = Math.Min(reader.BaseStream.Position + size, reader.BaseStream.Length);
		while (reader.BaseStream.Position < end)
		{
			long start = reader.BaseStream.Position;
			SprmEntry entry = new SprmEntry();
			entry.__n5feceb66ffc86f38d952786c(reader);
			// An entry that consumed no bytes would loop forever, so parsing stops.
			if (reader.BaseStream.Position <= start)
			{
				break;
			}
		}
	}

	protected override void __n5cf4e26bd3d87da5e03f80a4(BinaryWriter writer)
	{
		// The int literal writes four zero bytes.
		writer.Write(0);
	}
}
