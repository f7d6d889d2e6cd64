/*
 * Reads a 32-bit byte length and loads child records until the stream passes that end; writing
 * emits only a 32-bit zero.
 */
using System.IO;

internal class LengthPrefixedRecord2 : BinaryRecord
{
	protected override void ReadContent(BinaryReader reader)
	{
		uint length = reader.ReadUInt32();
		long end = reader.BaseStream.Position + (long)((ulong)length);
		while (reader.BaseStream.Position < end)
		{
			ChildRecord record = new ChildRecord();
			record.Load(reader);
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(0);
	}
}
