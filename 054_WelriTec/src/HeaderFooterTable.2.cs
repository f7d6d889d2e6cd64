/*
 * Looks up ranges in a table read from the location given by fileInfo.Clx.Slot11. Both constants
 * are 6 (an int plus a short). A header/footer index is computed as 6 + section × 6 + type, and a
 * separator index is the type value alone. GetRange pairs the entry at an index with the next one.
 * It returns null past its computed bound and shortens the final range by one unless the table has
 * the extra trailing entries HasTrailingPair checks for.
 */
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal class HeaderFooterTable : SizedItemList
{
    internal const int MinimumVersion = sizeof(int) + sizeof(short);
    internal const int DefaultVersion = sizeof(int) + sizeof(short);

    private readonly int sectionCount;

    internal HeaderFooterTable()
        : base(0)
    {
    }

    internal HeaderFooterTable(FileInformationBlock fileInfo, BinaryReader reader, int sectionCount)
        : this()
    {
        this.sectionCount = sectionCount;
        ReadFrom(reader, fileInfo.Clx.Slot11);
    }

    internal override int Write(BinaryWriter writer)
    {
        if (enn() <= MinimumVersion)
            return 0;
        return base.WriteEntries(writer);
    }

    internal IntRange GetHeaderFooter(int section, HeaderFooterType type)
    {
        // For example, section 1 with a type value of 2 gives 6 + 6 + 2 = 14.
        int pos = MinimumVersion + section * DefaultVersion + (int)type;
        return GetRange(pos);
    }

    internal IntRange GetSeparator(FootnoteSeparatorType type)
    {
        return GetRange((int)type);
    }

    private IntRange GetRange(int index)
    {
        int last = enm() - 1;
        IntRange ret;
        if (HasTrailingPair())
            last--;
        last--;
        if (index > last)
            return null;
        ret = new IntRange(env(index), env(index + 1));
        if (index == last && !HasTrailingPair())
            ret.End = ret.End - 1;
        return ret;
    }

    private bool HasTrailingPair()
    {
        int pos = MinimumVersion + sectionCount * DefaultVersion + 1 + 1;
        return pos == enm();
    }
}
