/*
 * Converts between sector numbers and byte offsets for 512-byte sectors and 64-byte mini sectors,
 * and pads a writer up to a sector boundary.
 */
using System;
using System.IO;

class SectorHelper
{
    internal const int SectorSize = 512;
    internal const int MiniSectorSize = 64;
    internal const int MiniSectorCutoff = 4;
    internal const int DirEntrySize = 128;
    internal const int DirEntriesPerSector = 127;

    internal static long SectorPos(uint secNum, bool isSectorFile)
    {
        // Sector 0 starts one sector in, so sector 3 is at 2048, while mini sector 3 is at 192.
        if (isSectorFile)
            return (secNum + 1)*SectorSize;
        return secNum*MiniSectorSize;
    }

    internal static uint PosToSector(long pos, bool isSectorFile)
    {
        // Positions below 512 give -1, which the cast turns into UInt32.MaxValue.
        if (isSectorFile)
            return (uint)((pos/SectorSize) - 1);
        return (uint)(pos/MiniSectorSize);
    }

    internal static void AlignToSector(BinaryWriter bw)
    {
        // Pads with 4-byte words of all one bits, and writes nothing when already on a boundary.
        while (bw.BaseStream.Position % SectorSize != 0)
        {
            bw.Write(UInt32.MaxValue);
        }
    }
}
