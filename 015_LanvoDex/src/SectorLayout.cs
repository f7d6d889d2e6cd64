/*
 * Converts between sector indices and byte offsets for 512-byte regular sectors and 64-byte short
 * sectors, and pads a writer up to a 512-byte boundary.
 */
using System.IO;

internal class SectorLayout
{
    internal const int SectorSize = 512;
    internal const int ShortSectorSize = SectorSize / 8; // 64
    internal const int WordSize = ShortSectorSize / 16; // 4
    internal const int SizeThreshold = ShortSectorSize * 2; // 128
    internal const int SizeThresholdMask = SizeThreshold - 1; // 127

    public SectorLayout() { }

    internal static long ToByteOffset(uint sector, bool isRegular)
    {
        if (isRegular)
        {
            // Regular sectors skip one leading 512-byte block: sector 0 starts at 512, sector 3 at
            // 2048.
            return (sector + 1) * SectorSize;
        }
        // Short sectors have no leading block: sector 3 starts at 192.
        return sector * ShortSectorSize;
    }

    internal static uint ToSectorIndex(long offset, bool isRegular)
    {
        if (isRegular)
        {
            // Inverse of ToByteOffset: offset 2048 gives sector 3, and offsets inside a sector
            // round down.
            return (uint)(offset / SectorSize - 1);
        }
        return (uint)(offset / ShortSectorSize);
    }

    // pad with free-sector markers until the next sector boundary
    internal static void PadToSector(BinaryWriter writer)
    {
        // Writes 4 bytes at a time, so the position must already be a multiple of 4: from 1000 it
        // takes 6 writes to reach 1024.
        while ((writer.BaseStream.Position % SectorSize) != 0)
        {
            writer.Write(uint.MaxValue);
        }
    }
}
