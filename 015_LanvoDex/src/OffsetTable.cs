/// <summary>
/// Holds the sfnt header's version and table count; Read skips the three binary-search fields and
/// Write recomputes them.
/// </summary>
internal class OffsetTable
{
    private const int TrueTypeVersion = 65536;

    private const int OpenTypeVersion = 1330926671;

    public ushort tableCount;

    public int sfntVersion;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsValid()
    {
        // Only the two accepted version tags pass, and a zero table count is also invalid.
        if (sfntVersion != TrueTypeVersion && sfntVersion != OpenTypeVersion)
        {
            return false;
        }
        return tableCount > 0;
    }

    public static OffsetTable Read(BigEndianReader3 reader)
    {
        OffsetTable table = new OffsetTable();
        table.sfntVersion = reader.ReadBigEndianInt32();
        table.tableCount = reader.ReadBigEndianUInt16();
        reader.ReadBigEndianUInt16();
        reader.ReadBigEndianUInt16();
        reader.ReadBigEndianUInt16();
        return table;
    }

    public void Write(BigEndianWriter2 writer)
    {
        writer.WriteBigEndianInt32(sfntVersion);
        writer.WriteBigEndianUInt16((int)tableCount);
        ushort entrySelector = 0;
        ushort searchRange = 1;
        // Finds the largest power of two not above tableCount; for 10 tables the loop ends at 8
        // with entrySelector 3, giving searchRange 128 and rangeShift 160 - 128 = 32.
        while (searchRange <= tableCount >> 1)
        {
            entrySelector++;
            searchRange = (ushort)(searchRange << 1);
        }
        searchRange = (ushort)(searchRange << 4);
        ushort rangeShift = (ushort)((int)tableCount * 16 - searchRange);
        writer.WriteBigEndianUInt16((int)searchRange);
        writer.WriteBigEndianUInt16((int)entrySelector);
        writer.WriteBigEndianUInt16((int)rangeShift);
    }
}
