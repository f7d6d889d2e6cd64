/*
 * Reads and writes an unsigned 16-bit value followed by a nested record, in the same order both
 * ways.
 */
using System.IO;

internal class SerializedRecord : RecordBase
{
	private ushort value;

	private NestedRecord nested = new NestedRecord();

	protected override void ReadFields(BinaryReader reader)
	{
		value = reader.ReadUInt16();
		nested.Read(reader);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(value);
		nested.Write(writer);
	}
}
