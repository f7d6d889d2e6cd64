/*
 * Holds one fixed-layout binary record of six fields; the BinaryReader constructor reads them in
 * the same order that WriteTo writes them, so the two must change together.
 */
using System;
using System.IO;

internal class ArchiveEntryHeader : IBinarySerializable
{
	/// <summary>
	/// 4+4+2+4+4+4 bytes, the same fields and widths the constructor and WriteTo use.
	/// </summary>
	internal const int HeaderSize = 22;

	internal int Id;

	internal int Version;

	internal bool IsCompressed;

	internal int Offset;

	internal int Length;

	internal int Checksum;

	internal static bool Initialized;

	internal ArchiveEntryHeader()
	{
	}

	internal ArchiveEntryHeader(BinaryReader reader)
	{
		Id = reader.ReadInt32();
		Version = reader.ReadInt32();
		// Stored as 16 bits; any nonzero value reads as true.
		IsCompressed = reader.ReadInt16() != 0;
		Offset = reader.ReadInt32();
		Length = reader.ReadInt32();
		Checksum = reader.ReadInt32();
	}

	void IBinarySerializable.WriteTo(BinaryWriter writer)
	{
		writer.Write(Id);
		writer.Write(Version);
		writer.Write((short)(IsCompressed ? 1 : 0));
		writer.Write(Offset);
		writer.Write(Length);
		writer.Write(Checksum);
	}
}
