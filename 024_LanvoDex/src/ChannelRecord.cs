/*
 * Holds a record's channel, offset, count and flags, and serializes them as two values through
 * BinaryHelper: a packed header and then the offset. ReadFields and WriteFields use the same
 * layout, so a record written and read back keeps its fields as long as each one fits its bit
 * range.
 */
using System.IO;

internal partial class ChannelRecord : RecordBase
{
	[System.Runtime.CompilerServices.SpecialName]
	internal short GetChannel()
	{
		return qlr;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetChannel(short value)
	{
		qlr = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal long GetOffset()
	{
		return qls;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOffset(long value)
	{
		qls = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetCount()
	{
		return qlt;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCount(int value)
	{
		qlt = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetFlags()
	{
		return qlu;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFlags(short value)
	{
		qlu = value;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		// The header packs flags into bits 0–3, channel into bits 4–15 and count into bits 16 and
		// up, so flags above 15 or channels above 4095 lose their upper bits.
		long header = BinaryHelper.fkf(reader);
		SetFlags((short)(header & 0xF));
		SetChannel((short)((header >> 4) & 0xFFF));
		SetCount((int)(header >> 16));
		SetOffset(BinaryHelper.fkf(reader));
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		// For example, count 2, channel 5 and flags 3 give 131072 | 80 | 3 = 131155. Here the
		// shifts are done in int before the result is widened to long.
		long header = GetCount() << 16 | GetChannel() << 4 | GetFlags();
		BinaryHelper.fke(writer, header);
		BinaryHelper.fke(writer, GetOffset());
	}
}
