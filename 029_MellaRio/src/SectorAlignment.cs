/// <summary>
/// Converts between sector numbers and byte offsets and pads output to sector boundaries. Regular
/// 512-byte sectors are shifted by one, because the first 512 bytes come before sector 0, so sector
/// 0 is at 512 and sector 2 at 1536. The 64-byte mini sectors start at offset 0, so mini sector 3
/// is at 192.
/// </summary>
internal class SectorAlignment
{
    internal const int SectorSize = 512;

    internal const int MiniSectorSize = 64;

    internal const int Alignment = 4;

    internal const int BlockSize = 128;

    internal const int BlockMask = 127;

    internal static long SectorToOffset(uint sector, bool isRegularSector)
    {
        if (!isRegularSector)
        {
            return sector * 64u;
        }
        return (sector + 1u) * 512u;
    }

    internal static uint OffsetToSector(long offset, bool isRegularSector)
    {
        if (!isRegularSector)
        {
            return (uint)(offset / 64L);
        }
        return (uint)(offset / 512L - 1L);
    }

    internal static void PadToSector(System.IO.BinaryWriter writer)
    {
        while (writer.BaseStream.Position % 512L != 0L)
        {
            writer.Write(uint.MaxValue);
        }
    }
}
