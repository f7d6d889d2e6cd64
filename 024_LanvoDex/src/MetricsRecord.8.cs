/*
 * Reads and writes nine 16-bit values but keeps only six of them. Flags can be set only by
 * reading.
 */
using System.IO;

internal class MetricsRecord : RecordBase
{
	internal ushort Version { get; set; }

	internal ushort Flags { get; private set; }

	internal ushort Checksum { get; set; }

	internal short OffsetX { get; set; }

	internal short OffsetY { get; set; }

	internal short Extent { get; set; }

	protected override void ReadContent(BinaryReader reader)
	{
		Version = reader.ReadUInt16();
		Flags = reader.ReadUInt16();
		// This value and the two read after Checksum are discarded.
		reader.ReadUInt16();
		Checksum = reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadUInt16();
		OffsetX = reader.ReadInt16();
		OffsetY = reader.ReadInt16();
		Extent = reader.ReadInt16();
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(Version);
		writer.Write(Flags);
		// The three discarded slots are always written as 1, 15 and 0, so values read there are
		// not kept on a round trip.
		writer.Write((short)1);
		writer.Write(Checksum);
		writer.Write((ushort)15);
		writer.Write((ushort)0);
		writer.Write(OffsetX);
		writer.Write(OffsetY);
		writer.Write(Extent);
	}
}
