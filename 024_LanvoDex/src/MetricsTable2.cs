/*
 * Reads a 6-byte header of three 16-bit fields, then EntryCount GlyphMetric records of 12 bytes
 * each. EntryCount 2 therefore consumes 30 bytes in all, and 0 leaves an empty Entries array.
 */
#region

using System.IO;

#endregion

internal class MetricsTable2
{
	internal BigEndianUInt16 Version;
	internal BigEndianUInt16 EntryCount;
	internal BigEndianUInt16 Flags;
	internal GlyphMetric[] Entries;

	internal void ReadTable(Stream stream)
	{
		var reader = new BinaryReader(stream);
		Version = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		EntryCount = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		Flags = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		Entries = new GlyphMetric[(int)BigEndianUInt16.ToUInt16(EntryCount)];
		for (int index = 0; index < BigEndianUInt16.ToUInt16(EntryCount); index++)
		{
			var entry = new GlyphMetric();
			entry.ReadEntry(stream);
			Entries[index] = entry;
		}
	}
}
