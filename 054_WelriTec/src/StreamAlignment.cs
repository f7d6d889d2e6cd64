/// <summary>
/// Converts sector numbers to byte offsets and back for 512-byte sectors, shifted by one so sector
/// 0 begins at byte 512, and for 64-byte blocks starting at byte 0, and pads a writer with
/// uint.MaxValue words to a 512-byte boundary.
/// </summary>
internal class StreamAlignment
{
	internal const int SectorSize = 512;

	internal const int BlockSize = 64;

	internal const int DwordSize = 4;

	internal const int ChunkSize = 128;

	internal const int ChunkMask = 127;

	internal static long SectorToOffset(uint sector, bool isLargeSector)
	{
		if (isLargeSector)
		{
			return ((sector + 1u) * 512u);
		}
		return sector * 64u;
	}

	internal static uint OffsetToSector(long offset, bool isLargeSector)
	{
		if (isLargeSector)
		{
			return (uint)(offset / 512 - 1);
		}
		return (uint)(offset / 64);
	}

	internal static void PadToSector(System.IO.BinaryWriter writer)
	{
		while (writer.BaseStream.Position % 512 != 0L)
		{
			writer.Write(uint.MaxValue);
		}
	}
}
