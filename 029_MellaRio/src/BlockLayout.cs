/*
 * Converts between block indices and byte offsets for 512-byte sectors and 64-byte mini sectors,
 * and pads a writer's stream to a sector boundary.
 */
using System.IO;
internal class BlockLayout
{
	internal const int SectorSize = 512;
	internal const int MiniSectorSize = 64;
	internal const int EntrySize = 4;
	internal const int EntriesPerSector = 128;
	internal const int EntriesPerExtraSector = 127;
	internal static long ToOffset(uint index, bool isSector)
	{
		if (isSector)
		{
			// Sector 0 starts at byte 512, so index 2 gives 1536.
			return (index + 1u) * 512u;
		}
		return index * 64u;
	}
	internal static uint ToIndex(long offset, bool isSector)
	{
		if (isSector)
		{
			return (uint)(offset / 512 - 1u);
		}
		return (uint)(offset / 64u);
	}
	internal static void PadToBlock(BinaryWriter writer)
	{
		while (writer.BaseStream.Position % SectorSize != 0L)
		{
			writer.Write(uint.MaxValue);
		}
	}
}
