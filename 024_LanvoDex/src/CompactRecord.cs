/*
 * Reads and writes a record whose body is prefixed by a 16-bit length, and that length sizes the
 * body before it is read.
 */
using System.IO;

internal class CompactRecord : RecordBase
{
	private ushort length;

	private RecordBody body = new RecordBody();

	protected override void ReadFields(BinaryReader reader)
	{
		length = reader.ReadUInt16();
		body.SetLength(length);
		body.Read(reader);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(length);
		body.Write(writer);
	}
}
