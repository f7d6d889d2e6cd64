/*
 * Reads a font table directory from the stream. It reads a 12-byte header (a 32-bit tag and four
 * 16-bit fields), then TableCount records of 16 bytes each through TableOffsets. For example,
 * TableCount 3 consumes another 48 bytes.
 */
#region

using System.IO;

#endregion

internal class FontDirectory
{
	uint tag;
	internal BigEndianUInt16 TableCount;
	BigEndianUInt16 searchRange;
	BigEndianUInt16 entrySelector;
	BigEndianUInt16 rangeShift;
	internal TableOffsets[] Tables;

	internal void ReadDirectory(Stream stream)
	{
		var reader = new BinaryReader(stream);
		tag = reader.ReadUInt32();
		// BinaryReader reads the tag little-endian. If it matches this value, the directory starts
		// at a big-endian offset stored at byte 12, and the tag is read again there.
		if (tag == 1717793908)
		{
			reader.BaseStream.Seek(12, SeekOrigin.Begin);
			var offsetBytes = reader.ReadBytes(4);
			// Combines the bytes most significant first, so 00 00 01 00 gives 256.
			uint offset = (uint)(offsetBytes[0] << 24) + (uint)(offsetBytes[1] << 16) + (uint)(offsetBytes[2] << 8) + offsetBytes[3];

			reader.BaseStream.Seek((long)offset, SeekOrigin.Begin);
			tag = reader.ReadUInt32();
		}

		TableCount = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		searchRange = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		entrySelector = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		rangeShift = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		Tables = new TableOffsets[(int)BigEndianUInt16.ToUInt16(TableCount)];

		for (int index = 0; index < BigEndianUInt16.ToUInt16(TableCount); index++)
		{
			var table = new TableOffsets();
			table.ReadRefs(stream);
			Tables[index] = table;
		}
	}
}
