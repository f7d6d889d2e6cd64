/*
 * Serializes a 16-bit flags word followed by an embedded ContentRecord, reading and writing in the
 * same order so the bytes round-trip.
 */
using System.IO;

internal class FlagRecord : RecordBase
{
	/// <summary>
	/// Created once per instance and refilled in place by each read.
	/// </summary>
	private readonly ContentRecord content = new ContentRecord();
	private ushort flags;

	protected override void ReadFields(BinaryReader reader)
	{
		this.flags = reader.ReadUInt16();
		this.content.Read(reader);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(this.flags);
		this.content.Write(writer);
	}
}
