/*
 * Stores a 16-bit Index followed by a nested payload record, in the same order both ways; the
 * payload instance is created once and filled in place.
 */
using System.IO;

internal class IndexedRecord : RecordBase
{
	public ushort Index;

	internal PayloadRecord2 Payload { get; private set; }

	public IndexedRecord()
	{
		Payload = new PayloadRecord2();
	}

	protected override void ReadContent(BinaryReader reader)
	{
		Index = reader.ReadUInt16();
		Payload.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(Index);
		Payload.__n353767b239099863e13ca954(writer);
	}
}
