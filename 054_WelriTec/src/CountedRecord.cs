/*
 * Reads and writes a fixed 10-byte record: a 32-bit offset, an unsigned 16-bit count, then a
 * 32-bit base-class value, in the same order both ways.
 */
using System;
using System.IO;

internal class CountedRecord : RecordBase2, IBinaryRecord
{
	internal const int RecordSize = 10;

	internal int Count;

	internal CountedRecord()
	{
	}

	internal CountedRecord(BinaryReader reader)
	{
		this.Offset = reader.ReadInt32();
		// Count is read unsigned, so it is always 0 to 65535.
		this.Count = (int)reader.ReadUInt16();
		base.jum = reader.ReadInt32();
	}

	void IBinaryRecord.Write(BinaryWriter writer)
	{
		writer.Write(this.Offset);
		writer.Write((ushort)this.Count);
		writer.Write(base.jum);
	}

	internal int Offset
	{
		get
		{
			return base.jun;
		}
		set
		{
			base.jun = value;
		}
	}
}
