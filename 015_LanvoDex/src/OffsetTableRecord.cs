/*
 * Reads and writes a fixed 512-byte block. It holds one more long offset than short offsets, and
 * its entry count is stored in the last byte.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal partial class OffsetTableRecord : SerializableBase
{
	#region Properties

	internal ArrayList ShortOffsets
	{
		get { return trz; }
	}

	internal ArrayList LongOffsets
	{
		get { return tsa; }
	}

	internal short EntryCount
	{
		get { return tsb; }
		set { tsb = value; }
	}
	#endregion

	#region Overrides

	protected override void SerializeBody(BinaryReader reader)
	{
		// The count sits in the final byte, so the reader jumps ahead 511 bytes, reads it, and
		// then steps back 512 to the block start. That one byte means at most 255 entries.
		reader.BaseStream.Position += 511L;
		EntryCount = BinaryHelper.ReadByteAsShort(reader);
		reader.BaseStream.Position -= 512L;
		// The `<=` reads EntryCount + 1 long offsets, one more than the short offsets that follow.
		for (short i = 0; i <= EntryCount; i++)
		{
			LongOffsets.Add(BinaryHelper.ReadUInt32AsLong(reader));
		}
		for (short i = 0; i < EntryCount; i++)
		{
			ShortOffsets.Add(BinaryHelper.ReadByteAsShort(reader));
		}
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		// The checks match the read layout: one extra long offset, and short offsets equal to
		// EntryCount.
		if (LongOffsets.Count - 1 != ShortOffsets.Count)
			throw new Exception(PdfNamedAction.b("", 13));
		if (ShortOffsets.Count != EntryCount)
			throw new Exception(PdfNamedAction.b("", 13));
		long start = writer.BaseStream.Position;
		foreach (long offset in LongOffsets)
		{
			BinaryHelper.WriteInt32FromLong(writer, offset);
		}
		foreach (short offset in ShortOffsets)
		{
			BinaryHelper.WriteByteFromShort(writer, offset);
		}
		short written = (short)(writer.BaseStream.Position - start);
		// The entries must fit in the first 511 bytes. The rest is zero-filled so the count byte
		// lands at position 511, giving 512 bytes in all.
		if (written >= 511)
			throw new Exception(PdfNamedAction.b("", 13));
		writer.Write(new byte[511 - written]);
		BinaryHelper.WriteByteFromShort(writer, EntryCount);
	}
	#endregion

	#region Constructors

	public OffsetTableRecord()
	{
		trz = new ArrayList();
		tsa = new ArrayList();
	}
	#endregion
}
