/// <summary>
/// Maps one contiguous run of character codes to glyph ids. Read skips two 16-bit values, reads
/// firstCode and entryCount, then reads that many ids before calling base.Read. GetGlyphId returns
/// the stored id when firstCode &lt;= c &lt; firstCode + entryCount, and 0 otherwise. With
/// firstCode 32 and three entries, code 32 gives glyphIds[0] and code 35 gives 0. The bound is
/// computed as an int, so adding the two ushorts cannot overflow.
/// </summary>
internal class RangeTable : HorizontalMetric
{
    private ushort firstCode;
    private ushort entryCount;
    private ushort[] glyphIds;

    public RangeTable() :
        base((ushort)3, (ushort)1)
    {
    }

    public RangeTable(ushort platformId, ushort encodingId) :
        base(platformId, encodingId)
    {
    }

    internal override void Read(BigEndianReader reader)
    {
        reader.ReadUInt16();
        reader.ReadUInt16();
        firstCode = reader.ReadUInt16();
        entryCount = reader.ReadUInt16();
        glyphIds = new ushort[entryCount];
        for (int i = 0; i < entryCount; i++)
        {
            glyphIds[i] = reader.ReadUInt16();
        }
        base.Read(reader);
    }

    public override int GetGlyphId(char character)
    {
        if (character >= firstCode && character < firstCode + entryCount)
        {
            return glyphIds[character - firstCode];
        }
        return 0;
    }
}
