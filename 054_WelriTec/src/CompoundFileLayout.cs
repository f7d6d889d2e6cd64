/*
 * Maps sector numbers to stream byte offsets and back, for 512-byte sectors and 64-byte mini
 * sectors, and pads written output to a sector boundary.
 */
using System.IO;

internal class CompoundFileLayout
{
    internal const int SectorSize = 512;
    internal const int MiniSectorSize = 64;
    internal const int IntSize = 4;
    internal const int ChunkSize = 128;
    internal const int ChunkMask = 127;

    /// <summary>
    /// Big sectors skip the first 512 bytes, so sector 0 maps to 512 and sector 3 to 2048, while
    /// mini sector 3 maps to 192.
    /// </summary>
    internal static long ToOffset(uint sector, bool isBigSector)
    {
        return isBigSector ? (long) ((sector + 1U) * (uint) SectorSize) : (long) (sector * (uint) MiniSectorSize);
    }

    internal static uint ToSectorIndex(long offset, bool isBigSector)
    {
        return isBigSector ? (uint) (offset / (long) SectorSize - 1L) : (uint) (offset / (long) MiniSectorSize);
    }

    /// <summary>
    /// Writes 4-byte all-ones words until the stream position is a multiple of 512.
    /// </summary>
    internal static void PadToSector(BinaryWriter writer)
    {
        while (writer.BaseStream.Position % (long) SectorSize != 0L)
            writer.Write(uint.MaxValue);
    }
}
