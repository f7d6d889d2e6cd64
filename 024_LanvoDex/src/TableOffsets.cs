/*
 * Reads one 16-byte record of four 32-bit refs in field order, each through
 * BigEndianUInt32.FromBigEndian. secondRef is read only to step past its bytes and is not exposed.
 */
#region

using System.IO;

#endregion

internal class TableOffsets
{
	internal BigEndianUInt32 FirstRef;
	BigEndianUInt32 secondRef;
	internal BigEndianUInt32 ThirdRef;
	internal BigEndianUInt32 FourthRef;

	internal void ReadRefs(Stream stream)
	{
		var reader = new BinaryReader(stream);
		FirstRef = BigEndianUInt32.FromBigEndian(reader.ReadUInt32());
		secondRef = BigEndianUInt32.FromBigEndian(reader.ReadUInt32());
		ThirdRef = BigEndianUInt32.FromBigEndian(reader.ReadUInt32());
		FourthRef = BigEndianUInt32.FromBigEndian(reader.ReadUInt32());
	}
}
