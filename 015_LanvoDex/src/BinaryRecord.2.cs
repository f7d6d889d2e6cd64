/*
 * Reads and writes a 16-bit unsigned value followed by a nested payload, in the same order both
 * ways so written records read back.
 */
using System.IO;

internal class BinaryRecord : RecordBase2
{
	private ushort value;

	private Payload payload = new Payload();

	protected override void __na4ecdd704d258aa841bb3f9a(BinaryReader reader)
	{
		this.value = reader.ReadUInt16();
		this.payload.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void __na4ecdd704d258aa841bb3f9a(BinaryWriter writer)
	{
		writer.Write(this.value);
		this.payload.__n353767b239099863e13ca954(writer);
	}
}
