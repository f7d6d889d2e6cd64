/*
 * Reads a fixed 54-byte header from the current stream position. The layout is two 32-bit values,
 * two 32-bit refs, two 16-bit words, two pairs of 32-bit values, then nine more 16-bit words. Only
 * DataRef is visible outside the class. The assignments follow the byte layout, so reordering them
 * misreads every later field.
 */
#region

using System.IO;

#endregion

internal class HorizontalHeader
{
	uint version;
	uint revision;
	readonly uint[] firstPair = new uint[2];
	readonly uint[] secondPair = new uint[2];
	internal BigEndianUInt32 DataRef;
	BigEndianUInt32 secondRef;
	BigEndianUInt16 word1;
	BigEndianUInt16 word2;
	BigEndianUInt16 word3;
	BigEndianUInt16 word4;
	BigEndianUInt16 word5;
	BigEndianUInt16 word6;
	BigEndianUInt16 word7;
	BigEndianUInt16 word8;
	BigEndianUInt16 word9;
	BigEndianUInt16 word10;
	BigEndianUInt16 word11;

	internal void ReadHeader(Stream stream)
	{
		var reader = new BinaryReader(stream);
		// version and revision, like both pairs, keep BinaryReader's little-endian value without
		// FromBigEndian.
		version = reader.ReadUInt32();
		revision = reader.ReadUInt32();
		DataRef = BigEndianUInt32.FromBigEndian(reader.ReadUInt32());
		secondRef = BigEndianUInt32.FromBigEndian(reader.ReadUInt32());
		word1 = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		word2 = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());

		// Each pair takes 8 bytes, placing word3 at offset 36.
		for (int index = 0; index < 2; index++)
		{
			firstPair[index] = reader.ReadUInt32();
		}

		for (int index = 0; index < 2; index++)
		{
			secondPair[index] = reader.ReadUInt32();
		}

		word3 = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		word4 = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		word5 = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		word6 = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		word7 = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		word8 = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		word9 = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		word10 = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
		word11 = BigEndianUInt16.FromBigEndian(reader.ReadUInt16());
	}
}
