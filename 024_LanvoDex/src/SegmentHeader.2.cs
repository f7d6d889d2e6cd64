/*
 * Reads and writes a header made of a tag and a Level count, with Read and Write handling fields
 * in the same order. Read discards the three values after Level, and Write recomputes them from
 * Level, so only Tag and Level carry through a round trip. IsValid accepts either of two tag
 * values with a nonzero Level.
 */
#pragma warning disable CS1591
internal class SegmentHeader
{
    public ushort Level;
    public int Tag;
    private const int TrueTypeTag = 0x0001_0000;
    private const int OpenTypeTag = 0x4F54_544F;

    public bool IsValid()
    {
        if (Tag != TrueTypeTag && Tag != OpenTypeTag)
        {
            return false;
        }
        return Level > 0;
    }
    public static SegmentHeader Read(ByteReader2 reader)
    {
        SegmentHeader header = new SegmentHeader();
        // Field order here must match Write, so changing one order means changing the other.
        header.Tag = reader.zrd();
        header.Level = reader.zrh();
        // These three values are the ones Write derives from Level, so they are skipped rather
        // than stored.
        reader.zrh();
        reader.zrh();
        reader.zrh();
        return header;
    }

    public void Write(ByteWriter writer)
    {
        ushort entrySelector, searchRange, rangeShift;

        writer.zqy(Tag);
        writer.zqx(Level);
        // When Level is 0 or 1, the loop exits at once and leaves entrySelector at 0.
        entrySelector = 0;
        searchRange = 1;
        while (true)
        {
            // Stops at the largest power of two not exceeding Level. For example, for Level 12
            // searchRange ends at 8 and entrySelector at 3.
            if ((searchRange << 1) > Level)
            {
                break;
            }
            entrySelector++;
            searchRange = (ushort)(searchRange << 1);
        }
        // Both results are scaled by 16. For Level 12, searchRange 8 becomes 128 and rangeShift is
        // 12*16-128 = 64.
        searchRange = (ushort)(searchRange << 4);
        rangeShift = (ushort)(Level * 16 - searchRange);
        writer.zqx(searchRange);
        writer.zqx(entrySelector);
        writer.zqx(rangeShift);
    }
}
#pragma warning restore CS1591
