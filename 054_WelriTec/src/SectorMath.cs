/*
 * Maps sector numbers to byte offsets and back, and pads written output to a 512-byte boundary.
 */
using System.IO;

internal class SectorMath
{
    // Fields
    internal const int SectorSize = 512;
    internal const int SmallBlockSize = 64;
    internal const int WordSize = 4;
    internal const int LargeBlockSize = 128;
    internal const int SmallMask = 127;

    // Methods
    internal static long ConvertToOffset(uint sector, bool isLarge)
    {
        if (isLarge)
        {
            // Large sectors start one sector in: sector 0 maps to 512 and sector 3 to 2048.
            return (sector + 1u) * SectorSize;
        }
        return sector * SmallBlockSize;
    }

    internal static uint ConvertFromOffset(long offset, bool isLarge)
    {
        if (isLarge)
        {
            // Inverse of the large mapping: 2048 / 512 - 1 gives 3.
            return (uint)((offset / SectorSize) - 1L);
        }
        return (uint)(offset / SmallBlockSize);
    }

    internal static void PadToSector(BinaryWriter writer)
    {
        // Writes all-ones 4-byte values until aligned, e.g. 1000 reaches 1024 after six writes.
        while ((writer.BaseStream.Position % SectorSize) != 0L)
        {
            writer.Write(uint.MaxValue);
        }
    }
}
