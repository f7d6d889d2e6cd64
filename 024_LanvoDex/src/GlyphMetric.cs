/*
 * Reads one 12-byte record of six 16-bit values in field order: Left, Top, Right, Bottom, Advance,
 * Kerning. Each value goes through BigEndianUInt16.FromBigEndian, and reading starts at the
 * stream's current position.
 */
#region

using System.IO;

#endregion

internal class GlyphMetric
{
	internal BigEndianUInt16 Left;
	internal BigEndianUInt16 Top;
	internal BigEndianUInt16 Right;
	internal BigEndianUInt16 Bottom;
	internal BigEndianUInt16 Advance;
	internal BigEndianUInt16 Kerning;

	internal void ReadEntry(Stream stream)
	{
		var reader = new BinaryReader(stream);
		Left = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		Top = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		Right = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		Bottom = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		Advance = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		Kerning = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
	}
}
