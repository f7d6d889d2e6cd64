/*
 * Reads a record body as an unsigned 32-bit value then a signed 16-bit value, and writes them back
 * in that order.
 */
using System.IO;

internal class FieldRecord : RecordBase
{
	private uint data;

	private short kind;

	protected override void ReadFields(BinaryReader reader)
	{
		data = reader.ReadUInt32();
		kind = reader.ReadInt16();
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(data);
		writer.Write(kind);
	}
}
