// 015's bit helper of the font-data readers, with the one member a compiled caller uses: yja(flags, mask) tells whether the
// mask bits are set (015 CmapTable2 tests the kern subtable coverage bits: horizontal, minimum, cross-stream).
internal static class EndianConverter
{
    internal static bool yja(int flags, int mask)
    {
        return (flags & mask) != 0;
    }
}
