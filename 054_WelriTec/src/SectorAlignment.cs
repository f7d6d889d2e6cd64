/*
 * Maps sector indices to stream offsets and back, for 512-byte sectors after a leading 512-byte
 * block or for 64-byte units, and pads writes out to 512-byte boundaries.
 */
using System.IO;

internal class SectorAlignment
{
	internal const int SectorSize = 512;

	internal const int ChunkSize = 64;

	internal const int ByteGroupSize = 4;

	internal const int HalfChunkSize = 128;

	internal const int MaxSignedByte = 127;

	internal static long SectorIndexToOffset(uint index, bool isLargeSector)
	{
		if (isLargeSector)
		{
			return (index + 1u) * 512u;
		}
		return index * 64u;
	}

	internal static uint OffsetToSectorIndex(long offset, bool isLargeSector)
	{
		if (isLargeSector)
		{
			return (uint)(offset / 512L - 1L);
		}
		return (uint)(offset / 64L);
	}

	internal static void PadToSector(BinaryWriter writer)
	{
		// Writes 4-byte all-ones words, so position 1000 gets six words and reaches 1024.
		while (writer.BaseStream.Position % 512L != 0L)
		{
			writer.Write(uint.MaxValue);
		}
	}
}
